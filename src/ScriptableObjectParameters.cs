/*
 * Lazily loads one Resources asset per type T, named after T and optionally placed in a folder,
 * and caches it.
 */
using UnityEngine;

public abstract class ScriptableObjectParameters<T>: ScriptableObject where T: ScriptableObject {
	private static T m_parameters;
	
	public static T Get(string a_path = "") {
		if (ScriptableObjectParameters<T>.m_parameters == null) {
			string assetName = typeof(T).Name;
			if (a_path != string.Empty) {
				assetName = a_path + "/" + assetName;
			}
			// If nothing is found the cache stays null, so the next call tries to load again.
			ScriptableObjectParameters<T>.m_parameters = Resources.Load<T>(assetName);
		}
		return ScriptableObjectParameters<T>.m_parameters;
	}
}
