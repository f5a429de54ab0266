/*
 * Shows a button as partly filled and widens a shadow under it as the fill grows.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CustomFilledButton : MonoBehaviour
{
    [SerializeField]
    public EditorReferences references = new EditorReferences ();

    public void SetFillAmount(float amount)
    {
        amount = Mathf.Clamp01(amount);
        this.references.buttonSprite.fillAmount = amount;
        // The width follows a quarter circle over the first half of the fill, then stays full. At
        // amount 0: lerp -1, cos(asin(-1)) = 0. At 0.25: -0.5 gives 0.866. At 0.5 or more the
        // clamp gives 0, so the width is 1.
        float shadowWidth = Mathf.Cos(Mathf.Asin(Mathf.Clamp(Mathf.Lerp(-1f, 1f, amount), -1f, 0f)));
        // Both anchors move out from the centre, 0.5, toward 0 and 1 as shadowWidth goes from 0 to
        // 1.
        this.references.shadowSprite.anchorMin = new Vector2(Mathf.Lerp(0.5f, 0f, shadowWidth), 0.5f);
        this.references.shadowSprite.anchorMax = new Vector2(Mathf.Lerp(0.5f, 1f, shadowWidth), 0.5f);
    }

    [Serializable]
    public class EditorReferences
    {
        public Image buttonSprite;
        public RectTransform shadowSprite;
    }
}
