/*
 * Shows a short text message on a screen that is created the first time it is needed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Telretor.Entities;
using Text = Telretor.Entities.Text;

namespace Telretor.Application.Screens
{
    public class Msg : Screen
    {
        public Text txtMsg;
        public Node imgBg;

        int x;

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
            base.OnShow();
        }

        public override void OnHide()
        {
            base.OnHide();
        }

        public void Hide()
        {
            base.Hide(null);
        }

        /// <summary>
        /// Creates the screen only when it does not exist yet, no show tween is running and
        /// CustomShow returns false. It then resets the background scale to 1, shows the screen and
        /// sets the text, so repeated calls just replace the message.
        /// </summary>
        public void ShowMsg(string msg)
        {
            if(!base.states.create && GetTween("tween.show") == null)
            {
                if(!CustomShow())
                {
                    base.Create();
                }
            }
            imgBg.SetScale(1);
            base.Show(null);
            txtMsg.SetText(msg);
        }
    }
}
