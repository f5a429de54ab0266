/*
 * Acts as the central UI controller that other scripts reach through the static instance set in
 * Awake. It runs a small state machine in ChangeState, which shows the panel for each state and
 * records the previous state so that passing NONE goes back to it. Most game-view calls are
 * forwarded to the game panel, and score and best score are cached for the getters. Unlocked skin
 * ids are queued twice: as in-game notices shown one at a time, and as menu pop-ups. Start loads
 * the best score, initialises the skin and challenge lists and then enters MENU.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Telretor.Application;
using Telretor.Application.Screens;
using UnityEngine.PostProcessing;

public class UIManager : MonoBehaviour {
	/// <summary>
	/// NONE is never a handled state; ChangeState treats it as a request to return to
	/// previousState.
	/// </summary>
	public enum State { NONE, MENU, SETTING, SKIN, CHALLENGE, GAME, FINISH, REVIVE, STORE, PROMOTION }

	/// <summary>
	/// Serializable bundle of scene objects filled in the Inspector; the shown code uses
	/// homeCanvasGroup, pauseButton, pauseObject and mainCamera from it.
	/// </summary>
	[Serializable]
	public class EditorReferences {
		public PostProcessingProfile globalProfile, bloomProfile;

		[Header("Home")]
		public GameObject homeObject;
		public Animator homeAnimator;

		[Header("Home Compressed")]
		public GameObject homeNormalObject;
		public GameObject homeCompressed178, homeCompressed15, homeCompressedSquare, homeCompressedBigSquare;
		public RectTransform homeBall;
		public CanvasGroup homeCanvasGroup;
		public Image homeBlackCircle;

		[Header("Rewarded video")]
		public GameObject rewardedVideoObject;
		public Image RewardedBall, RewardedTimer;
		public CanvasGroup rewardedCanvasGroup;
		public Transform rewardedYesButtonTransform;

		[Header("Game")]
		public CanvasGroup scoreContainer;
		public Text chainPerfectText,
			scoreText1, scoreText2, scoreText3;
		public Text perfectPrefab;
		public GameObject tapToDunk;
		public Image backgroundFlash;
		public RectTransform timerBarContainer, timerBar;
		public Image timerImage;
		public Sprite timerSpriteNormal, timerSpriteDanger;
		public GameObject pauseObject, pauseButton;
		public bool WaitingReward;
		public float RewardTimer = 5f;
		public float RewardTime = 5f;
		//Timeout
		public GameObject timeOutContainer;
		public TextThick timeOutText;
		public TextThick timeOutGameOverText;

		//Game over
		public GameObject gameOverObject;
		public RectTransform gameOverText;
		public Button skinButton;
		public GameObject gameCenterButton;
		public Button challengeButton;

		[Header("Challenges")]
		public ChallengeUI challengeObject;
		public GameObject challengeFailedObject, challengeSuccessObject;
		public RectTransform challengeFailedText, challengeSuccessText;
		public TextThick challengeTitleText, challengeOkText;

		[Header("Skins")]
		public SkinUI skinObject;
		public Sprite vibrationSpriteOn, vibrationSpriteOff;
		public GameObject newSkinPrefab, newSkin;
		public float notificationYTarget;
		public GameObject newSkinTarget;
		public TextThick skinsTitleText, skinsOkText;
		public Transform skinNotification;
		public Image skinNotificationImage;

		public Transform skinPopUp, skinPopUpObject;
		public Image skinPopUpSprite;
		public Button skinPopUpButton;
		public Text skinPopUpDescription;
		public Image skinPopUpFlash;

		public Camera mainCamera;

		public float maxBloom = 10.0f, minBloom = 0.01f;
		public float maxVignette = 0.4f, minVignette = 0.01f;
	}
	private static DG.Tweening.TweenCallback callback1, callback2;

	[UnityEngine.SerializeField]
	public EditorReferences references = new EditorReferences();

	private List<Transform> perfectStrings = new List<Transform>();

	//Tweens
	Tween bloomTween, vignetteTween, bumpTween;

	private string currentSkinId;
	/// <summary>
	/// Assigned in Awake, which Unity runs before any Start, so other components can use it from
	/// their own Start.
	/// </summary>
	public static UIManager instance;

	/// <summary>
	/// Skin ids waiting for a menu pop-up; UnlockSkin appends, SkinPopUp removes one per call.
	/// </summary>
	private List<string> skinToUnlock = new List<string>();

	private bool isHomeCompressed = false;

	/// <summary>
	/// Decides whether UnlockSkin raises an in-game notice now; set by OnGame and GameStart,
	/// cleared by OnMenu, OnFinish and RestartGame.
	/// </summary>
	private bool isInGame = false;
	/// <summary>
	/// True while a new-ball notice is on screen, so further unlocks are queued instead of shown
	/// over it.
	/// </summary>
	private bool showingNotif = false;
	/// <summary>
	/// Ids unlocked while a notice was showing; drained in order by SkinNotification and
	/// ResetNotifyState.
	/// </summary>
	private List<string> waitingForNotif = new List<string>();

	private float skinPopUpStartY;
	private float skinNotifStartY;

	public Menu menu;
	public SettingUI settingUi;
	public SkinUI skinUi;
	public ChallengeUI challengeUi;
	public Game game;
	public Revive revive;
	public Finish finish;

	[HideInInspector]
	public State state = State.NONE;
	[HideInInspector]
	public State previousState = State.NONE;
	int score;
	int bestScore;
	// Use this for initialization

	void Awake() {
		instance = this;
		InitBurn();
	}

	public void Bloom(bool state) {
		
	}

	public void CALLBACK_BUTTON_HideChallenges() {
		
	}

	public void CALLBACK_BUTTON_HideSkins() {
		
	}

	public void CALLBACK_BUTTON_OnAcceptRewardedVideo() {
		GameManager.instance.OnAcceptRewardedVideo();
	}

	public void CALLBACK_BUTTON_OnClickNoAds() {
		
	}

	public void CALLBACK_BUTTON_OnClickRestoreIAP() {
		
	}

	public void CALLBACK_BUTTON_OnDeclineRewardedVideo() {
		GameManager.instance.OnDeclineRewardedVideo();
	}

	public void CALLBACK_BUTTON_PauseGame() {
		
	}

	public void CALLBACK_BUTTON_QuitGame() {
		
	}

	/// <summary>
	/// Only clears the in-game flag, so later unlocks go to the pop-up list without an in-game
	/// notice.
	/// </summary>
	public void CALLBACK_BUTTON_RestartGame() {
		isInGame = false;
	}

	public void CALLBACK_BUTTON_RestartGameAfterChallenge() {
		CALLBACK_BUTTON_RestartGame();
		CALLBACK_BUTTON_ShowChallenges();
	}

	public void CALLBACK_BUTTON_ShowChallenges() {
		
	}

	public void CALLBACK_BUTTON_ShowSkins() {
		
	}

	public void CALLBACK_BUTTON_StartDefaultGame() {
		GameManager.instance.StartDefaultGame();
		// Stops the home screen from taking further taps once a game has been requested.
		references.homeCanvasGroup.interactable = false;
	}

	public void CALLBACK_BUTTON_ToggleSettingsButtons() {
		
	}

	public void CALLBACK_BUTTON_ToggleVibration() {
		GameManager.instance.enableVibrations = !GameManager.instance.enableVibrations;
		// Persisted under the key "Vibrations" so the choice survives restarts.
		PlayerPrefsX.SetBool("Vibrations", GameManager.instance.enableVibrations);
		RefreshVibrationButton();
	}

	public void CALLBACK_BUTTON_UnpauseGame() {
		references.pauseButton.SetActive(true);
		references.pauseObject.SetActive(false);
		GameManager.instance.ResumeAllElements();
	}

	public void ChallengeEnd(bool success) {
		game.ChallengeEnd(success);
	}

	/// <summary>
	/// Has no effect if the state is already GAME, because ChangeState ignores a repeated state.
	/// </summary>
	public void ChallengeStart() {
		ChangeState(State.GAME);
	}

	/// <summary>
	/// This sets the field directly, so previousState keeps its old value and OnChallenge does not run.
	/// </summary>
	public void BackToChallenge(bool succ) {
		state = State.CHALLENGE;
		challengeUi.BackToChallenge(succ);
	}

	public void CloseSkins() {
		
	}

	public void DismissSkinPopUp() {
		
	}

	public void FlashScreen(Color color) {
		
	}

	/// <summary>
	/// Unlike GameQuit, this also tells GameManager the game ended before returning to the menu.
	/// </summary>
	public void GameOver() {
		game.Hide();
		game.StopBumpTween();
		GameManager.instance.GameExit();
		GameManager.instance.OnExitGameMode();
		ChangeState(State.MENU);
	}

	public void GameQuit() {
		game.Hide();
		game.StopBumpTween();
		ChangeState(State.MENU);
	}

	public void GameStart() {
		isInGame = true;
	}

	public void InitBurn() {
		
	}

	public void InitChallengeList() {
		
	}

	public void InitSkinList() {
		
	}

	public void RefreshVibrationButton() {
		
	}

	public void RentSkin(string id) {
		// Nothing changes unless the video was watched; then the skin panel closes, play starts
		// and GameManager is told to use this skin for the next game.
		AdsManager.Instance.ShowRewardedVideo(delegate(bool watched) {
			if(watched) {
				skinUi.Hide();
				ChangeState(State.GAME);
				GameManager.instance.TrySkinInNextGame(id);
			}
		});
	}

	public void ResetResize() {
		
	}

	public void ResizeHomeForCrossPromotion(bool state) {
		
	}

	public void ResizeHomeForCrossPromotion(double ratio, bool top) {
		
	}

	public void SetBestScore(int s) {
		bestScore = s;
		
	}

	public void SetChainPerfect(int chain) {
		game.SetChainPerfect(chain);
	}

	public void SetNoAdsButton() {
		
	}

	public void SetScore(int s) {
		score = s;
		game.SetScore(s);
	}

	public void SetTimer(float currentTime, float maxTime) {
		game.SetTimer(currentTime, maxTime);
	}

	public void ShakeScreen() {
		// DOTween shake: 0.5 s duration, strength 0.7, vibrato 10, randomness 90, snapping on.
		references.mainCamera.DOShakePosition(0.5f, 0.7f, 10, 90, true);
	}

	public void ShowAllMissingSkins() {
		// Shows only the first pending id; SkinPopUp removes it, and the rest wait for the next
		// call.
		if(skinToUnlock.Count > 0) SkinPopUp(skinToUnlock[0]);
	}

	public void ShowPerfect(Vector3 position, int multiplier, bool burning) {
		game.ShowPerfect(position, multiplier, burning);
	}

	public void ShowRewardedVideoPrompt() {
		game.StopBumpTween();
		ChangeState(State.REVIVE);
	}

	public void ShowScorePlus(Vector3 position, int value) {
		game.ShowScorePlus(position, value);
	}

	public void ShowTimeOut(bool state) {
		game.ShowTimeOut(state);
	}

	public void SkinNotification(string id) {
		// Removing first means each recursive call below works on a shorter list, so the recursion
		// ends.
		if(waitingForNotif.Contains(id)) waitingForNotif.Remove(id);

		if(InventoryManager.instance.GetSpriteFromSkinId(id) != null) {
			showingNotif = true;
			game.ShowNewBallNotice(id);
		}
		else {
			// An id with no sprite is dropped and the next queued id is tried; with queue [a, b]
			// and no sprite for a, a is removed and b is shown.
			if(waitingForNotif.Count > 0) {
				SkinNotification(waitingForNotif[0]);
			}
		}
	}

	public void SkinPopUp(string id) {
		// List.Remove drops only the first match and does nothing if the id is absent.
		skinToUnlock.Remove(id);
		if(InventoryManager.instance.GetSpriteFromSkinId(id) != null) {
			menu.SkinPopUp(id);
		}
		else {
			// A skin without a sprite is skipped, and the next pending id is tried until one shows
			// or the list is empty.
			ShowAllMissingSkins();
		}
	}

	void Start() {
		// PlayerPrefs.GetInt returns 0 when "best" has never been saved.
		bestScore = PlayerPrefs.GetInt("best");
		score = 0;


		skinUi.InitSkinUI();
		challengeUi.InitChallengeUI();
		// Lists are initialised before the first state change, so the menu opens with them ready.
		ChangeState(State.MENU);
	}

	/// <summary>
	/// Passing NONE goes back to the previous state. Going back also makes the current state the
	/// new previous one, so two back calls alternate: MENU to SETTING leaves previousState at MENU,
	/// and back to MENU leaves it at SETTING. A request for the state already shown does nothing.
	/// STORE and PROMOTION are recorded but run no handler.
	/// </summary>
	public virtual void ChangeState(State state = State.NONE, int parameter = 0) {
		if(state == State.NONE) {
			//voltar ao estado anterior
			state = previousState;
		}

		if(this.state != state) {
			// Recorded before overwriting so a later NONE request can return here.
			previousState = this.state;
			this.state = state;
			switch(this.state) {
			case UIManager.State.MENU:
				OnMenu(parameter);
				break;
			case UIManager.State.SETTING:
				OnSetting(parameter);
				break;
			case UIManager.State.SKIN:
				OnSkin(parameter);
				break;
			case UIManager.State.CHALLENGE:
				OnChallenge(parameter);
				break;
			case UIManager.State.GAME:
				OnGame(parameter);
				break;
			case UIManager.State.FINISH:
				OnFinish(parameter);
				break;
			case UIManager.State.REVIVE:
				OnRevive(parameter);
				break;
			case UIManager.State.STORE:
				break;
			case UIManager.State.PROMOTION:
				break;
			}	
		}
	}

	private void OnMenu(int parameter){
		isInGame = false;
		showingNotif = false;

		challengeUi.Hide();

		menu.Show();

	}

	private void OnSetting(int parameter){
		settingUi.Show();
	}

	private void OnSkin(int parameter){
		skinUi.Show();

	}

	private void OnChallenge(int parameter){
		challengeUi.Show();
	}

	private void OnGame(int parameter){
		isInGame = true;
		showingNotif = false;
		game.Show();
	}

	private void OnFinish(int parameter){
		isInGame = false;
		showingNotif = false;

		GameManager.instance.EndDefaultGame();
		// The finish panel is shown only after the game panel's hide finishes, through the
		// callback.
		game.Hide(delegate {
			finish.Show();
		});
	}

	public int GetScore(){
		return score;
	}

	public int GetBestScore()
	{
		return bestScore;
	}
	public void ResetNotifyState(){
		showingNotif = false;
		// Shows the next queued notice only while in game; outside a game the queue is kept.
		if(isInGame && waitingForNotif.Count > 0) SkinNotification(waitingForNotif[0]);
	}

	private void OnRevive(int parameter){
		revive.Show();
	}

	public void UnlockSkin(String id){
		// Every unlock is kept for a menu pop-up; in game it also raises a notice now or queues it
		// behind the one showing.
		skinToUnlock.Add(id);

		if(isInGame){
			if(showingNotif){
				waitingForNotif.Add(id);
			}
			else{
          		SkinNotification(id);         
			}
		}
	}

	public void SetTimerBarShow(bool show){
		game.SetTimerBarShow(show);
    }
	void Update() {
		
	}

	public void UpdateHomeBall() {
		
	}

	public void Vignette(bool state) {
		
	}

	public void OnAcceptRewardedVideo() {
		GameManager.instance.OnAcceptRewardedVideo();
	}

	public bool IsGameOver() {
		// REVIVE does not count as over; only FINISH does.
		return state == State.FINISH; 
	}

	public void ShowMeteorJarHelp() {
		game.ShowMeteorJarHelp();
	}

    public void HideMeteorJarHelp() {
		game.HideMeteorJarHelp();
	}
}
