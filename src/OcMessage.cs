/*
 * Relays four advertising outcomes, rewarded video and interstitial success or failure, to the
 * matching AdsManager singleton methods; the handlers are private, take no arguments and are not
 * called within this class.
 */
using UnityEngine;

public class OcMessage : MonoBehaviour {

/*********************OC广告回调***************/
    void videoCallBack(){
         AdsManager.Instance.RewardedVideoCallBackSucc();
    }
    void videoCallBackFail(){
         AdsManager.Instance.RewardedVideoCallBackFail();
    }
    void interstitialAdCallBack(){        
        AdsManager.Instance.InterstitialCallBackSucc();
    }
    void interstitialAdBackFail(){
        AdsManager.Instance.InterstitialCallBackFail();
    }
    /*********************OC广告回调***************/

}
