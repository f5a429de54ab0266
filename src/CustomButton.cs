/*
 * Gives a UI button a pressed look by moving its graphic between two anchored positions, and can
 * swap the sprite on a set of images.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomButton : MonoBehaviour
{
    [SerializeField]
    public EditorReferences references = new EditorReferences ();

    public void CALLBACK_BUTTON_Press()
    {
        // Only an interactable button sinks to downPosition.
        if (references.button.interactable)
        {
            references.buttonTransform.anchoredPosition = references.downPosition;
        }
    }

    /// <summary>
    /// Release always restores upPosition, interactable or not.
    /// </summary>
    public void CALLBACK_BUTTON_ReleasePress()
    {
        references.buttonTransform.GetComponent<RectTransform>().anchoredPosition = references.upPosition;
    }

    void OnDisable()
    {
        // Resets the graphic when the object is disabled, so a button hidden while held does not
        // stay sunk.
        CALLBACK_BUTTON_ReleasePress();
    }

    public void SetSprite(Sprite s)
    {
        foreach (Image image in this.references.images)
        {
            image.sprite = s;
        }
    }

    [System.Serializable]
    public class EditorReferences
    {
        public Button button;
        public RectTransform buttonTransform;
        public Image[] images;
        public Vector2 downPosition = new Vector2(0f, 9f);
        public Vector2 upPosition = new Vector2(0f, 16f);
    }
}
