/*
 * Runs the skin selection screen. InitSkinUI builds one SkinSlot per ball in InventoryManager and
 * links each back to this screen. Each show hides the unlock popup, and RefreshUI updates the
 * unlocked count, the progress bar and every slot. Slots call back into SelectSkin for unlocked
 * skins, which stores the choice and moves the tick. Locked skins go to ShowSkinUnlockCondition,
 * which opens a popup with the skin's achievement and remembers the skin for TrySkin.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using DG.Tweening;

namespace Telretor.Application.Screens
{
    using Entities;
    public class SkinUI : Screen
    {
        [SerializeField]
        public EditorReferences references = new EditorReferences();

        /// <summary>
        /// The skin shown in the unlock popup, set by ShowSkinUnlockCondition and read by TrySkin.
        /// </summary>
        private BallParameters currentParameters;
        /// <summary>
        /// Filled by InitSkinUI; RefreshUI and SelectSkin walk this list, so a slot created any
        /// other way is never refreshed or ticked.
        /// </summary>
        private List<SkinSlot> skinSlots = new List<SkinSlot>();

        [System.Serializable]
        public class EditorReferences
        {
            [Header("进度条")]
            public Image imgBallNumBar;
            public Text globalProgressionText;
            public ScrollRect scroll;
            public SkinSlot skinSlotPrefab;

            [Header("小界面")]
            public Node unlockCondition;
            public Image ballHead;
            public Image condBar;
            public Image condBarBg;
            public Image mysteriousSkin;
            public Text txtCondTitle;
            public Text txtCond;
            public Text txtCondNum;
        }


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
            this.references.unlockCondition.gameObject.SetActive(false);
            this.RefreshUI();
            return false;
        }

        /// <summary>
        /// Each call clones the prefab under the prefab's own parent and appends to skinSlots, so
        /// calling it twice doubles the grid. The tick goes to the slot whose Id equals the current
        /// ball's Id.
        /// </summary>
        public void InitSkinUI()
        {
            BallParameters[] ballParameters = InventoryManager.instance.references.ballParameters;
            string id = InventoryManager.instance.CurrentBallParameters().Id;
            for (int i = 0; i < ballParameters.Length; i++)
            {
                SkinSlot skinSlot = UnityEngine.Object.Instantiate(this.references.skinSlotPrefab, this.references.skinSlotPrefab.transform.parent);
                skinSlot.Init(ballParameters[i]);
                skinSlot.SetSelected(ballParameters[i].Id == id);
                skinSlot.ui = this;
                skinSlot.gameObject.SetActive(true);
                this.skinSlots.Add(skinSlot);
            }
        }

        public void RefreshUI()
        {
            int complete = InventoryManager.instance.UnlockedSkinCount();
            int total = InventoryManager.instance.references.ballParameters.Length;

            this.references.globalProgressionText.text = string.Format("{0}/{1}", complete, total);
            // With 3 of 12 skins unlocked the bar fills to 0.25. If the ball list is empty, total
            // is zero and the float division gives NaN.
            this.references.imgBallNumBar.fillAmount = complete * 1f / total;
            for (int i = 0; i < this.skinSlots.Count; i++)
            {
                this.skinSlots[i].RefreshSlot();
            }

            // Scrolls the grid back to the top on each refresh.
            this.references.scroll.verticalNormalizedPosition = 1f;
        }

        public void SelectSkin(BallParameters parameters)
        {
            InventoryManager.instance.SelectSkin(parameters.Id);
            // Every slot is re-ticked, so only slots whose Id matches the chosen skin keep a tick.
            for (int i = 0; i < this.skinSlots.Count; i++)
            {
                this.skinSlots[i].SetSelected(this.skinSlots[i].BallId() == parameters.Id);
            }
        }

        public void ShowSkinUnlockCondition(BallParameters parameters)
        {
            this.currentParameters = parameters;
            this.references.unlockCondition.gameObject.SetActive(true);

            // The popup starts at scale zero and grows to full size in 0.2 seconds with an OutBack
            // ease, which overshoots slightly before settling.
            Node_Scale.SetScale(this.references.unlockCondition, 0, 0, 0);

            Tweener_Scale.Scale(this.references.unlockCondition, 0.2f, 1, 1, 1).SetEase(Ease.OutBack);

            this.references.ballHead.sprite = parameters.homeSprite;
            if (parameters.HideIfLocked)
            {
                this.references.mysteriousSkin.gameObject.SetActive(true);
            }
            else
            {
                this.references.mysteriousSkin.gameObject.SetActive(false);
            }
            Achievement achievementForSkin = AchievementManager.instance.GetAchievementForSkin(parameters.Id);
            if (achievementForSkin == null)
            {
                // When no achievement is found, only an error is logged, so the texts and bar keep
                // whatever the previous popup showed.
                UnityEngine.Debug.LogErrorFormat("No achievement found for skin {0}", parameters.Id);
            }
            else
            {
                this.references.txtCond.SetText(achievementForSkin.GetDescription());
                if (achievementForSkin.hasProgression)
                {
                    int realCurrentState = achievementForSkin.GetRealCurrentState();
                    int objective = achievementForSkin.GetObjective();
                    this.references.txtCondNum.SetText(string.Format("{0}/{1}", realCurrentState, objective));
                    this.references.condBar.gameObject.SetActive(true);
                    this.references.condBarBg.gameObject.SetActive(true);
                    // The bar is capped at full. With 7 of 10 it fills to 0.7, while 12 of 10
                    // shows 12/10 in the text but a full bar.
                    if (realCurrentState >= objective)
                    {
                        this.references.condBar.fillAmount = 1f;
                    }
                    else
                    {
                        this.references.condBar.fillAmount = realCurrentState * 1f / objective;
                    }
                }
                else
                {
                    // An achievement without progression shows no count and hides both bar images.
                    this.references.txtCondNum.SetText(string.Empty);
                    this.references.condBar.gameObject.SetActive(false);
                    this.references.condBarBg.gameObject.SetActive(false);
                }
            }
        }

        public void TrySkin()
        {
            // Needs ShowSkinUnlockCondition to have run first; before that, currentParameters is
            // null.
            UIManager.instance.RentSkin(this.currentParameters.Id);
        }

        public override bool CustomHide()
        {
            return false;
        }

        public virtual void OnBack()
        {
            // Closes only the popup; the skin grid stays visible.
            this.references.unlockCondition.gameObject.SetActive(false);

        }

        public virtual void OnHome()
        {
            base.Hide(null);
            UIManager.instance.ChangeState(UIManager.State.MENU, 0);
        }
    }
}
