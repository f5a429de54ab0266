/*
 * Runs the challenge list screen: it builds one slot per challenge from a template, shows overall
 * completion, and opens a pop-up that launches the chosen challenge. A slot passes its challenge
 * to ShowPopUp, which stores it in currentChallenge. LaunchChallenge later loads that same stored
 * challenge, and BackToChallenge brings the screen back afterwards. RefreshUI only walks
 * challengeSlots, so slots exist to refresh only after InitChallengeUI has run.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Telretor.Entities;
using Text = UnityEngine.UI.Text;
using Button = Telretor.Entities.Button;

namespace Telretor.Application.Screens
{
    public class ChallengeUI : Screen
    {   
        [Serializable]
        public class EditorReferences
        {
            [Header("进度条")]
            public Image imgBallNumBar;
            public Text globalProgressionText;
            public ScrollRect scroll;
            public ChallengeSlot challengeSlotPrefab;

            [Header("弹出框")]
            public Node challengePop;
            public Text txtChaTitle;
            public Text txtChaDesc;
            public Button btnPlay;
        }

        /// <summary>
        /// Set by ShowPopUp and read both by LaunchChallenge's delayed callback and by a failed
        /// BackToChallenge; it is null until a pop-up has been opened.
        /// </summary>
        private Challenge currentChallenge;
        private List<ChallengeSlot> challengeSlots = new List<ChallengeSlot>();

        [SerializeField]
        public EditorReferences references = new EditorReferences();

        public override void OnShow()
        {
            base.OnShow();
        }

        public override void OnHide()
        {
            base.OnHide();
        }

        /// <summary>
        /// Closes any open pop-up before refreshing, so the screen always opens on the list;
        /// returning false keeps the default show action.
        /// </summary>
        public override bool CustomShow()
        {
            gameObject.SetActive(true);
            references.challengePop.gameObject.SetActive(false);
            this.RefreshUI();
            return false;
        }

        public virtual void OnHome()
        {
            Hide();
			GameManager.instance.GameExit();
			GameManager.instance.OnExitGameMode();
            UIManager.instance.ChangeState(UIManager.State.MENU);
        }

        public void HideDescription()
        {
            references.challengePop.gameObject.SetActive(false);
        }

        /// <summary>
        /// Clones the prefab once per challenge into the prefab's own parent, passing the list
        /// index, and links each slot back to this screen. Each call appends another full set, and
        /// nothing here removes earlier slots.
        /// </summary>
        public void InitChallengeUI()
        {
            Challenge[] challenges = ChallengeManager.instance.ChallengeList.ToArray();
            for (int i = 0; i < challenges.Length; i++)
            {
                ChallengeSlot slot =  UnityEngine.Object.Instantiate(references.challengeSlotPrefab, references.challengeSlotPrefab.transform.parent);
                slot.Init(challenges[i],i);
                slot.ui = this;
                slot.gameObject.SetActive(true);
                challengeSlots.Add(slot);
            }
        }

        /// <summary>
        /// Hides the pop-up and this screen and notifies the UI manager, then loads
        /// currentChallenge after 0.2 seconds; ShowPopUp must have run first so that
        /// currentChallenge is set.
        /// </summary>
        public void LaunchChallenge()
        {
            HideDescription();

            gameObject.SetActive(false);
            UIManager.instance.ChallengeStart();

            DOTween.Sequence()
            .AppendInterval(0.2f)
            .AppendCallback(() =>
            {
                ChallengeManager.instance.LoadChallenge(currentChallenge);
            });
        }

        public void RefreshUI()
        {
            // Example: 3 of 12 complete gives the label 3/12 and a bar fill of 0.25.
            int complete = ChallengeManager.instance.GetCompleteChallengeCount();
            int total = ChallengeManager.instance.GetChallengeCount();
            references.globalProgressionText.text = String.Format("{0}/{1}", complete, total);
            references.imgBallNumBar.fillAmount = (complete * 1.0f) / (total * 1.0f);
            for (int i = 0; i < challengeSlots.Count; i++)
            {
                challengeSlots[i].RefreshSlot();
            }
            // A value of 1 is the top of a vertical ScrollRect, so the list scrolls back to its
            // start on every refresh.
            references.scroll.verticalNormalizedPosition = 1;
        }

        public void ShowDescription(string title, string description)
        {
            references.challengePop.gameObject.SetActive(true);
            references.txtChaTitle.text = title;
            references.txtChaDesc.text = description;
        }

        public void ShowPopUp(Challenge c)
        {
            currentChallenge = c;
            ShowDescription(currentChallenge.GetTitle(),currentChallenge.GetDescription());
        }
        /// <summary>
        /// On success the screen returns with refreshed progress; on failure the pop-up for the
        /// still-stored currentChallenge opens again so it can be retried.
        /// </summary>
        public void BackToChallenge(bool succ)
        {
            if (succ)
            {
                gameObject.SetActive(true);
                RefreshUI();
            }
            else
            {
                references.challengePop.gameObject.SetActive(true);
                gameObject.SetActive(true);
            }
        }
    }
}
