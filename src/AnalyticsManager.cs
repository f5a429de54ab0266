/*
 * Keeps a single analytics object alive across scene loads and exposes static logging entry points
 * for game events, purchases, ads and cross-promotion. As written, the static methods have empty
 * bodies, so calling them has no effect, and both Should... checks return false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsManager : MonoBehaviour
{
	private const string AB_TEST_SESSION = "ABTest_GamePlay";

	// Tenjin Key
	public static string tenjinAPIKey = "YOUR_TENJIN_API_KEY";
	// AB Group
	public static string ABgroupe = string.Empty;
	// All AB Groups created
	public static List<string> ABGroupList = new List<string> {
		"Control_1_android"
	};
	public bool dataIsInitialized = false;
	// Console print
	private static bool m_debug = true;
	private static bool forceLogMixPanel = false;

	/// <summary>
	/// Static, so it outlives scene loads along with the first object, and Awake reads it to detect
	/// duplicates.
	/// </summary>
	private static AnalyticsManager instance = null;

	private static void ABTest_SetGroup()
	{
	}

	public static void AdsClicked()
	{
	}

	private void Awake()
	{
		// The first object to wake becomes the instance and is kept through scene changes by
		// DontDestroyOnLoad. The early return stops it from reaching the Destroy below.
		if (AnalyticsManager.instance == null)
		{
			AnalyticsManager.instance = this;
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			return;
		}
		// Any later copy, such as one placed again in a reloaded scene, destroys its whole
		// GameObject, so only one instance stays alive.
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public static void LogApplicationFocus()
	{
	}

	public static void LogChallenge(string challengeId, bool success)
	{
	}

	public static void LogCrossPromoClicked(string gameName, string format)
	{
	}

	public static void LogCrossPromoError(string str)
	{
	}

	public static void LogCrossPromoShown(string gameName, string format)
	{
	}

	public static void LogCustomEvent(string eventName, float eventValue, bool funnel = false)
	{
	}

	public static void LogGAetMX(string eventName, float value)
	{
	}

	public static void LogGameOver(float time, int score, int nbparties, int maxSwishCombo, int swishCount, int totalHoop, string skinId)
	{
	}

	public static void LogGameQuit(float time, int score, int nbparties, string skinId)
	{
	}

	public static void LogGameStart(int game_count)
	{
	}

	public static void LogInterstitial(bool mainGame = true)
	{
	}

	public static void LogNbPartiesTenjin(int nbParties)
	{
	}

	public static void LogPurchase(string productId, double localizedPrice, string currencyCode, float dollarPrice, string name, bool adsFree, string transactionID, string receipt, string signature)
	{
	}

	public static void LogRewardedVideo()
	{
	}

	public static void LogRewardedVideoContinue()
	{
	}

	public static void LogRewardedVideoTrySkin()
	{
	}

	public static void LogUnlockSkin(int nbparties, string skinId)
	{
	}

	public static void MixPanelInitPlayerDatas()
	{
	}

	public static void SetAppLaunchFirst()
	{
	}

	public static void SetPlayerData(string eventName, string playerPrefName)
	{
	}

	private static bool ShouldLogMixPanelEvents()
	{
		return false;
	}

	private static bool ShouldLogMixPanelPeople()
	{
		return false;
	}

	private void Start()
	{
	}
}
