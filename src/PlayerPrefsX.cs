/*
 * Stores booleans in PlayerPrefs as the integers 1 and 0.
 */
using UnityEngine;

public class PlayerPrefsX {
	
	public static bool GetBool (string name) {
		// Any stored value other than 1 reads as false, and so does a missing key.
		return PlayerPrefs.GetInt(name) == 1 ? true : false;
	}
	
	public static bool GetBool (string name, bool defaultValue) {
		if (PlayerPrefs.HasKey(name)) {
			return GetBool(name);
		}
		return defaultValue;
	}
	
	public static void SetBool (string name, bool booleanValue) {
		PlayerPrefs.SetInt(name, booleanValue ? 1 : 0);
		// Each write is flushed to disk at once.
		PlayerPrefs.Save();
	}
}
