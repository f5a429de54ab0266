/*
 * Displays one challenge as a numbered button whose background sprite and label colors depend on
 * the challenge's difficulty and completion. Init stores the challenge and slot index, then
 * RefreshSlot writes the number into three labels and picks one of six editor-assigned color
 * patterns, which SetColorPattern applies. A click forwards the stored challenge to the
 * ChallengeUI popup, so Init must run before any click or refresh.
 */
using Telretor.Application.Screens;
using Telretor.Entities;
using UnityEngine;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;

public class ChallengeSlot : MonoBehaviour
{
    /// <summary>
    /// One look for a slot: the background sprite plus the colors for the front label and its two
    /// shadow labels.
    /// </summary>
    [System.Serializable]
    public class ColorPattern
    {
        public Sprite spBg;
        public Color text = Color.white;
        public Color textShadow1 = Color.white;
        public Color textShadow2 = Color.white;
    }

    [System.Serializable]
    public class EditorReferences
    {
        public Telretor.Entities.Button customButton;
        public Text text1;
        public Text text2;
        public Text text3;
        public Image imgBtn;
        public ColorPattern easyColorPattern;
        public ColorPattern easyColorPatternCompleted;
        public ColorPattern hardColorPattern;
        public ColorPattern hardColorPatternCompleted;
        public ColorPattern mediumColorPattern;
        public ColorPattern mediumColorPatternCompleted;
    }

    public ChallengeUI ui;

    [SerializeField]
    public EditorReferences references = new EditorReferences();

    /// <summary>
    /// Zero-based slot position; the labels show it plus one, so slot 0 reads 1.
    /// </summary>
    private int buttonIndex;
    private Challenge challenge;
    
    public void OnClickChallenge()
    {
        ui.ShowPopUp(challenge);
    }

    public void Init(Challenge c, int slotIndex)
    {
        challenge = c;

        buttonIndex = slotIndex;

        RefreshSlot();
    }

    public void RefreshSlot()
    {
        references.text1.text = (buttonIndex + 1).ToString();
        references.text2.text = (buttonIndex + 1).ToString();
        references.text3.text = (buttonIndex + 1).ToString();

        // Each difficulty has a plain and a completed pattern; a difficulty not listed here leaves
        // the previous sprite and colors in place.
        switch (challenge.difficulty)
        {
            case Challenge.Difficulty.Easy:
                if (challenge.IsComplete)
                {
                    SetColorPattern(references.easyColorPatternCompleted);
                }
                else
                {
                    SetColorPattern(references.easyColorPattern);
                }
                break;
            case Challenge.Difficulty.Medium:
                if (challenge.IsComplete)
                {
                    SetColorPattern(references.mediumColorPatternCompleted);
                }
                else
                {
                    SetColorPattern(references.mediumColorPattern);
                }
                break;
            case Challenge.Difficulty.Hard:
                if (challenge.IsComplete)
                {
                    SetColorPattern(references.hardColorPatternCompleted);
                }
                else
                {
                    SetColorPattern(references.hardColorPattern);
                }
                break;
        }
    }

    void SetColorPattern(ColorPattern pattern)
    {
        // text1 takes the main color and text2 and text3 the two shadow colors, in the order of
        // the fields in ColorPattern.
        references.text1.color = pattern.text;
        references.text2.color = pattern.textShadow1;
        references.text3.color = pattern.textShadow2;
        references.imgBtn.sprite = pattern.spBg;
    }
}
