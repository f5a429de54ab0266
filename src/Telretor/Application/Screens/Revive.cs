/*
 * Runs the continue prompt after a failed round: it plays the fail sound, fades in and runs a
 * five-second countdown on a ring that declines the continue when it ends. Watching a rewarded
 * video through OnBuy revives via UIManager. Declining by timeout, by button or through an
 * unsuccessful video goes through OnClose to GameManager.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Telretor.Entities;
using Button = Telretor.Entities.Button;

namespace Telretor.Application.Screens
{
    public class Revive : Screen
    {   
        [Serializable]
        public struct Buttons
        {
            public Button action;
            public Button action2;
            public Button close;
        }

        [Header("Continue references")]
        public Buttons buttons;
        public Image imgCircle;
        public Image imgBall;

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
            SoundManager.Instance.PlayAudio(SoundManager.Instance.fail);
            this.SetFade(0);
            this.Sequence(
                this.Fade(0.2f,1.0f)
            );
            imgBall.sprite = InventoryManager.instance.CurrentBallParameters().homeSprite;
            imgCircle.fillAmount = 100;
            imgCircle.DOFillAmount(0, 5f).OnComplete(delegate
            {
                OnClose();
            });
            return false;
        }

        public override bool CustomHide()
        {
            return false;
        }

        public virtual void OnAction()
        {
        }

        /// <summary>
        /// Kills the countdown before hiding so it cannot call OnClose while the video plays; the
        /// video's result then chooses between reviving and the normal decline path.
        /// </summary>
        public virtual void OnBuy()
        {
            imgCircle.DOKill();
            Hide(delegate
            {
                AdsManager.Instance.ShowRewardedVideo(delegate(bool state)
                {
                    if(state)
                    {
                        //暂停死亡倒计时
                        imgCircle.DOKill();

                        //回复
                        UIManager.instance.OnAcceptRewardedVideo();
                    }
                    else
                    {
                        //不满足复活，正常关闭
                        OnClose();
                    }
                });
            });
        }

        /// <summary>
        /// Killing the ring tween first stops its completion callback from calling OnClose a second
        /// time.
        /// </summary>
        public virtual void OnClose()
        {
            //关闭死亡倒记时
            imgCircle.DOKill();
            Hide();
            GameManager.instance.OnDeclineRewardedVideo();
        }
    }
}
