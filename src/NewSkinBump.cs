/*
 * After a one-second delay, the object repeats a double pulse up to 1.2 times its scale and back,
 * without end.
 */
using UnityEngine;
using DG.Tweening;

public class NewSkinBump : MonoBehaviour {
	void Start () {
        transform.DOScale(1, 0);
        DOTween.Sequence().Append(transform.DOScale(1.2f, 0.1f)).Append(transform.DOScale(1, 0.2f)).Append(transform.DOScale(1.2f, 0.1f)).Append(transform.DOScale(1, 0.2f)).SetDelay(1).SetLoops(-1);
    }
}
