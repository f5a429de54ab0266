/*
 * Replaces the sibling Text component's content at Start with the I18NManager value for key.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationText : MonoBehaviour
{
    public string key = " ";
	void Start () {
        GetComponent<Text>().text = I18NManager.Instance.GetValue(key);
    }
}
