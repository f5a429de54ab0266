using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Achievement : MonoBehaviour
{
	/// <summary>
	/// Validation is saved as this key, formatted with achievementId. IsValidated checks only that
	/// the key exists, not its date value.
	/// </summary>
	const string KEY_ACHIEVEMENT_VALIDATED = "{0}_v";

	public string achievementId;

	// Description that will be displayed on HUD. Can use '^' caracter, which will be replaced by the objective
	public string description;

	[HideInInspector]
	public List<string> keysString = new List<string> ();
	public List<AchievementKeys> keysToUse = new List<AchievementKeys>();

	public int easyObjective;
	public bool hasProgression;
	public int objective;
	public string unlockableBallId;

	/// <summary>
	/// Awake fills keysString before OnEnable registers listeners on the same object, so listeners
	/// use the full key list.
	/// </summary>
	private void Awake()
	{
		SetKeysToUse ();
	}

	// Check if validation is possible
	public void CheckValidation()
	{
		if (IsValid() && !IsValidated())
			Validate();
	}

	// Remove Listeners
	public void DeleteListener()
	{
		foreach (string key in keysString)
		{
			AchievementManager.StopListening(key, CheckValidation);
		}
	}

	// Get the current state of achievement
	public virtual int GetCurrentState()
	{
		if (IsValidated())
			return GetObjective();
		else
			return GetRealCurrentState();
	}

	// Description value that will be displayed on the HUD. Change '^' caracter by the objective
	public virtual string GetDescription()
	{
		string desc = (description.Replace("^", GetObjective().ToString()));
		return desc;
	}

	// Get the objective of this achievement
	public virtual int GetObjective()
	{
		if (GameManager.instance.easierSkins)
			return easyObjective;
		else
			return objective;
	}

	// Get the real current state of this achievement
	public virtual int GetRealCurrentState()
	{
		return 1;
	}

	// Check if validation can be done
	public virtual bool IsValid()
	{
		return GetCurrentState() >= GetObjective();
	}

	// Check if achievement was already validated
	public bool IsValidated()
	{
		return PlayerPrefs.HasKey(string.Format(KEY_ACHIEVEMENT_VALIDATED, achievementId));
	}

	private void OnDisable()
	{
		DeleteListener();
	}

	private void OnEnable()
	{
		SetListener();
	}

	// Unlock skin on validation
	public virtual void OnValidate()
	{
		if (InventoryManager.instance != null)
			InventoryManager.instance.UnlockSkin (unlockableBallId);
	}

	/// <summary>
	/// Appends without clearing, so it must run only once per instance.
	/// </summary>
	private void SetKeysToUse()
	{
		foreach (AchievementKeys key in keysToUse)
		{
			keysString.Add(key.ToString());
		}
	}

	// Add Listeners
	public void SetListener()
	{
		foreach (string key in keysString)
		{
			AchievementManager.StartListening(key, CheckValidation);
		}
	}

	private void Start()
	{
	}

	// Validate this achievement if it hasn't been already
	public void Validate()
	{
		if (!IsValidated())
		{
			string date = DateTime.UtcNow.ToShortDateString();
			// SAVE VALIDATION
			PlayerPrefs.SetString(string.Format(KEY_ACHIEVEMENT_VALIDATED, achievementId), date);

			OnValidate();
		}
	}
}
