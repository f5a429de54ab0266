/*
 * Runs the in-game HUD: score, a two-stage timer bar, floating score and perfect-shot labels, a
 * new-skin notice, pause handling and the end-of-challenge banner. Game logic pushes values in
 * through SetScore, SetTimer, SetChainPerfect, ShowScorePlus and ShowPerfect. The button handlers
 * and ChallengeEnd call GameManager to tear the round down and UIManager to move to the next
 * screen. State kept across calls is the looping timer pulse in bumpTween and the challenge result
 * in isChallengeSuc. Pausing sets Time.timeScale to 0, so ResumeGame, OnMenu and RestartGame each
 * set it back to 1.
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
    public class Game : Screen
    {
        [Serializable]
        public struct Buttons
        {
            public Button btnPause;
        }
        [Serializable]
        public struct Texts
        {
            public Text txtScore;
            public Text txtScoreShade;
            public Text chainPerfectText;
            public Text chainPerfectTextShade;
            public Text txtAddScore;
            public Text txtAddScoreShade;
            public Text goodScore;
            public Text goodScoreShade;
            public Text good;
            public Text goodShade;
            public Text timeOut;
            public Text chellengeEnd;
        }

        [Header("Game references")]
        public Image imgBar1;
        public Image imgBar2;
        [Space]
        public Buttons buttons;
        public Texts texts;
        public Node scoreContainer;
        public Node timeOutContainer;
        public Node timerBarContainer;
        public Node addScoreContainer;
        public Node goodContainer;
        public Node pauseUi;

        [Header("new ball notify")]
        public Node newBallNotice;
        public Image imgNewBall;
        public Text txtNewBall;

        [Header("challenge end")]
        public Button nodeChallengeEnd;

        [Header("MeteorJarGameHelp")]
        public GameObject meteorJarGameHelp;

        private List<Transform> perfectStrings = new List<Transform>();
        /// <summary>
        /// The looping scale pulse on the timer bar while less than half the time remains; it is
        /// null when no pulse runs, which is how SetTimer avoids starting a second one.
        /// </summary>
        private Tween bumpTween;
        /// <summary>
        /// The challenge outcome: cleared on every show, set inside ChallengeEnd's delayed callback
        /// and read by OnClickChallengeEnd.
        /// </summary>
        private bool isChallengeSuc;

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
            isChallengeSuc = false;

            // A round starts with only the score visible; the floating labels, time-out text and
            // challenge banner appear on demand.
            timeOutContainer.gameObject.SetActive(false);
            addScoreContainer.gameObject.SetActive(false);
            goodContainer.gameObject.SetActive(false);
            scoreContainer.gameObject.SetActive(true);
            nodeChallengeEnd.gameObject.SetActive(false);
            HideMeteorJarHelp();
            AdsManager.Instance.ShowBanner();
            return false;
        }

        public override bool CustomHide()
        {
            return false;
        }

        /// <summary>
        /// Restores normal time first because PauseGame leaves timeScale at 0. The state change
        /// waits in the hide callback until the screen has finished hiding.
        /// </summary>
        public virtual void OnMenu()
        {
            Time.timeScale = 1.0f;
            GameManager.instance.GameExit();
			GameManager.instance.OnExitGameMode();
            pauseUi.Destroy();
            Hide(delegate
            {
                UIManager.instance.ChangeState(UIManager.State.MENU);
            });
        }

        public virtual void OnGame()
        {

        }

        /// <summary>
        /// A chain of 0 hides both labels; any other value shows on the label and its shade twin,
        /// e.g. 4 gives PERFECT x4.
        /// </summary>
        public void SetChainPerfect(int chain)
        {
            if(chain == 0)
            {
                texts.chainPerfectText.gameObject.SetActive(false);
                texts.chainPerfectTextShade.gameObject.SetActive(false);
            }
            else
            {
                texts.chainPerfectText.gameObject.SetActive(true);
                texts.chainPerfectTextShade.gameObject.SetActive(true);

                texts.chainPerfectText.text = "PERFECT x" + chain;
                texts.chainPerfectTextShade.text = "PERFECT x" + chain;
            }
        }

        /// <summary>
        /// The label always starts at (19, 560), rises to y 700 over 0.5 seconds, then deactivates
        /// itself in the finish callback.
        /// </summary>
        public void ShowScorePlus(Vector3 position, int value)
        {
            addScoreContainer.SetPosition(new Vector2(19,560));
            addScoreContainer.gameObject.SetActive(true);

            texts.txtAddScore.text = String.Format("+{0}",value.ToString());
            texts.txtAddScoreShade.text = String.Format("+{0}",value.ToString());

            addScoreContainer.Sequence(
                addScoreContainer.Move(0.5f,19,700),
                addScoreContainer.Finish(delegate
                {
                    addScoreContainer.gameObject.SetActive(false);
                })
            );
        }

        /// <summary>
        /// Places the label on the side the shot came from, at x 333 or -333, and at y = position.y
        /// * 25 + 200. For example, a shot at y 4 shows at 300 and then rises 200 units with an
        /// overshoot ease.
        /// </summary>
        public void ShowPerfect(Vector3 position, int multiplier, bool burning)
        {
            if(position.x > 0)
            {
                goodContainer.SetPositionX(333);
            }
            else
            {
                goodContainer.SetPositionX(-333);
            }
            goodContainer.SetPositionY(position.y * 25.0f + 200.0f);

            goodContainer.gameObject.SetActive(true);

            string[] strings = InventoryManager.instance.CurrentBallParameters().PerfectStrings;

            string goodStr = string.Empty;
            // A multiplier of 1 or 2 picks entry 0 or 1. From 3 up, a burning shot picks entry 2,
            // and any other shot picks a random entry from index 3 to the last, since integer
            // Random.Range excludes its upper bound. The random branch therefore needs at least
            // four entries.
            if (multiplier < 3)
            {
                goodStr = strings[multiplier - 1];
            }
            else if (burning)
            {
                goodStr = strings[2];
            }
            else
            {
                int idx = UnityEngine.Random.Range(3, strings.Length);
                goodStr = strings[idx];
            }

            texts.good.text = goodStr;
            texts.goodShade.text = goodStr;

            // In infinite-swish mode the shown bonus is the multiplier itself; otherwise it is 2
            // to that power, e.g. 3 shows +8.
            if(GameManager.instance.infiniteSwish)
            {
                texts.goodScore.text = String.Format("+{0}",multiplier);
                texts.goodScoreShade.text = String.Format("+{0}",multiplier);
            }
            else
            {
                int v = (int) Mathf.Pow(2,multiplier);
                texts.goodScore.text = String.Format("+{0}",v);
                texts.goodScoreShade.text = String.Format("+{0}",v);
            }

            goodContainer.Sequence(
                goodContainer.Move(0.5f,goodContainer.GetPositionX(),goodContainer.GetPositionY() + 200.0f).SetEase(Ease.OutBack),
                goodContainer.Finish(delegate
                {
                    goodContainer.gameObject.SetActive(false);
                })
            );
        }

        /// <summary>
        /// Drops the notice from y 100 to -98 while fading in, holds it for 3 seconds, then
        /// reverses both. Spawn runs its two tweens together, while Sequence runs its steps in
        /// turn. The finish callback destroys the node and resets UIManager's notify state.
        /// </summary>
        public void ShowNewBallNotice(string ballId)
        {
            newBallNotice.Create();
            newBallNotice.SetPositionY(100);
            Sprite sprite = InventoryManager.instance.GetSpriteFromSkinId(ballId);
            imgNewBall.sprite = sprite;
            newBallNotice.SetFade(0);
            newBallNotice.Sequence(
                newBallNotice.Spawn(
                    newBallNotice.Move(0.5f,0,-98),
                    newBallNotice.Fade(0.5f,1)
                ),
                newBallNotice.Delay(3.0f),
                newBallNotice.Spawn(
                    newBallNotice.Move(0.5f,0,100),
                    newBallNotice.Fade(0.5f,0)
                ),
                newBallNotice.Finish(delegate
                {
                    newBallNotice.Destroy();
                    UIManager.instance.ResetNotifyState();
                })
            );
        }

        public void SetScore(int s)
        {
            texts.txtScore.text = s.ToString();
            texts.txtScoreShade.text = s.ToString();

            // Pops the score to 1.3 times its size and eases it back to 1 over 0.2 seconds on
            // every update.
            scoreContainer.transform.localScale = new Vector3(1.3f,1.3f,1.0f);
            scoreContainer.Scale(0.2f, 1.0f).SetEase(Ease.InBack);
        }

        public void ShowTimeOut(bool state)
        {
            timeOutContainer.gameObject.SetActive(state);
        }

        /// <summary>
        /// Both bars get the same fill fraction; only which one is visible changes. Example:
        /// maxTime 10 and currentTime 4 give 0.4, which is below half, so the second bar shows and
        /// the pulse starts once. At 6, the first bar returns, the pulse is killed and the scale is
        /// reset.
        /// </summary>
        public void SetTimer(float currentTime, float maxTime)
        {
            float pct = currentTime/maxTime;

            imgBar1.fillAmount = (pct);
            imgBar2.fillAmount = (pct);

            if (currentTime < maxTime * 0.5f)
            {
                imgBar1.gameObject.SetActive(false);
                imgBar2.gameObject.SetActive(true);
                if (bumpTween == null)
                {
                    timerBarContainer.SetScale(Vector3.one * 1.3f);
                    // SetLoops(-1) repeats forever, so the tween has to be killed explicitly, as
                    // SetTimer's other branch, StopBumpTween and ChallengeEnd do.
                    bumpTween = timerBarContainer.transform.DOScale(Vector3.one, 0.5f).SetLoops(-1);
                }
            }
            else
            {
                imgBar1.gameObject.SetActive(true);
                imgBar2.gameObject.SetActive(false);

                if (bumpTween != null)
                {
                    bumpTween.Kill();
                    bumpTween = null;
                    timerBarContainer.SetScale(Vector3.one);
                }
            }
        }
        /// <summary>
        /// The same teardown as SetTimer's second branch, for callers that end the timer outside
        /// SetTimer.
        /// </summary>
        public void StopBumpTween()
        {
            if (bumpTween != null)
            {
                bumpTween.Kill();
                bumpTween = null;
                timerBarContainer.SetScale(Vector3.one);
            }
        }

        /// <summary>
        /// A timeScale of 0 freezes scaled time until ResumeGame, OnMenu or RestartGame sets it
        /// back to 1.
        /// </summary>
        public void PauseGame()
        {
            pauseUi.Create();
            Time.timeScale = 0;
        }

        public void ResumeGame()
        {
            Time.timeScale = 1.0f;
            pauseUi.Destroy();
        }

        public void RestartGame()
        {
            Time.timeScale = 1.0f;
            GameManager.instance.ResumeAllElements();
            GameManager.instance.GameExit();
			GameManager.instance.OnExitGameMode();
            pauseUi.Destroy();
            // After a continue the state is still REVIVE: switch to GAME first, as Finish.OnRestart does.
            UIManager.instance.ChangeState(UIManager.State.GAME);
            GameManager.instance.StartDefaultGame();
        }

        public void SetTimerBarShow(bool show)
        {
            timerBarContainer.gameObject.SetActive(show);
        }

        /// <summary>
        /// Waits one second, then tears down the round, records the result, stops the timer pulse,
        /// hides the HUD labels and shows the banner. Five seconds later it calls
        /// OnClickChallengeEnd itself, so the banner also closes without a click.
        /// </summary>
        public void ChallengeEnd(bool succ)
        {
            this.Sequence(
                this.Delay(1.0f),
                this.Finish(delegate
                {
                    GameManager.instance.GameExit();
					GameManager.instance.OnExitGameMode();
                    isChallengeSuc = succ;

                    if (bumpTween != null)
                    {
                        bumpTween.Kill();
                        bumpTween = null;
                        timerBarContainer.SetScale(Vector3.one);
                    }

                    scoreContainer.gameObject.SetActive(false);
                    addScoreContainer.gameObject.SetActive(false);
                    goodContainer.gameObject.SetActive(false);
                    nodeChallengeEnd.gameObject.SetActive(true);

                    if(succ)
                    {
                        texts.chellengeEnd.text = String.Format("CHALLENGE SUCCESS");
                    }
                    else
                    {
                        texts.chellengeEnd.text = String.Format("CHALLENGE FAIL");
                    }
                    this.Sequence(
                        this.Delay(5.0f),
                        this.Finish(delegate
                        {
                            OnClickChallengeEnd();
                        })
                    );
                })
            );
        }

        /// <summary>
        /// Stops this screen's tweens, hides the banner and the screen, then passes the result
        /// recorded by ChallengeEnd to UIManager.BackToChallenge.
        /// </summary>
        public void OnClickChallengeEnd()
        {
            StopTweens();
            nodeChallengeEnd.gameObject.SetActive(false);
            Hide();
            UIManager.instance.BackToChallenge(isChallengeSuc);
        }

        public void ShowMeteorJarHelp()
        {
            meteorJarGameHelp.SetActive(true);
        }

        public void HideMeteorJarHelp()
        {
            if (meteorJarGameHelp.activeSelf)
                meteorJarGameHelp.SetActive(false);
        }
    }
}
