/*
 * Visual layer of a ball. It swaps between the normal and burn sprites and plays or stops the
 * burn, soft-burn, swish and touch particles when Ball calls it. Swish and touch particles are
 * optional and null-checked, while burn and soft-burn particles are used directly. Subclasses can
 * override StartBurn, StopBurn and OnSwish to add effects.
 */
using UnityEngine;
using System;

public class BallSkin : MonoBehaviour 
{
	[Serializable]
	public class EditorReferences
	{
		[Header("Sprite")]
		public SpriteRenderer spriteRenderer;
		public Sprite normalSprite;
		public Sprite burnSprite;
        public bool flipSpriteWithDirection;

		[Header("Particles")]
		public ParticleSystem burnParticles;
		public ParticleSystem swishParticle;

		public ParticleSystem touchParticle;

        public ParticleSystem softburnParticles;
	}

	[SerializeField]
	public EditorReferences references = new EditorReferences();

	public void InitSkin()
	{
		references.spriteRenderer.sprite = references.normalSprite;
	}

	public virtual void OnSwish()
	{
		if (references.swishParticle != null)
			references.swishParticle.Play ();
	}

	public virtual void OnTap()
	{
	}

    public void SoftBurn()
    {
        // Play(false) and Stop(false) act on this particle system only, not on its children.
        references.softburnParticles.Play(false);
    }

	public virtual void StartBurn()
	{
	    references.burnParticles.Play ();
        // A full burn replaces any running soft burn.
        references.softburnParticles.Stop(false);
	    references.spriteRenderer.sprite = references.burnSprite;
	}

	public virtual void StopBurn()
	{
	    references.burnParticles.Stop ();
	    references.spriteRenderer.sprite = references.normalSprite;
	}

    public void StopSoftBurn()
    {
        references.softburnParticles.Stop(false);
    }

	public void StopTouch()
	{
		if (references.touchParticle != null)
			references.touchParticle.Stop ();
	}

	public void Touch()
	{
		if (references.touchParticle != null)
			references.touchParticle.Play ();
	}

    public void UpdateDirection(int direction)
    {
        if (FlipSpriteWithDirection())
        {
            // Only a positive direction shows the sprite unflipped; 0 and negative values flip it.
            if (direction > 0)
            {
                references.spriteRenderer.flipX = false;
            }
            else
            {
                references.spriteRenderer.flipX = true;
            }
        }
    }

    public bool FlipSpriteWithDirection()
    {
        return this.references.flipSpriteWithDirection;
    }
}
