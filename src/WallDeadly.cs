/*
 * When a Ball-tagged collider enters this trigger, the parent GameMode ends or continues the game.
 * With a prefab set, an explosion showing the current ball's home sprite appears at the ball,
 * scales to 1 and fades over 0.2 seconds, and is destroyed after 2 seconds.
 */
using UnityEngine;
using DG.Tweening;


public class WallDeadly : MonoBehaviour
{
	public SpriteRenderer explosionPrefab;

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.CompareTag("Ball"))
		{
			GameMode gm = GetComponentInParent<GameMode>();
			if (gm != null)
			{
				gm.GameOverOrContinue();

				if (explosionPrefab != null)
				{
					SpriteRenderer sr = Instantiate(explosionPrefab, other.transform.position, other.transform.rotation);
					sr.sprite = InventoryManager.instance.CurrentBallParameters().homeSprite;
					sr.transform.DOScale(1f, 0.2f);
					sr.DOFade(0f, 0.2f);
					DOTween.Sequence().AppendInterval(2f).AppendCallback(() => Destroy(sr.gameObject));
					other.enabled = false;
				}
			}
		}
	}
}
