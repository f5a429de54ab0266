/*
 * Runs the remove-ads dialog, which freezes game time while it is open and restores it on close,
 * and forwards purchase and restore taps to the ads and purchase managers.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Telretor.Entities;

namespace Telretor.Application.Screens
{
    public class RemoveAd : Screen
    {
        /// <summary>
        /// The time scale captured when the dialog opens; OnHide puts it back.
        /// </summary>
        float oldTimeScale = 1.0f;

        protected override void OnCreate()
        {
            base.OnCreate();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void OnShow()
        {
            if(!base.states.create)
            {
                base.Create();
            }

            // Captured before zeroing, so a game already paused at 0 stays paused after the dialog
            // closes, and a running game resumes at its old speed.
            oldTimeScale = Time.timeScale;
            base.OnShow();
            Time.timeScale = 0;
            base.Show();
        }

        public override void OnHide()
        {
            base.OnHide();
            base.Hide();
            Time.timeScale = oldTimeScale;
        }

        public void OnRemoveAd()
        {
            // When HasRemoveAd is true the ads manager handles the purchase; otherwise the
            // purchase manager is called with product index 0, the ad removal.
            if(AdsManager.Instance.HasRemoveAd())
            {
                AdsManager.Instance.BuyRemoveAd();
            }
            else
            {
                PurchaseManager.GetInstance().OnBuyCoins(0);
            }
        }

        public void OnClose()
        {
            // Closing shares OnHide's path, so it also restores the saved time scale.
            OnHide();
        }

        public void OnRestore()
        {
            PurchaseManager.GetInstance().OnRestore();
        }
    }
}
