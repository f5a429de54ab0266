/*
 * Tracks which ball skins are unlocked, which one is selected, and how many games were played with
 * each. All of it is kept in PlayerPrefs: the inventory as one ';'-joined string, the selected id,
 * and one int per skin. Awake loads the selection first, then the inventory. On a first run the
 * inventory step saves defaults, with DEFAULT unlocked and selected. Lookups by id scan
 * ballParameters in order, and currentBallIndex must keep pointing at the entry whose Id is
 * currentBallId.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventoryManager : MonoBehaviour
{
    [System.Serializable]
    public class EditorReferences
    {
        public BallParameters[] ballParameters;
    }

    [SerializeField]
    public EditorReferences references = new EditorReferences();
    public static InventoryManager instance;

    public const string PLAYER_PREFS_INVENTORY = "Inventory";
    public const string PLAYER_PREFS_SELECTED_SKIN = "Skin";
    public const string PLAYER_PREFS_SKIN_COUNT = "Count_";

    private string currentBallId = "DEFAULT";
    private int currentBallIndex = 0;

    /// <summary>
    /// Keys are full PlayerPrefs keys: the prefix plus the id, so id "A" maps to "Count_A".
    /// </summary>
    private Dictionary<string, int> gameCountPerSkin = new Dictionary<string, int>();
    private List<string> inventory = new List<string>();

    public void AddGameWithCurrentSkin()
    {
        string key = PLAYER_PREFS_SKIN_COUNT + CurrentBallParameters().Id;

        if(gameCountPerSkin.ContainsKey(key))
        {
            gameCountPerSkin[key] = gameCountPerSkin[key] + 1;
        }
        else
        {
            gameCountPerSkin.Add(key, 1);
            // This runs only on the first game with a skin. It reports how many distinct skins
            // have been played.
            AchievementManager.instance.SetPersistentData(AchievementKeys.PlayedSkins, gameCountPerSkin.Values.Count);
        }

        // Saves every counter, not just the one that changed.
        SaveSkinUseCount();
    }

    private void Awake()
    {
        instance = this;
        // Order matters: on a first run LoadInventory overwrites the loaded selection with index 0
        // and "DEFAULT" and saves it.
        LoadSelectedSkin();
        LoadInventory();
    }

    public bool GetHideFromSkinId(string id)
    {
        foreach (var ballParam in references.ballParameters)
        {
            if (ballParam.Id == id)
            {
                return ballParam.HideIfLocked;
            }
        }

        // An unknown id counts as hidden.
        return true;
    }

    public Sprite GetSpriteFromSkinId(string id)
    {
        foreach (var ballParam in references.ballParameters)
        {
            if (ballParam.Id == id)
            {
                return ballParam.homeSprite;
            }
        }

        return null;
    }

    public bool IsUnlocked(string ballId)
    {
        return inventory.Contains(ballId);
    }

    private void LoadInventory()
    {
        if (!PlayerPrefs.HasKey(PLAYER_PREFS_INVENTORY))
        {
            inventory.Add("DEFAULT");
            currentBallIndex = 0;
            currentBallId = "DEFAULT";
            SaveAll();
        }
        else
        {
            // For example, "DEFAULT;A" splits into two ids, and an empty string gives one empty
            // entry that the filter below drops.
            string[] savedIds = PlayerPrefs.GetString(PLAYER_PREFS_INVENTORY, string.Empty).Split(';');

            List<string> ballIdList = new List<string>();

            foreach (var ballParam in references.ballParameters)
            {
                ballIdList.Add(ballParam.Id);
            }

            for (int i = 0; i < savedIds.Length; i++)
            {
                // Drops empty entries and any id no longer in ballParameters, so skins removed
                // from the list disappear from the inventory.
                if (savedIds[i] != null && savedIds[i] != string.Empty && ballIdList.Contains(savedIds[i]))
                {
                    inventory.Add(savedIds[i]);
                }
            }
        }

        // Counts load only for current skins that already have a saved key.
        gameCountPerSkin = new Dictionary<string, int>();

        for (int i = 0; i < references.ballParameters.Length; i++)
        {
            string key = PLAYER_PREFS_SKIN_COUNT + references.ballParameters[i].Id;

            if (PlayerPrefs.HasKey(key))
            {
                gameCountPerSkin.Add(key, PlayerPrefs.GetInt(key, 0));
            }
        }
    }

    public void LoadSelectedSkin()
    {
        currentBallId = PlayerPrefs.GetString(PLAYER_PREFS_SELECTED_SKIN, "DEFAULT");
        // -1 marks "not found". In that case the code falls back to index 0 and the literal id
        // "DEFAULT".
        currentBallIndex = -1;

        for (int i = 0; i < references.ballParameters.Length; i++)
        {
            if(references.ballParameters[i].Id == currentBallId)
            {
                currentBallIndex = i;
                break;
            }
        }

        if(currentBallIndex == -1)
        {
            currentBallIndex = 0;
            currentBallId = "DEFAULT";
        }
    }

    private void SaveAll()
    {
        SaveInventory();
        SaveSkinUseCount();
        SaveSelectedSkin();
    }

    private void SaveInventory()
    {
        // ["DEFAULT", "A"] becomes "DEFAULT;A", the format LoadInventory splits.
        string names = string.Join(";", inventory.ToArray());
        PlayerPrefs.SetString(PLAYER_PREFS_INVENTORY, names);
    }

    private void SaveSelectedSkin()
    {
        PlayerPrefs.SetString(PLAYER_PREFS_SELECTED_SKIN, currentBallId);
    }

    private void SaveSkinUseCount()
    {
        foreach (var skinCount in gameCountPerSkin)
        {
            PlayerPrefs.SetInt(skinCount.Key, skinCount.Value);
        }
    }

    public void SelectSkin(string ballId)
    {
        int index = 0;

        foreach (var ballParam in references.ballParameters)
        {
            if (ballParam.Id == ballId)
            {
                break;
            }

            index++;
        }

        // An unknown id leaves index equal to Length and is reset to 0. The id then becomes that
        // first entry's Id, not the literal "DEFAULT" used by LoadSelectedSkin.
        if (index >= references.ballParameters.Length)
        {
            index = 0;
        }

        currentBallIndex = index;
        currentBallId = references.ballParameters[index].Id;
        SaveSelectedSkin();
    }

    /// <summary>
    /// Same lookup as SelectSkin, but nothing is saved, so the next LoadSelectedSkin restores the
    /// saved choice.
    /// </summary>
    public void SelectTemporarySkin(string ballId)
    {
        int index = 0;

        foreach (var ballParam in references.ballParameters)
        {
            if (ballParam.Id == ballId)
            {
                break;
            }

            index++;
        }

        if (index >= references.ballParameters.Length)
        {
            index = 0;
        }

        currentBallIndex = index;
        currentBallId = references.ballParameters[index].Id;
    }

    private void Start()
    {

    }

    public void UnlockAllSkins()
    {
        // Adds every missing id to the list in memory. Unlike UnlockSkin, it neither saves nor
        // notifies the UI.
        for (int i = 0; i < references.ballParameters.Length; i++)
        {
            if(!inventory.Contains(references.ballParameters[i].Id))
            {
                inventory.Add(references.ballParameters[i].Id);
            }
        }
    }

    public void UnlockSkin(string id)
    {
        if (!IsUnlocked(id))
        {
            inventory.Add(id);
            SaveInventory();
            // The UI is told only about skins that were not already unlocked.
            UIManager.instance.UnlockSkin(id);
        }
    }

    public int CurrentBallIndex()
    {
        return currentBallIndex;
    }

    public BallParameters CurrentBallParameters()
    {
        // Relies on currentBallIndex staying within the array, which the selection methods keep by
        // falling back to 0.
        return references.ballParameters[currentBallIndex];
    }

    public int UnlockedSkinCount()
    {
        return inventory.Count;
    }
}
