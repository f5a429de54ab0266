/*
 * Runs the settings screen. On show it plays an entry animation for the background and its top and
 * bottom pieces, then syncs the On/Off labels with the current sound, music and vibration state.
 * Each toggle handler flips its setting and calls UpdateButtonsStates again so the labels follow.
 * The other buttons pass straight to AdsManager, PurchaseManager or UIManager, and Play and Home
 * hide this screen before switching the UIManager state.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

namespace Telretor.Application.Screens
{
  using Entities;

  public class SettingUI : Screen
  {
    [System.Serializable]
    public class EditorReferences
    {
        [Header("背景动画")]
        public Image imgBg;
        public Node imgBgTop;
        public Node imgBgButtom;

        [Header("开关")]
        public UnityEngine.UI.Text txtSoundOn;
        public UnityEngine.UI.Text txtSoundOff;
        public UnityEngine.UI.Text txtMusicOn;
        public UnityEngine.UI.Text txtMusicOff;
        public UnityEngine.UI.Text txtVibrationOn;
        public UnityEngine.UI.Text txtVibrationOff;
        public Color offColor;
        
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

        references.imgBg.fillAmount = 0;

            references.imgBg.DOFillAmount(100, 0.2f);


            // The bottom piece is created, made fully transparent and parked at Y -686; a sequence
            // then waits 0.1 seconds, fades it in and moves it.
            references.imgBgButtom.Create(true);
            Node_Color.SetFade(references.imgBgButtom, 0);
            Node_Position.SetPositionY(references.imgBgButtom, -686);
            references.imgBgButtom.Sequence(Tweener_Delay.Delay(references.imgBgButtom, 0.1f), Tweener_Color.Fade(references.imgBgButtom, 0.1, 1), Tweener_Move.Move(references.imgBgButtom, 0.1f, -242, -763, 0));

            // The top piece goes through the same steps, starting at Y 700.
            references.imgBgTop.Create(true);
            Node_Color.SetFade(references.imgBgTop, 0);
            Node_Position.SetPositionY(references.imgBgTop, 700);
            references.imgBgTop.Sequence(Tweener_Delay.Delay(references.imgBgTop, 0.1f), Tweener_Color.Fade(references.imgBgTop, 0.1, 1), Tweener_Move.Move(references.imgBgTop, 0.1f, 363, 777, 0));

            // Syncs the labels on every show, so they match the stored state before any toggle is
            // touched.
            UpdateButtonsStates();
        return false;
    }

    public override bool CustomHide()
    {
        // The pieces are destroyed on hide and recreated by CustomShow, so the entry animation
        // starts from scratch on each show.
        references.imgBgButtom.Destroy(true);
        references.imgBgTop.Destroy(true);
        return false;
    }

    /// <summary>
    /// 评分
    /// </summary>
    public virtual void OnRate()
    {
      AdsManager.Instance.Rate();
    }

    /// <summary>
    /// 排行榜
    /// </summary>
    public virtual void OnTop()
    {
      AdsManager.Instance.ShowLeaderboard();
    }

    /// <summary>
    /// 更多
    /// </summary>
    public virtual void OnMore()
    {
        AdsManager.Instance.ShowMoreGame();
    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    public virtual void OnPlay()
    {
      Hide(null);
      UIManager.instance.ChangeState(UIManager.State.GAME, 0);
      GameManager.instance.StartDefaultGame();
    }

    /// <summary>
    /// 开关音效
    /// </summary>
    public virtual void OnSound()
    {
      Sound.ChangeState();
      UpdateButtonsStates();
    }

    /// <summary>
    /// 开关音乐
    /// </summary>
    public virtual void OnMusic()
    {
      Music.ChangeState();
      UpdateButtonsStates();
    }

    public virtual void OnVibration()
    {
      // The flag is flipped on GameManager and written under the Vibrations key with PlayerPrefsX,
      // so the choice is kept between sessions.
      GameManager.instance.enableVibrations = !GameManager.instance.enableVibrations;
      PlayerPrefsX.SetBool("Vibrations", GameManager.instance.enableVibrations);
      UpdateButtonsStates();
    }

    /// <summary>
    /// 加群
    /// </summary>
    public virtual void OnFacebook()
    {
      AdsManager.Instance.OpenFacebook();
    }

    /// <summary>
    /// 移除广告
    /// </summary>
    public virtual void OnAd()
    {
      PurchaseManager.GetInstance().OnBuyCoins(0);

    }

    /// <summary>
    /// 返回首页
    /// </summary>
    public virtual void OnHome()
    {
      Hide(null);
      UIManager.instance.ChangeState(UIManager.State.MENU, 0);
    }

    /// <summary>
    /// For each setting, the label of the active choice turns white and the other takes offColor. A
    /// state that is neither On nor Off matches no case and leaves both labels as they were.
    /// </summary>
    public void UpdateButtonsStates()
    {
      switch (Sound.state) {
        case Sound.State.On :
         references.txtSoundOn.color = Color.white;
         references.txtSoundOff.color = references.offColor;
          break;
        case Sound.State.Off :
          references.txtSoundOff.color = Color.white;
          references.txtSoundOn.color = references.offColor;
          break;
      }
      
      switch (Music.state) {
        case Music.State.On :
          references.txtMusicOn.color = Color.white;
          references.txtMusicOff.color = references.offColor;
          break;
        case Music.State.Off :
          references.txtMusicOff.color = Color.white;
          references.txtMusicOn.color = references.offColor;
          break;
      }
      
      // Vibration is a plain bool on GameManager rather than a Sound or Music state, so it uses an
      // if instead of a switch.
      if (GameManager.instance.enableVibrations)
      {
        references.txtVibrationOn.color = Color.white;
        references.txtVibrationOff.color = references.offColor;
      }
      else
      {
        references.txtVibrationOff.color = Color.white;
        references.txtVibrationOn.color = references.offColor;
      }

    }
  }
}
