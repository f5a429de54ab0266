using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI texts by key, read from Resources/I18N/&lt;language&gt; (key=value lines) for the system
/// language, with English for the keys it lacks.
/// </summary>
public class I18NManager
{
    private static I18NManager instance;

    private Dictionary<string, string> values = new Dictionary<string, string>();

    public static I18NManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new I18NManager();
            }
            return instance;
        }
    }

    private I18NManager()
    {
        Load(SystemLanguage.English.ToString());
        Load(Application.systemLanguage.ToString());
    }

    /// <summary>
    /// The text for the key; an unknown key gives the key itself.
    /// </summary>
    public string GetValue(string key)
    {
        string value;
        return values.TryGetValue(key, out value) ? value : key;
    }

    private void Load(string language)
    {
        TextAsset asset = Resources.Load<TextAsset>("I18N/" + language);
        if (asset == null)
        {
            return;
        }
        foreach (string line in asset.text.Split('\n'))
        {
            int i = line.IndexOf('=');
            if (i > 0)
            {
                values[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
            }
        }
    }
}
