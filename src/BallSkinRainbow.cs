/*
 * While burning, cycles the sprite color through gradient in an endless tween loop, and resets the
 * color to white when burning stops.
 */
using UnityEngine;
using DG.Tweening;

public class BallSkinRainbow : BallSkin 
{
	public Color[] gradient;

	private Sequence gradientSequence;

	public override void StartBurn()
	{
		base.StartBurn();

		if (gradientSequence != null)
			gradientSequence.Kill(false);

		// Needs at least one color. Each step takes 0.1 s, and the loop returns to gradient[0]
		// before repeating.
		references.spriteRenderer.color = gradient[0];

		gradientSequence = DOTween.Sequence();

		foreach (Color co in gradient) 
		{
			gradientSequence.Append(references.spriteRenderer.DOColor(co, 0.1f));
		}
		gradientSequence.Append(references.spriteRenderer.DOColor(gradient[0], 0.1f));
		gradientSequence.SetLoops(-1);
	}

	public override void StopBurn()
	{
		base.StopBurn();

		if (gradientSequence != null) 
		{
			gradientSequence.Kill(false); 
			references.spriteRenderer.color = Color.white;
		}
	}
}
