/*
 * Component on a pooled hoop that switches its look and physics between states. Burn, SoftBurn and
 * StopBurn drive the fire effect. Swish plays a DOTween wave. The Disable methods freeze the joint
 * body and hide the net. SetHoopCollider and RemoveHoopCollider change what the cloth net collides
 * with. ResetHoop undoes the burn, wave and physics changes so the instance can be reused. Start
 * hides the object, so every instance waits inactive until something activates it.
 */
using DG.Tweening;
using UnityEngine;

public class Hoop : MonoBehaviour
{
    [SerializeField]
    public EditorReferences references = new EditorReferences();

    [System.Serializable]
    public class EditorReferences
    {
        [Header("Misc")]
        public Transform panelSide;
        public Transform panelUp;
        public SpriteRenderer[] spriteRenderers;

        //Visuals
        public Material burnMaterial;
        public ParticleSystem burnParticles;

        //Net
        public SkinnedMeshRenderer netRenderer;
        public Cloth hoopNet;
        public Material normalMaterial;

        //Hoop
        public GameObject hoopBorderCollider;
        public Rigidbody2D hoopRigid2d;
        public HingeJoint2D hoopJoint;
        public Transform hoop;

        //Swish
        public ParticleSystem swishParticles;
        public SpriteRenderer waveSprite;
        public Transform waveContainer;

        //Skin
        [Header("Skin")]
        public SpriteRenderer hoopFrontRenderer;
        public SpriteRenderer hoopBackRenderer;
        public SpriteRenderer supportRenderer;
    }

    public ColorParameters currentParameters;
    /// <summary>
    /// The pool manager reads and writes this flag to mark a hoop as handed out; the hoop itself
    /// never changes it.
    /// </summary>
    public bool IsHoopActive { get => isHoopActive; set => isHoopActive = value; }

    private Collider2D[] colliders;
    private bool isHoopActive;

    private void Awake()
    {
        // Only colliders on objects active at Awake are cached, since this overload skips inactive
        // children, and EnableColliders toggles just this cached set.
        colliders = GetComponentsInChildren<Collider2D>();
    }

    public void Burn()
    {
        foreach (var renderer in references.spriteRenderers)
        {
            // Killing running tweens first stops a fade started elsewhere from overwriting the
            // black colour on later frames.
            renderer.DOKill();

            renderer.color = Color.black;
        }

        references.burnParticles.Play();

        // The net renderer may be unassigned, so the burn material is swapped only when one
        // exists.
        if (references.netRenderer != null)
        {
            references.netRenderer.material = references.burnMaterial;
        }
    }

    public void DisableBorderCollider()
    {
        references.hoopBorderCollider.gameObject.SetActive(false);
    }

    public void DisableJointPhysics()
    {
        references.hoopJoint.enabled = false;

        // Once the hinge is off, switching to Kinematic stops gravity and collisions from moving
        // the hoop body, so it stays where it was.
        references.hoopRigid2d.bodyType = RigidbodyType2D.Kinematic;
    }

    public void DisableSkinnedMeshRenderer()
    {
        // The net renderer is hidden only when a cloth exists. ClearTransformMotion drops the
        // movement the transform has built up, so the cloth does not swing from that motion.
        if (references.hoopNet != null)
        {
            references.netRenderer.enabled = false;
            references.hoopNet.ClearTransformMotion();
        }
    }

    public void EnableColliders(bool state)
    {
        foreach (Collider2D col in colliders)
        {
            col.enabled = state;
        }
    }

    public void RemoveHoopCollider()
    {
        if (references.hoopNet != null)
        {
            // An empty array removes every sphere pair, so the net stops colliding with the ball
            // collider given by SetHoopCollider.
            references.hoopNet.sphereColliders = new ClothSphereColliderPair[0];
        }
    }

    public void ResetHoop()
    {
        // Keeps the sign of x and forces the size to 4, so mirrored left hoops stay mirrored: an x
        // scale of -4 stays -4, and 6 becomes 4.
        references.hoop.localScale = new Vector3(4 * Mathf.Sign(references.hoop.localScale.x), 4, 1);
        references.hoop.localRotation = Quaternion.Euler(Vector3.zero);
        // Uses the scale just set, so x becomes 4 × 4 = 16 for a right hoop and -16 for a mirrored
        // one.
        references.hoop.localPosition = new Vector3(references.hoop.localScale.x * 4, 0, 0);

        foreach (var renderer in references.spriteRenderers)
        {
            renderer.DOKill();

            renderer.color = Color.white;
        }

        // The side panel returns to a fixed dark grey of 0.36 per channel, not to white like the
        // sprite list.
        references.panelSide.GetComponent<SpriteRenderer>().color = new Color(0.36f, 0.36f, 0.36f, 1f);
        references.burnParticles.Stop();
        references.waveContainer.gameObject.SetActive(false);

        if (references.netRenderer != null)
        {
            references.netRenderer.material = references.normalMaterial;
        }

        // The next three steps reverse DisableBorderCollider and DisableJointPhysics.
        references.hoopBorderCollider.gameObject.SetActive(true);
        references.hoopJoint.enabled = true;
        references.hoopRigid2d.bodyType = RigidbodyType2D.Dynamic;
    }

    public void SetColor(ColorParameters parameters)
    {
        // Only the three skin sprites change; colours and materials stay as they are.
        currentParameters = parameters;

        references.hoopBackRenderer.sprite = currentParameters.hoopBack;
        references.hoopFrontRenderer.sprite = currentParameters.hoopFront;
        references.supportRenderer.sprite = currentParameters.support;
    }

    public void SetHoopCollider(SphereCollider sphereCollider)
    {
        references.hoopNet.enabled = false;

        if (references.hoopNet != null)
        {
            // A pair built from one sphere acts as a plain sphere collider for the cloth.
            ClothSphereColliderPair[] pairs = new ClothSphereColliderPair[] { new ClothSphereColliderPair(sphereCollider) };

            references.hoopNet.sphereColliders = pairs;

            references.hoopNet.enabled = true;
        }
    }

    public void SetPanelSize(float minSize, float maxSize)
    {
        // The float overload of Random.Range includes both ends; for example, min 2 and max 4
        // might give 3.
        var pSize = Random.Range(minSize, maxSize);

        var scale = references.panelSide.localScale;
        scale.y = pSize;
        references.panelSide.localScale = scale;

        // Places panelUp at the panel height minus its own y scale. For example, pSize 3 and a y
        // scale of 0.5 put it at y = 2.5. Its z is kept.
        references.panelUp.localPosition = new Vector3(0, pSize - references.panelUp.localScale.y, references.panelUp.localPosition.z);
    }

    public void SoftBurn()
    {
        // Play(false) starts only this particle system and not its children, unlike the full Play
        // in Burn.
        references.burnParticles.Play(false);
    }

    private void Start()
    {
        // Awake has already cached the colliders, so hiding the object here keeps that cache.
        gameObject.SetActive(false);
    }

    public void StopBurn()
    {
        references.burnParticles.Stop();
    }

    public void Swish()
    {
        references.swishParticles.Play();
        // The wave starts at half alpha and fades to 0 over 0.5 s. At the same time the container
        // grows from 1 to 2.5 with OutCubic. The container stays active until ResetHoop hides it.
        references.waveSprite.color = new Color(1, 1, 1, 0.5f);
        references.waveSprite.DOFade(0f, 0.5f);

        references.waveContainer.gameObject.SetActive(true);
        references.waveContainer.localScale = Vector3.one;
        references.waveContainer.DOScale(2.5f, 0.5f).SetEase(Ease.OutCubic);
    }
}
