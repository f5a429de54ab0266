/*
 * Button view for one challenge in the list, showing its 1-based number and a background color
 * chosen by difficulty.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeUIButton : MonoBehaviour
{
    int challengeIndex;
    Telretor.Application.Screens.ChallengeUI ui;
    [SerializeField]
    public EditorReferences references = new EditorReferences();

    public void CALLBACK_BUTTON_OnClick()
    {
    }

    public void SetDifficulty(Challenge.Difficulty difficulty)
    {
        // The enum's position indexes difficultyColors (Easy 0, Medium 1, Hard 2), so the array
        // needs at least three entries.
        references.background.color = references.difficultyColors[(int)difficulty];
    }

    public void SetIndex(int id)
    {
        challengeIndex = id;
        // The label is 1-based, so id 0 shows 'Challenge 1'.
        references.challengeText.text = string.Format("Challenge {0}", id + 1);
    }

    public void SetUI(Telretor.Application.Screens.ChallengeUI challengeUI)
    {
        ui = challengeUI;
    }

    [Serializable]
    public class EditorReferences
    {
        public Image background;
        public Text challengeText;
        public Color[] difficultyColors;
    }
}
