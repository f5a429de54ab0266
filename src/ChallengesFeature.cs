/*
 * When the testing feature is applied, hides the fake challenges button and shows the real one.
 */
using System;
using UnityEngine;

public class ChallengesFeature : AbstractFeature
{
    [SerializeField]
    public EditorReferences references = new EditorReferences();

    public override void OnApplyTesting()
    {
        references.challengesFakeButton.SetActive(false);
        references.challengesRealButton.SetActive(true);
    }

    [Serializable]
    public class EditorReferences
    {
        public GameObject challengesFakeButton;
        public GameObject challengesRealButton;
    }
}
