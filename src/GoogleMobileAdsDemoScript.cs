/*
 * Keeps one persistent ad manager across scene loads, wired to the Polymer ad SDK: Start registers
 * the SDK callbacks and shows a bottom banner. Callers pass an EventAds continuation, which is
 * stored in actionADS and run when the interstitial or rewarded video closes, or run at once when
 * no ad is ready. isADS stops the focus and pause handlers from starting another interstitial
 * until ADS clears it one second after an ad. countUpgrade counts interstitials to decide when the
 * remove-ads popup appears. Short DOTween moves on this transform act as timers before
 * continuations run.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
    /// <summary>
    /// A moving average of frame time with factor 0.1. Starting at 0 with 0.02-second frames, it
    /// goes 0.002, then 0.0038.
    /// </summary>
    private float deltaTime = 0.0f;
    public GameObject ovelayADS;
    private EventAds onInterstitialClose;
    private EventAds onVideoRewarded;
    private EventAds onVideoRewardClose;
    /// <summary>
    /// Stored by the three-argument ShowRewardBasedVideo for its wait callbacks.
    /// </summary>
    private EventAds onWaitRewardVideoOn;
    private EventAds onWaitRewardVideoOff;
    public static GoogleMobileAdsDemoScript Instance;

    public string idBanner;
    public string idInter;
    public string idReward;

    /// <summary>
    /// Only one continuation is held. Each new request overwrites it, so only the most recent
    /// caller is resumed.
    /// </summary>
    public EventAds actionADS;

    /// <summary>
    /// Set by ShowInterSplashScene and read once by Xads.
    /// </summary>
    bool isSplash = false;

    /// <summary>
    /// Reset to false at each video request and set true by the reward-given callback. Close
    /// continuations read it to decide whether to pay out.
    /// </summary>
    public bool reward;
    public bool isADS;
    /// <summary>
    /// Starts at -1 and is raised per interstitial shown. -2 marks the splash path in
    /// CallBackInter, and PopUpRemoveAds resets it to 0.
    /// </summary>
    public int countUpgrade = -1;
    bool isFocus;
    bool isInterShow;
    /// <summary>
    /// While true, the three-argument video request keeps retrying until an ad is ready.
    /// </summary>
    public bool checkReward = true;
    int i;

    public GameObject upgradePopUp;
    public GameObject upgradeTrans;
    bool isPause = true;

    public void Awake()
    {
        if (Instance != null)
        {
            // A later duplicate destroys itself, so Instance keeps pointing at the first manager.
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    public static string OutputMessage
    {
        set { outputMessage = value; }
    }
    static string outputMessage = string.Empty;

    public void Start()
    {
        LoadADS();
    }

    public void LoadADS()
    {
        Polymer.PolyBaseApi.initPolyAdSDK(Polymer.UPConstant.SDKZONE_FOREIGN);

        //UPSDK
        Polymer.UPSDK.UPSDKInitFinishedCallback = actionForSdkInitFinish;

        Polymer.UPSDK.UPInterstitialDidClickCallback = actionForInterstitialDidClick;
        Polymer.UPSDK.UPInterstitialDidCloseCallback = actionForInterstitialDidClose;
        Polymer.UPSDK.UPInterstitialDidShowCallback = actionForInterstitialDidShow;

        Polymer.UPSDK.UPBannerDidShowCallback = actionForSdkBannerDidShow;
        Polymer.UPSDK.UPBannerDidClickCallback = actionForSdkBannerDidClick;
        Polymer.UPSDK.UPBannerDidRemoveCallback = actionForSdkBannerRemove;


        //rewarded video to get more coin
        Polymer.UPSDK.UPRewardDidOpenCallback = actionForSdkRewardDidOpen;
        Polymer.UPSDK.UPRewardDidClickCallback = actionForSdkRewardDidClick;
        Polymer.UPSDK.UPRewardDidCloseCallback = actionForSdkRewardDidClose;
        Polymer.UPSDK.UPRewardDidGivenCallback = actionForSdkRewardDidGiven;
        Polymer.UPSDK.UPRewardDidAbandonCallback = actionForSdkRewardDidAbandon;


        //For Exit
        Polymer.UPSDK.UPExitAdDidShowCallback = actionForSdkExitAdDidShow;
        Polymer.UPSDK.UPExitAdDidClickCallback = actionForSdkExitAdDidClick;
        Polymer.UPSDK.UPExitAdDidClickMoreCallback = actionForSdkExitAdDidClickMore;
        Polymer.UPSDK.UPExitAdOnExitCallback = actionForSdkExitAdOnExit;
        // Cancel is routed to the same logging handler as exit.
        Polymer.UPSDK.UPExitAdOnCancelCallback = actionForSdkExitAdOnExit;

        //Show banner
        Polymer.PolyBaseApi.showBannerAdAtBottom(idBanner);

    }
    public void Update()
    {
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }
    /// <summary>
    /// Finds the overlay by name on first use and toggles only its Image. The GameObject stays
    /// active.
    /// </summary>
    public void ShowOverlay(bool b)
    {
        if (ovelayADS == null)
        {
            ovelayADS = GameObject.Find("overlayADS");
        }
        ovelayADS.GetComponent<Image>().enabled = b;
    }

    public void ShowInterstitial(EventAds todo)
    {
        // isInterShow is shared between the one-second timer below and CallBackInter. Whichever
        // runs first resumes the caller, and the other skips.
        isInterShow = false;
        actionADS = todo;
        if (Polymer.PolyBaseApi.isInterstitialReady(idInter))
        {
            ShowOverlay( true);
            isADS = true;
            // From -1, the first show makes this 0 and the sixth makes it 5, which brings up the
            // popup. PopUpRemoveAds then resets it to 0, so later popups come every fifth show.
            countUpgrade++;
            transform.DOLocalMoveX(0, 1f).
                OnComplete(() =>
                {
                    if (!isInterShow)
                    {
                        isADS = true;
                        Invoke("ADS", 1f);
                        isInterShow = true;
                        ShowOverlay( false);
                        // At 5 the popup is shown instead of running actionADS, which stays stored
                        // for Xads.
                        if (countUpgrade == 5)
                            PopUpRemoveAds();
                        else
                            actionADS.Invoke();
                    }
                });

            Polymer.PolyBaseApi.showIntersitialAd(idInter);

        }
        else
        {
            // With no interstitial ready, the caller continues immediately.
            actionADS.Invoke();
        }
    }
    /// <summary>
    /// Runs the continuation only if neither the timer nor the close callback has done so already.
    /// </summary>
    void DelayInter()
    {
        if (!isInterShow)
        {
            isInterShow = true;
            actionADS.Invoke();
        }
    }

    public void ShowInterSplashScene(EventAds todo)
    {
        isSplash = true;
        isInterShow = false;
        // -2 tells CallBackInter this is the splash show. PopUpRemoveAds then sets it to 0, which
        // Xads checks together with isSplash.
        countUpgrade = -2;
        actionADS = todo;
        if (Polymer.PolyBaseApi.isInterstitialReady(idInter))
        {
            ShowOverlay( true);
            isADS = true;
            transform.DOLocalMoveX(0, 1f).
                OnComplete(() =>
                {
                    if (!isInterShow)
                    {
                        isADS = true;
                        Invoke("ADS", 1f);
                        isInterShow = true;
                        ShowOverlay(false);
                   
                        // On the splash path the popup is shown every time, before the
                        // continuation runs.
                        PopUpRemoveAds();
                        actionADS.Invoke();
                        // Cleared after use so a later Xads call does not run the splash action again.
                        actionADS = null;
                    }
                });

            Polymer.PolyBaseApi.showIntersitialAd(idInter);
        }
        else
        {
      
            PopUpRemoveAds();
            actionADS.Invoke();
        }
    }
    public void ShowInterAds(EventAds a)
    {
        // In test mode or after the ad-removal purchase, no ad is shown but the continuation still
        // runs.
        if (GameData.Instance.test || IAPmanager.Instance.removesADS )
        {
            a.Invoke();
            return;
        }
        ShowInterstitial(a);
    }
    public void ShowInter()
    {
        print(1112);
        if (GameData.Instance == null)
        {
            return;
        }
        if (GameData.Instance.test || IAPmanager.Instance.removesADS)
        {
            return;
        }
        if (Polymer.PolyBaseApi.isInterstitialReady(idInter))
        {
            isInterShow = false;
            // This path has no continuation. Clearing actionADS makes CallBackInter's null check
            // skip invoking an old one.
            actionADS = null;
            ShowOverlay( true);
            isADS = true;
            countUpgrade++;
            transform.DOLocalMoveX(0, 1f).
                OnComplete(() =>
                {
                    if (!isInterShow)
                    {
                        isADS = true;
                        Invoke("ADS", 1f);
                        isInterShow = true;
                        ShowOverlay(false);
                        if (countUpgrade == 5)
                            PopUpRemoveAds();
                    }
                });

            Polymer.PolyBaseApi.showIntersitialAd(idInter);
        }
    }

    /// <summary>
    /// If a video is ready, the wait-off callback runs, the ad is shown, and its close callback
    /// later runs onClose. If not, wait-on runs and after a one-second tween the request retries
    /// with the same arguments for as long as checkReward stays true.
    /// </summary>
    public void ShowRewardBasedVideo(EventAds onClose, EventAds onWaitON, EventAds onWaitOFF)
    {
        reward = false;
        onVideoRewardClose = null;
        onWaitRewardVideoOff = null;
        onWaitRewardVideoOn = null;
        if (onWaitON != null)
        {
            onWaitRewardVideoOn = onWaitON;
        }
        if (onWaitOFF != null)
        {
            onWaitRewardVideoOff = onWaitOFF;
        }
        if (Polymer.PolyBaseApi.isRewardReady())
        {
            ShowOverlay( true);
            actionADS = onClose;
            if (onWaitOFF != null)
            {
                onWaitRewardVideoOff();
            }
            Polymer.PolyBaseApi.showRewardAd(idReward);
            isADS = true;
        }
        else
        {
            if (onWaitON != null)
                onWaitRewardVideoOn();
            // A one-second tween used as the retry timer. Clearing checkReward before it completes
            // ends the polling.
            transform.DOMoveX(0, 1f).
                OnComplete(() =>
                    {
                        if (checkReward)
                        {
                            ShowRewardBasedVideo(onClose, onWaitON, onWaitOFF);
                        }
                    });
        }
    }
    /// <summary>
    /// Does not retry: with no video ready it calls onClose at once, with reward still false.
    /// </summary>
    public void ShowRewardBasedVideo(EventAds onClose)
    {
        reward = false;
     
        if (Polymer.PolyBaseApi.isRewardReady())
        {
            ShowOverlay( true);
            actionADS = onClose;
      
            Polymer.PolyBaseApi.showRewardAd(idReward);
            isADS = true;
        }
        else
          {
            onClose();
         }
    }

    void OnApplicationFocus(bool focus)
    {
        isFocus = focus;
        SetOnResume();
    }
    void OnApplicationPause(bool pause)
    {
        // isPause starts true, so until a pause event arrives only focus can allow the resume
        // interstitial.
        isPause = pause;
        SetOnResume();
    }
    /// <summary>
    /// Shows an interstitial when one is ready, the app is focused or not paused, and no ad is
    /// active. isADS is set at once, so focus and pause events arriving together schedule only one
    /// ShowInter.
    /// </summary>
    void SetOnResume()
    {

        if (Polymer.PolyBaseApi.isInterstitialReady(idInter))
        {
            if (isFocus || !isPause)
            {
                if (!isADS)
                {
                    isADS = true;
                    Invoke("ShowInter", 0.2f);
                }
            }
        }
    }
    //=============================================================================
    //UPSDK
    //=============================================================================
    void actionForSdkExitAdDidShow(string msg)
    {
        Debug.Log(("===> actionForSdkExitAdDidShow Callback"));
    }
    void actionForSdkExitAdDidClick(string msg)
    {
        Debug.Log(("===> actionForSdkExitAdDidClick Callback"));
    }
    void actionForSdkExitAdDidClickMore(string msg)
    {
        Debug.Log(("===> actionForSdkExitAdDidClickMore Callback"));
    }
    void actionForSdkExitAdOnExit(string msg)
    {
        Debug.Log(("===> actionForSdkExitAdOnExit Callback"));
    }
    void actionForSdkExitAdDidOnCancel(string msg)
    {
        Debug.Log(("===> actionForSdkExitAdDidOnCancel Callback"));
    }

    void actionForIntsLoadFail(string placeId, string msg)
    {
        Debug.Log(("===> actionForIntsLoadFail Callback at: " + placeId));
    }

    void actionForIntsLoadSuccess(string placeId, string msg)
    {
        Debug.Log(("===> actionForIntsLoadSuccess Callback at: " + placeId));
    }

    void actionForRewardLoadFail(string placeId, string msg)
    {
        Debug.Log(("===> actionForRewardLoadFail Callback at: " + placeId));

    }

    void actionForRewardLoadSuccess(string placeId, string msg)
    {
        Debug.Log(("===> actionForRewardLoadSuccess Callback at: " + placeId));
    }

    void actionForSdkRewardDidOpen(string placeId, string msg)
    {
        Debug.Log(("===> actionForSdkRewardDidOpen Callback at: " + placeId));
       
    }

    void actionForSdkRewardDidClick(string placeId, string msg)
    {
        Debug.Log(("===> actionForSdkRewardDidClick Callback at: " + placeId));
    }

    void actionForSdkRewardDidClose(string placeId, string msg)
    {
        Debug.Log(("===> actionForSdkRewardDidClose Callback at: " + placeId));
        print("HandleRewardBasedVideoClosed event received");
        // A 0.02-second tween timer before the continuation runs. If the given callback has fired
        // first, reward is already true when actionADS reads it.
        transform.DOLocalMoveX(0, 0.02f).
            OnComplete(() =>
            {
                isADS = true;
                
                Invoke("ADS", 1f);
                ShowOverlay( false);
                actionADS.Invoke();
            });
    }

    void actionForSdkRewardDidGiven(string placeId, string msg)
    {
        Debug.Log(("===> actionForSdkRewardDidGiven Callback at: " + placeId));
        // The only place reward becomes true. Close continuations treat its absence as a skipped
        // video.
        reward = true;
    }

    void actionForSdkRewardDidAbandon(string placeId, string msg)
    {
        Debug.Log(("===> actionForSdkRewardDidAbandon Callback at: " + placeId));
    }

    void actionForSdkBannerRemove(string placeId, string msg)
    {
        Debug.Log(("===> actionForSdkBannerRemove Callback at: " + placeId));
    }

    void actionForSdkBannerDidClick(string placeId, string msg)
    {
        Debug.Log(("===> actionForSdkBannerDidClick Callback at: " + placeId));
    }

    void actionForSdkBannerDidShow(string placeId, string msg)
    {
        Debug.Log(("===> actionForSdkBannerDidShow Callback at: " + placeId));
    }

    void actionForSdkInitFinish(bool result, string msg)
    {
        UnityEngine.Debug.Log(("===> actionForSdkInitFinish Callback r: " + result + ", msg: " + msg));
    }

    void actionForInterstitialDidShow(string placeId, string msg)
    {
        Debug.Log(("===> actionForInterstitialDidShow Callback at: " + placeId));
    }

    void actionForInterstitialDidClick(string placeId, string msg)
    {
        Debug.Log(("===> actionForInterstitialDidClick Callback at: " + placeId));
    }

    void actionForInterstitialDidClose(string placeId, string msg)
    {
        Debug.Log(("===> actionForInterstitialDidClose Callback at: " + placeId));

        // Hands off to the shared close logic, which other code can also call directly.
        CallBackInter();
    }
    public void CallBackInter()
    {
        transform.DOLocalMoveX(0, 0.02f).
            OnComplete(() =>
            {
                // isADS stays set until ADS clears it one second later, holding off the resume
                // interstitial just after an ad closes.
                isADS = true;
            
                Invoke("ADS", 1f);
                if (!isInterShow)
                {
                    ShowOverlay( false);
                    isInterShow = true;
                    // Branch order matters: the splash marker is checked first, then the popup
                    // count, and any other show just resumes a stored continuation if one exists.
                    if (countUpgrade == -2)
                    {
                        PopUpRemoveAds();
                        actionADS.Invoke();
                    }
                    else if( countUpgrade == 5)
                    {
                        PopUpRemoveAds();
                    }
                    else if (actionADS != null)
                    {
                        actionADS.Invoke();
                    }
                }
            });

    }
    public void PopUpRemoveAds()
    {
        // Resetting to 0 starts the next five-show count. The parent is looked up by name on every
        // call.
        countUpgrade = 0;
        upgradeTrans = GameObject.Find("upgradeTrans");
        Instantiate(upgradePopUp, upgradeTrans.transform);
    }
    void ADS()
    {
        // Called by name through Invoke one second after each ad, so the resume check can fire
        // again.
        isADS = false;
    }
    //-------------------------------------------------------
    //------------------------------------AD END-------------------
    public void Xads()
    {
        // After a splash show the popup has reset countUpgrade to 0 and the continuation has
        // already run. The first Xads call then only clears isSplash; later calls resume any
        // stored continuation.
        if (countUpgrade == 0 && isSplash)
        {
            isSplash = false;
            return;
        }
        actionADS?.Invoke();
    }
    
}
