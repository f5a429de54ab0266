/*
 * Skin variant with a light object field; its swish behaves as in BallSkin.
 */
using UnityEngine;

public class BallSkinLightning : BallSkin
{
	public GameObject light;

	public override void OnSwish()
	{
		base.OnSwish();
	}
}
