/*
 * Holds achievement counters and a key-to-event bus. Counters are kept either in PlayerPrefs
 * (persistent) or in an in-memory dictionary (temporary), and GetData prefers the temporary value,
 * then PlayerPrefs, then 0. Every Increment and Set call fires TriggerEvent for its key, which
 * invokes listeners such as Achievement.CheckValidation that registered through StartListening.
 * Awake must run before any static listener call, because those calls go through the static
 * instance and its event dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using System;

public class AchievementManager : MonoBehaviour
{
	public static AchievementManager instance;

	[SerializeField]
	public EditorReferences references = new EditorReferences();

	[Serializable]
	public class EditorReferences
	{
		public List<Achievement> achievementPrefabs;
	}

	private List<Achievement> achievements = new List<Achievement>();

	private Dictionary <string, UnityEvent> eventDictionary;
	private Dictionary<string, int> temporaryDataStore = new Dictionary<string, int>();

	private void Awake()
	{
		instance = this;

		if (eventDictionary == null)
		{
			eventDictionary = new Dictionary<string, UnityEvent>();
		}
		
		// Each prefab is instantiated as a child of this object, and these copies are what
		// GetAchievementForSkin searches.
		for (int i = 0; i < references.achievementPrefabs.Count; i++)
		{
			Achievement achiev = Instantiate (references.achievementPrefabs[i], transform);
			achievements.Add(achiev);
		}
	}

	public void DeletePersistentData(AchievementKeys key)
	{
		PlayerPrefs.DeleteKey(key.ToString());
	}

	public void DeleteTemporaryData(AchievementKeys key)
	{
		int currentStore = 0;
		if (instance.temporaryDataStore.TryGetValue(key.ToString(), out currentStore))
		{
			instance.temporaryDataStore.Remove(key.ToString());
		}
	}

	public Achievement GetAchievementForSkin (string ballId)
	{
		// Returns the first achievement whose unlockableBallId equals ballId, or null if none
		// does.
		return achievements.Find(a => a.unlockableBallId == ballId);
	}

	public int GetData(AchievementKeys key)
	{
		int currentStore = 0;
		// A temporary value shadows the stored one: with temp 3 and stored 10 for the same key,
		// this returns 3.
		if (instance.temporaryDataStore.TryGetValue(key.ToString(), out currentStore))
		{
			return currentStore;
		}
		
		return PlayerPrefs.GetInt(key.ToString(), 0);
	}

	public void IncrementPersistentData(AchievementKeys key, int increment)
	{
		int currentStore = PlayerPrefs.GetInt(key.ToString(), 0);
		PlayerPrefs.SetInt(key.ToString(), currentStore + increment);
		
		TriggerEvent(key.ToString());
	}

	public void IncrementTemporaryData(AchievementKeys key, int increment)
	{
		int currentStore = 0;
		// A missing key starts from the increment itself, so a first call with increment 2 stores
		// 2.
		if (instance.temporaryDataStore.TryGetValue(key.ToString(), out currentStore))
		{
			currentStore += increment;
		}
		else
		{
			currentStore = increment;
		}
		temporaryDataStore[key.ToString()] = currentStore;

		TriggerEvent(key.ToString());
	}

	public void ResetTemporaryData()
	{
		instance.temporaryDataStore.Clear();
	}

	public void SetPersistentData(AchievementKeys key, int newData)
	{
		PlayerPrefs.SetInt(key.ToString(), newData);
		
		TriggerEvent(key.ToString());
	}

	public void SetTemporaryData(AchievementKeys key, int newData)
	{
		instance.temporaryDataStore[key.ToString()] = newData;
		
		TriggerEvent(key.ToString());
	}

	public static void StartListening(string key, UnityAction listener)
	{
		UnityEvent thisEvent = null;
		// The first listener on a key creates its UnityEvent, and later listeners reuse it.
		if (instance.eventDictionary.TryGetValue(key, out thisEvent))
		{
			thisEvent.AddListener(listener);
		}
		else
		{
			thisEvent = new UnityEvent();
			thisEvent.AddListener(listener);
			instance.eventDictionary.Add(key, thisEvent);
		}
	}

	public static void StopListening(string key, UnityAction listener)
	{
		if (key != null)
		{
			UnityEvent thisEvent = null;
			if (instance.eventDictionary.TryGetValue(key, out thisEvent))
			{
				thisEvent.RemoveListener(listener);
			}
		}
	}

	public static void TriggerEvent(string key)
	{
		UnityEvent thisEvent = null;
		// Keys with no registered listener are ignored.
		if (instance.eventDictionary.TryGetValue(key, out thisEvent))
		{
			thisEvent.Invoke();
		}
	}

	public Dictionary<string, int> TemporaryDataStore()
	{
		return instance.temporaryDataStore;
	}
}
