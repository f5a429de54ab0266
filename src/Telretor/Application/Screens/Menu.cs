/*
 * Runs the main menu. Each time it opens, it fills in the best score, the selected ball's home
 * sprite and two unlock progress bars, then reveals its buttons after a short delay. The
 * navigation handlers hide the menu and switch UIManager's state. SkinPopUp and OnPopUpClose slide
 * an unlock pop-up in from above and back out.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Telretor.Entities;
using Telretor.Application;
using Text = UnityEngine.UI.Text;
using Button = Telretor.Entities.Button;

namespace Telretor.Application.Screens
{
	public class Menu : Screen
	{
		[Serializable]
		public class EditorReferences
		{
			[Header("标题动画")]
			public Image titleBall;
			public Image titleBg;
			public Image titleFg;

			[Header("小球动画")]
			public Image imgBall;
			public Image imgCircle;
			public Image imgTap1;
			public Image imgTap2;

			[Header("解锁进度")]
			public Image imgChallengeFg;
			public Image imgSkinFg;

			[Header("得分")]
			public Text txtTopScore;
			public Text txtTopScoreShape;

			[Header("解锁新球弹出")]
			public Node popNewBall;
			public Text txtPopTitle;
			public Text txtPopTitleShape;
			public Image imgNewBall;

			//按钮
			public Button btnChallenge;
			public Button btnSkin;
			public Button btnSet;
			public Button btnPlay;

			public GameObject taptap;
		}

		public EditorReferences references = new EditorReferences();


		public override void OnShow()
		{
			base.OnShow();
		}

		public override void OnHide()
		{
			base.OnHide();
		}

		public override bool CustomShow()
		{
			references.txtTopScore.text = UIManager.instance.GetBestScore().ToString();
			references.txtTopScoreShape.text = UIManager.instance.GetBestScore().ToString();
			references.imgBall.sprite = InventoryManager.instance.CurrentBallParameters().homeSprite;
			// Skin progress is unlocked skins over all ball parameter entries, e.g. 6 of 24 fills
			// 0.25; challenge progress is worked out the same way.
			int skinComplete = InventoryManager.instance.UnlockedSkinCount();
			int total = InventoryManager.instance.references.ballParameters.Length;
			references.imgSkinFg.fillAmount = ((skinComplete * 1.0f) / (total * 1.0f));
			int challengeComplete = ChallengeManager.instance.GetCompleteChallengeCount();
			int challengeTotal = ChallengeManager.instance.GetChallengeCount();
			references.imgChallengeFg.fillAmount = ((challengeComplete * 1.0f) / (challengeTotal * 1.0f));

			UIManager.instance.ShowAllMissingSkins();

            // The buttons and the tap hint stay inactive for 0.8 seconds, so they take no input
            // until they appear together with a sound.
            references.btnPlay.gameObject.SetActive(false);
            references.btnChallenge.gameObject.SetActive(false);
            references.btnSkin.gameObject.SetActive(false);
            references.btnSet.gameObject.SetActive(false);
            references.taptap.SetActive(false);

            this.Sequence(
                this.Delay(0.8f),
                this.Finish(delegate
                {
                    references.btnPlay.gameObject.SetActive(true);
                    references.btnChallenge.gameObject.SetActive(true);
                    references.btnSkin.gameObject.SetActive(true);
                    references.btnSet.gameObject.SetActive(true);
                    references.taptap.SetActive(true);
                    SoundManager.Instance.PlayAudio(SoundManager.Instance.ballVsShield);
                })
            );
			
			// The banner shown during play is hidden on the menu; Game.CustomShow shows it again.
			AdsManager.Instance.HideBanner();
			return false;
		}


		public override bool CustomHide()
		{
			return false;
		}

		public void SetBestScore(int s)
		{
		}

		public virtual void OnChallenge()
		{
			Hide();
			UIManager.instance.ChangeState(UIManager.State.CHALLENGE);
		}

		public virtual void OnSkin()
		{
			Hide();
			UIManager.instance.ChangeState(UIManager.State.SKIN);
		}

		/// <summary>
		/// Unlike the other handlers, this one also starts the default game right after switching
		/// to the GAME state.
		/// </summary>
		public virtual void OnPlay()
		{
			Hide();
			UIManager.instance.ChangeState(UIManager.State.GAME);
			GameManager.instance.StartDefaultGame();
		}
		public virtual void OnSet()
		{
			Hide();
			UIManager.instance.ChangeState(UIManager.State.SETTING);
		}
		/// <summary>
		/// Loads the skin's sprite and, when an achievement unlocks that skin, uses its description
		/// as the title; with no achievement the title keeps its previous text. The pop-up starts
		/// at y 1920 and eases down to 0 with an overshoot.
		/// </summary>
		public virtual void SkinPopUp(string ballId)
		{
			references.popNewBall.Create();
			Sprite sprite = InventoryManager.instance.GetSpriteFromSkinId(ballId);
			references.imgNewBall.sprite = sprite;

			Achievement a =  AchievementManager.instance.GetAchievementForSkin(ballId);
			if(a != null)
			{
				references.txtPopTitle.text = a.GetDescription();
				references.txtPopTitleShape.text = a.GetDescription();
			}

			references.popNewBall.SetPositionY(1920);
			references.popNewBall.Move(0.5f,0,0).SetEase(Ease.OutBack);
		}

		/// <summary>
		/// Slides the pop-up back up to y 1920; the node itself is not destroyed here.
		/// </summary>
		public virtual void OnPopUpClose()
		{
			references.popNewBall.Move(0.5f,0,1920).SetEase(Ease.OutBack);
		}
	}
}
