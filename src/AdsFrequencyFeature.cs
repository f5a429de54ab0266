/*
 * Once its feature gate passes, copies the configured full-screen ad spacing (game count and time
 * between ads) into GameManager's fields.
 */
using UnityEngine;
using System;

public class AdsFrequencyFeature : AbstractFeature {

    [Serializable]
    public class EditorReferences
    {
        public int gameCountBetweenAds = 2;
        public int timeBetweenAds = 30;
    }

    [SerializeField]
    public EditorReferences references = new EditorReferences();

    public override void OnApplyTesting() {
        GameManager.instance.minTimeBetweenTwoFSAds = references.timeBetweenAds;
        GameManager.instance.minGameCountBetweenFSAds = references.gameCountBetweenAds;
    }
}
