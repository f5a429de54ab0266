/*
 * Drives one tile in the skin selection grid. SkinUI creates it, calls Init with the ball's
 * parameters and assigns ui; RefreshSlot then reads the unlock state from InventoryManager and
 * recolors the tile. A click either selects the skin or opens its unlock conditions, depending on
 * the unlock state cached by the last refresh.
 */
using Telretor.Application.Screens;
using UnityEngine;
using UnityEngine.UI;

public class SkinSlot : MonoBehaviour
{
    [System.Serializable]
    public class EditorReferences
    {
        public Image ballBackgroundImage;
        public Image ballImage;
        public Color lockedBackgroundColor;
        public Color lockedColor;
        public GameObject mysteriousSkin;
        public GameObject selectedTickObject;
        public Color unlockedBackgroundColor;
        public Color unlockedColor;
    }

    private BallParameters ball;
    /// <summary>
    /// Cached by RefreshSlot and false until the first refresh, so a click before then opens the
    /// unlock conditions.
    /// </summary>
    private bool isUnlocked;
    public SkinUI ui;

    [SerializeField]
    public EditorReferences references = new EditorReferences();

    public void OnClickSkin()
    {
        if (this.isUnlocked)
        {
            this.ui.SelectSkin(this.ball);
        }
        else
        {
            this.ui.ShowSkinUnlockCondition(this.ball);
        }
    }

    public void Init(BallParameters parameters)
    {
       
        this.ball = parameters;
       
        this.references.ballImage.sprite = this.ball.homeSprite;
    }

    public void RefreshSlot()
    {
        this.isUnlocked = InventoryManager.instance.IsUnlocked(this.ball.Id);
        if (this.isUnlocked)
        {
            this.references.ballImage.color = this.references.unlockedColor;
            this.references.ballBackgroundImage.color = this.references.unlockedBackgroundColor;
            this.references.mysteriousSkin.SetActive(false);
        }
        else
        {
            this.references.ballBackgroundImage.color = this.references.lockedBackgroundColor;
            if (this.ball.HideIfLocked)
            {
                // A hidden locked skin shows as a half-transparent black silhouette under the
                // mystery overlay instead of taking the locked tint.
                this.references.ballImage.color = new Color(0f, 0f, 0f, 0.5f);
                this.references.mysteriousSkin.SetActive(true);
            }
            else
            {
                this.references.ballImage.color = this.references.lockedColor;
                this.references.mysteriousSkin.SetActive(false);
            }
        }
    }

    public void SetSelected(bool state)
    {
        this.references.selectedTickObject.SetActive(state);
    }

    /// <summary>
    /// Needs Init first, since ball is null until then.
    /// </summary>
    public string BallId()
    {
        return this.ball.Id;
    }
}
