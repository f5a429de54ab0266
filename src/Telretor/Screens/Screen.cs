using System;
using DG.Tweening;
using Telretor.Entities;

namespace Telretor.Screens
{
    /// <summary>
    /// A full-screen node: Show creates it and fades it in, Hide fades it out and destroys it. The
    /// fades run in real time, so they also play while the game is paused.
    /// </summary>
    public class Screen : Node
    {
        private const float fadeTime = 0.2f;

        /// <summary>
        /// Called first by Show; returning true skips the default create and fade in.
        /// </summary>
        public virtual bool CustomShow()
        {
            return false;
        }

        /// <summary>
        /// Called first by Hide on a created screen; returning true skips the default fade out.
        /// </summary>
        public virtual bool CustomHide()
        {
            return false;
        }

        public virtual void OnShow()
        {
        }

        public virtual void OnHide()
        {
        }

        public void Show(Action callback = null)
        {
            // A hide still fading out would destroy the screen after it is shown again.
            GetTween("tween.hide").Kill();
            if (CustomShow())
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            Create();
            Run(this.Fade(fadeTime, 1).SetUpdate(true), "tween.show").OnComplete(delegate
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        public void Hide(Action callback = null)
        {
            if (!states.create || CustomHide())
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            Run(this.Fade(fadeTime, 0).SetUpdate(true), "tween.hide").OnComplete(delegate
            {
                Destroy();
                if (callback != null)
                {
                    callback();
                }
            });
        }
    }
}
