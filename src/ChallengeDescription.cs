/*
 * Shows a challenge's title and description by writing each string into its own public UI Text
 * component.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeDescription : MonoBehaviour {

    public Text Description;

    public Text Title;

    public void SetText(string text) {
        Description.text = text;
    }

    public void SetTitle(string title) {
        Title.text = title;
    }
}
