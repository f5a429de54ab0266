/*
 * Runs the end-of-game results screen. On show it writes the current and best scores and plays a
 * short intro: the background ring fills while two ring halves fade in and slide to their final
 * spots. Restart and home first tear down the finished game through GameManager and then change
 * the UI state. The other handlers forward to the ads manager, and some of them also report a
 * click event.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Telretor.Entities;
using Text = UnityEngine.UI.Text;

namespace Telretor.Application.Screens
{
    public class Finish : Screen
    {
        [Serializable]
        public class EditorReferences
        {
            [Header("背景动画")]
            public Image imgBg;
            public Node imgBgTop;
            public Node imgBgButtom;

            [Header("数值")]
            public Text title;
            public Text score;
            public Text topTitle;
            public Text topScore;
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
            references.topScore.text = UIManager.instance.GetBestScore().ToString();
            references.score.text = UIManager.instance.GetScore().ToString();

            //瞬间展开圆环
            references.imgBg.fillAmount = 0.0f;
            references.imgBg.DOFillAmount(100,0.2f);

            //创建下圆环
            references.imgBgButtom.Create();
            references.imgBgButtom.SetFade(0);
            references.imgBgButtom.SetPositionY(-686);
            // The steps run in turn: the bottom half waits 0.1 seconds, fades in over 0.1 seconds,
            // then slides from y -686 to (-242, -763).
            references.imgBgButtom.Sequence(
                references.imgBgButtom.Delay(0.1f),
                references.imgBgButtom.Fade(0.1f,1),
                references.imgBgButtom.Move(0.1f,-242,-763)
            );

            references.imgBgTop.Create();
            references.imgBgTop.SetFade(0);
            references.imgBgTop.SetPositionY(700);
            // The same steps mirrored for the top half, which starts at y 700 and ends at (363,
            // 777).
            references.imgBgTop.Sequence(
                references.imgBgTop.Delay(0.1f),
                references.imgBgTop.Fade(0.1f,1),
                references.imgBgTop.Move(0.1f,363,777)
            );
            return false;
        }

        public override bool CustomHide()
        {
            return false;
        }

        /// <summary>
        /// Exits the finished game and leaves game mode before switching to the GAME state, and
        /// only then starts a fresh default game.
        /// </summary>
        public virtual void OnRestart()
        {
            Hide();
			GameManager.instance.GameExit();
			GameManager.instance.OnExitGameMode();
            UIManager.instance.ChangeState(UIManager.State.GAME);
            GameManager.instance.StartDefaultGame();
        }

        public virtual void OnHome()
        {
            Hide();
			GameManager.instance.GameExit();
			GameManager.instance.OnExitGameMode();
            UIManager.instance.ChangeState(UIManager.State.MENU);
        }

        public virtual void OnVideo()
        {
            // The result callback is empty, so the outcome of the video has no effect on this
            // screen.
            AdsManager.Instance.ShowRewardedVideo(delegate(bool state)
            {
            });
        }

        public virtual void OnTop()
        {
            AdsManager.Instance.ShowLeaderboard();
        }

        /// <summary>
        /// Rate, store, sound and more-games each report endgamepage_click with their own code
        /// string; video, leaderboard and Facebook report nothing.
        /// </summary>
        public virtual void OnRate()
        {
            AdsManager.Instance.Rate();
            AdsManager.Instance.ReportEvent("endgamepage_click","2",string.Empty);
        }

        public virtual void OnStore()
        {
            AdsManager.Instance.ReportEvent("endgamepage_click","5",string.Empty);
        }

        public virtual void OnSound()
        {
            AdsManager.Instance.ReportEvent("endgamepage_click","4",string.Empty);
        }

        public virtual void OnMore()
        {
            AdsManager.Instance.ShowMoreGame();
            AdsManager.Instance.ReportEvent("endgamepage_click","3",string.Empty);
        }

        public virtual void OnFacebook()
        {
            AdsManager.Instance.OpenFacebook();
        }
    }
}
