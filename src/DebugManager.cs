/*
 * Holds the hidden test panel. Key presses collect in a buffer, and ending it with a fixed digit
 * sequence turns on test mode. Test mode disables ads and rewarded videos, unlocks all skins,
 * opens the test window and fills the A/B group dropdown. Panel callbacks then change the
 * forced-swish flags, an ads sandbox key in PlayerPrefs, the background colour, the bloom level
 * and the visibility of score and timer. NeverSwish and PermaSwish only report true while test
 * mode is on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the last DebugManager to wake is the one reached from elsewhere.
    /// </summary>
    public static DebugManager instance;

    private bool neverSwish;
    private bool permaSwish;
    public const string PLAYER_PREFS_ADS_SANDBOX = "AD_SANDBOX";

    private bool testModeEnabled;

    private string cheatCode = string.Empty;

    [SerializeField]
    public EditorReferences references = new EditorReferences ();

    void Awake()
    {
        instance = this;
    }

    public void CALLBACK_BUTTON_PressKey(string key)
    {
        // Once the buffer passes 20 characters, its first 5 are dropped. For one-character keys,
        // 21 becomes 16, which still holds the 12-character sequence.
        this.cheatCode = this.cheatCode + key;
        if (this.cheatCode.Length > 20)
        {
            this.cheatCode = this.cheatCode.Substring(5, this.cheatCode.Length - 5);
        }
        // The sequence may follow any earlier input. Each press that keeps the match true runs
        // EnableTestMode again and rebuilds the dropdown.
        if (this.cheatCode.EndsWith("745374537453"))
        {
            this.EnableTestMode();
        }
    }

    /// <summary>
    /// The group is the dropdown index: 0 is "None" and i + 1 is ABGroupList[i].
    /// </summary>
    public void CALLBACK_EVENT_OnABTestGroupChanged(int group)
    {
        int offset = 100;

        // The first group is the 'none' group.
        if (group == 0)
        {
            Debug.Log("Reset mix panel id");
            PlayerPrefs.SetInt("mixpanelGeneratedID", 100);
        }
        else
        {
            // The 0–100 range is split evenly. With 3 groups the offset is 33, so group 2 stores
            // 66.
            offset = Mathf.FloorToInt(100f / AnalyticsManager.ABGroupList.Count);
            PlayerPrefs.SetInt("mixpanelGeneratedID", 1);
            PlayerPrefs.SetInt("abtestGeneratedID", group * offset);

            Debug.Log("Set abtest id " + group * offset);
        }
    }

    public void CALLBACK_INPUT_FIELD_SetBackgroundColor(string hexColor)
    {
        Color color = new Color(0.2117647f, 0.2117647f, 0.2117647f, 1f);
        // Expects hex digits without the '#'. Text that does not parse restores the default dark
        // grey.
        if (ColorUtility.TryParseHtmlString("#" + hexColor, out color))
        {
            this.references.backgroundCamera.backgroundColor = color;
        }
        else
        {
            this.references.backgroundCamera.backgroundColor = new Color(0.2117647f, 0.2117647f, 0.2117647f, 1f);
        }
    }

    public void CALLBACK_INPUT_FIELD_SetFireBloom(string val)
    {
        float value = 10f;
        // Text that does not parse resets the bloom maximum to 10.
        if (float.TryParse(val, out value))
        {
            UIManager.instance.references.maxBloom = value;
        }
        else
        {
            UIManager.instance.references.maxBloom = 10f;
        }
    }

    public void CALLBACK_TOGGLE_AdsSandboxMode(bool state)
    {
        if (state)
        {
            // Only the key's presence matters; EnableTestMode reads it back to set the toggle.
            PlayerPrefs.SetInt(PLAYER_PREFS_ADS_SANDBOX, 1);
        }
        else if (PlayerPrefs.HasKey(PLAYER_PREFS_ADS_SANDBOX))
        {
            PlayerPrefs.DeleteKey(PLAYER_PREFS_ADS_SANDBOX);
        }
    }

    public void CALLBACK_TOGGLE_Neverswish(bool state)
    {
        // Never-swish and perma-swish exclude each other. Turning one on while the other is on
        // switches the other toggle's UI off.
        if (this.permaSwish && state)
        {
            this.references.permaswishToggle.isOn = false;
        }
        this.neverSwish = state;
    }

    public void CALLBACK_TOGGLE_Pause(bool state)
    {
        if (state)
        {
            // Only the alpha changes; the button stays active.
            this.references.pauseButton.alpha = 1f;
        }
        else
        {
            this.references.pauseButton.alpha = 0f;
        }
    }

    public void CALLBACK_TOGGLE_Permaswish(bool state)
    {
        if (this.neverSwish && state)
        {
            this.references.neverswishToggle.isOn = false;
        }
        this.permaSwish = state;
    }

    public void CALLBACK_TOGGLE_Score(bool state)
    {
        this.references.scoreObject.SetActive(state);
        if (state)
        {
            // Besides showing or hiding the score object, this sets the colour of the text
            // referenced as scoreTextPrefab to fully clear or white.
            this.references.scoreTextPrefab.color = Color.white;
        }
        else
        {
            this.references.scoreTextPrefab.color = new Color(1f, 1f, 1f, 0f);
        }
    }

    public void CALLBACK_TOGGLE_Timer(bool state)
    {
        this.references.timerObject.SetActive(state);
    }

    private void EnableTestMode()
    {
        GameManager.instance.noAds = true;
        GameManager.instance.noRewarded = true;
        UIManager.instance.SetNoAdsButton();
        InventoryManager.instance.UnlockAllSkins();
        this.references.testModeWindow.SetActive(true);
        this.testModeEnabled = true;

        // Syncs the toggle with the stored sandbox key.
        this.references.adsSandboxToggle.isOn = PlayerPrefs.HasKey(PLAYER_PREFS_ADS_SANDBOX);

        references.abTestDropDown.ClearOptions();
        // The group stored under "ABGroupe" is matched by name. With no match the selection stays
        // on "None".
        string currentGroup = PlayerPrefs.GetString("ABGroupe", string.Empty);
        int value = 0;
        List<Dropdown.OptionData> optionsDatas = new List<Dropdown.OptionData>() { new Dropdown.OptionData("None") };
        for (int i = 0; i < AnalyticsManager.ABGroupList.Count; i ++)
        {
            optionsDatas.Add(new Dropdown.OptionData(AnalyticsManager.ABGroupList[i]));
            if (currentGroup == AnalyticsManager.ABGroupList[i])
            {
                value = i + 1;
            }
        }
        references.abTestDropDown.AddOptions(optionsDatas);
        references.abTestDropDown.value = value;
    }

    public bool NeverSwish()
    {
        // Stays false until test mode is on, whatever the toggle says.
        return this.testModeEnabled && this.neverSwish;
    }

    public bool PermaSwish()
    {
        return this.testModeEnabled && this.permaSwish;
    }

    public bool TestModeEnabled()
    {
        return this.testModeEnabled;
    }

    [Serializable]
    public class EditorReferences
    {
        [Header("AB Tests")]
        public Dropdown abTestDropDown;

        [Header("Ads")]
        public Toggle adsSandboxToggle;
        public Camera backgroundCamera;

        public Toggle neverswishToggle;
        public CanvasGroup pauseButton;
        public Toggle permaswishToggle;

        [Header("Marketing")]
        public GameObject scoreObject;
        public Text scoreTextPrefab;
        public GameObject testModeWindow;
        public GameObject timerObject;
    }
}
