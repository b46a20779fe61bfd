/*
 * Shows a gift box at a random spot that bounces in a loop and removes itself after five seconds
 * unless it is tapped. A tap picks one of three outcomes at random: an immediate coin prize, a
 * rewarded video that pays the prize only if the ad reports a reward, or a spin panel that needs
 * its own rewarded video. Prize panels let the player collect the coins or watch another video to
 * triple them. Collecting adds to the "_gold" PlayerPrefs value, refreshes two coin labels found
 * by name, stamps GameData's gift time and destroys the object. The select field holds the chosen
 * outcome and indexes panelSelect and textCoin, so every later step depends on ClickGift having
 * set it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class GiftControl : MonoBehaviour
{
    public Transform[] panelSelect;
    public GameObject effectStar;
    /// <summary>
    /// Prize table. Select draws index 0..3 and SpinBox lands on 0..3, so it needs at least four
    /// entries, lined up with arrowPos and boxPanel2.
    /// </summary>
    public int[] coinNumber;
    /// <summary>
    /// Coins won by this gift. Get pays it once and X3 pays it three times.
    /// </summary>
    private int coin;
    private GameObject textCoint;
    private GameObject textCoint1;
    public Transform loadingGift;
    public Transform loadingX3;
    private AudioSource[] audioReward;
    public Text[] textCoin;
    public GameObject overlay;
    public Transform arrow;
    public Transform[] arrowPos;
    /// <summary>
    /// Set on the first Spin press, so later presses do not request a second video.
    /// </summary>
    bool checkSpin;
    public GameObject btSpin;
    public GameObject btLater;
    public GameObject btX;
    public GameObject btX3;
    public GameObject PanelX3;
    public Text textX3;
    public Image[] boxPanel2;
    public Sprite BoxHalo;

    public Image giftBox;
    /// <summary>
    /// -1 means the box has not been tapped yet. DesTroyGift relies on this to remove only
    /// untouched gifts.
    /// </summary>
    int select = -1;
    public Transform giftBoxtrans;
    /// <summary>
    /// ClickGift runs only while this is true. DragBox clears it and EndragBox restores it, so a
    /// drag is not counted as a tap.
    /// </summary>
    bool click = true;
    /// <summary>
    /// Guards GetX3 against a second video request. CloseX3 sets it back when no reward was given.
    /// </summary>
    bool x3 = true;
    private void Start()
    {
        RandomBoxGift();
        audioReward = GetComponents<AudioSource>();
        // Invoke is by name, so the string must match the DesTroyGift method exactly.
        Invoke("DesTroyGift", 5f);
        textCoint = GameObject.Find("CoinOutShop");
        textCoint1 = GameObject.Find("CoinInShop");
        AnimatonBoxFirt(giftBox.transform);
    }
    void RandomBoxGift()
    {
        // The int overload of Random.Range excludes its maximum, so x is a whole number in [-260,
        // 259] before it becomes a float.
        float x = UnityEngine.Random.Range(-260, 260);
        float y = UnityEngine.Random.Range(-500, 500);
        giftBoxtrans.localPosition = new Vector3(x, y, 0);
    }
    void AnimatonBoxFirt(Transform t)
    {
        // A one-second intro shake. Rotation is reset to identity before the bounce loop starts,
        // so the loop begins level.
        t.transform.DOShakeRotation(1f, 20, 50, 90).OnComplete(() =>
        {
            t.transform.localRotation = new Quaternion(0, 0, 0, 1);
            AimationGift(t);
        });
    }
    void AnimatonBoxHalo(Transform t)
    {
        // Re-schedules itself on every completion, so the halo shake keeps repeating for the
        // spin's winning box.
        t.transform.DOShakeRotation(1f, 10, 20, 180).OnComplete(() =>
        {
            t.transform.localRotation = new Quaternion(0, 0, 0, 1);
            AnimatonBoxHalo(t);
        });
    }
    void AimationGift(Transform t)
    {
        // One bounce cycle: squash, stretch while rising 30 units, settle to scale 1 while
        // dropping 30 units, a small wobble, then recurse. Both moves are relative to the current
        // position, so the box ends each cycle where it started. ClickGift ends the loop with
        // DOKill.
        t.transform.DOScale(new Vector3(1.1f, 0.8f, 1), 0.25f).OnComplete(() =>
        {
            t.transform.DOScale(new Vector3(0.8f, 1.1f, 1), 0.2f).SetEase(Ease.OutCubic).OnComplete(() =>
            {
            });
            Vector3 vt = new Vector3(t.transform.localPosition.x, t.transform.localPosition.y + 30f, 0);
            t.transform.DOLocalMove(vt, 0.2f).OnComplete(() =>
            {
                t.transform.DOScale(new Vector3(1, 1, 1), 0.1f).OnComplete(() =>
                {
                      });
                Vector3 vt1 = new Vector3(t.transform.localPosition.x, t.transform.localPosition.y - 30f, 0);
                t.transform.DOLocalMove(vt1, 0.1f).OnComplete(() =>
                {
                    t.transform.DOShakeRotation(0.2f, 3, 10, 90).OnComplete(() =>
                    {
                        t.transform.localRotation = new Quaternion(0, 0, 0, 1);
                        AimationGift(t);
                    });
                });
            });
        });
    }
    /// <summary>
    /// Passed as the wait-on callback, so it shows while no video is ready yet.
    /// </summary>
    void LOadingGift()
    {
        loadingGift.gameObject.SetActive(true);
        overlay.SetActive(true);
    }
    void LoadingX3()
    {
        loadingX3.gameObject.SetActive(true);
    }
    /// <summary>
    /// Passed as the wait-off callback. It hides both loading indicators and the overlay once a
    /// video is about to play.
    /// </summary>
    void LoadingOFF()
    {
        loadingGift.gameObject.SetActive(false);
        loadingX3.gameObject.SetActive(false);
        overlay.SetActive(false);
    }
    public void NoWait()
    {
        // Clearing checkReward stops the retry polling in ShowRewardBasedVideo, so declining also
        // ends any pending video request.
        GoogleMobileAdsDemoScript.Instance.checkReward = false;
        GameData.Instance.checkGift = false;
        GameData.Instance.timeGift = Time.time;
        Destroy(gameObject);
    }
    void Hide()
    {
        gameObject.SetActive(false);
    }
    void Show()
    {
        gameObject.SetActive(true);
        Invoke("Hide", 5f);
    }
    /// <summary>
    /// Runs five seconds after Start. A tapped gift has select set to 0..2 and is not removed here.
    /// </summary>
    void DesTroyGift()
    {
        if (select == -1)
        {
            Destroy(gameObject);
        }
    }
    public void ClickGift()
    {
        if (!click)
        {
            return;
        }
        click = false;
        // Stops the looping bounce tweens on the box before it is hidden.
        giftBox.transform.DOKill();
        giftBox.gameObject.SetActive(false);
        // The int range gives 0, 1 or 2, each equally likely.
        select = UnityEngine.Random.Range(0, 3);
        // Marks a gift in progress. Every path that ends the gift sets it back to false and
        // records timeGift.
        GameData.Instance.checkGift = true;
        if (select == 0)
        {
            Select();
        }
        else if (select == 1)
        {
            GoogleMobileAdsDemoScript.Instance.checkReward = true;
            // CloseVideo checks the reward flag after the ad closes and either pays through Select
            // or drops the gift.
            GoogleMobileAdsDemoScript.Instance.ShowRewardBasedVideo(CloseVideo, LOadingGift, LoadingOFF);
        }
        else if (select == 2)
        {
            // Only opens the spin panel. The spin itself waits for Spin and a rewarded video.
            panelSelect[select].gameObject.SetActive(true);
        }
    }
    public void GetX3()
    {
        // The panel is hidden before the guard, so a repeated press still hides it. CloseX3
        // reopens it if the video gives no reward.
        panelSelect[select].gameObject.SetActive(false);
        if (!x3)
        {
            return;
        }
        x3 = false;
        GoogleMobileAdsDemoScript.Instance.checkReward = true;
        GoogleMobileAdsDemoScript.Instance.ShowRewardBasedVideo(CloseX3, LoadingX3, LoadingOFF);
    }
    public void Get()
    {
        GoogleMobileAdsDemoScript.Instance.checkReward = false;
        GameData.Instance.backAndroid = GameData.BackAndroid.Nothing;
        // Adds to the stored gold, then reads it back for both labels, which may be absent in the
        // current scene.
        PlayerPrefs.SetInt("_gold", PlayerPrefs.GetInt("_gold") + coin);
        if (textCoint != null)
        {
            textCoint.GetComponent<Text>().text = PlayerPrefs.GetInt("_gold") + "";
        }
        if (textCoint1 != null)
        {
            textCoint1.GetComponent<Text>().text = PlayerPrefs.GetInt("_gold") + "";
        }
        GameData.Instance.checkGift = false;
        GameData.Instance.timeGift = Time.time;
        Destroy(gameObject);
    }
    public void X3()
    {
        GameData.Instance.backAndroid = GameData.BackAndroid.Nothing;
        GoogleMobileAdsDemoScript.Instance.checkReward = false;
        // For example, coin 50 adds 150 gold.
        PlayerPrefs.SetInt("_gold", PlayerPrefs.GetInt("_gold") + coin * 3);
        if (textCoint != null)
        {
            textCoint.GetComponent<Text>().text = PlayerPrefs.GetInt("_gold") + "";
        }
        if (textCoint1 != null)
        {
            textCoint1.GetComponent<Text>().text = PlayerPrefs.GetInt("_gold") + "";
        }
        GameData.Instance.checkGift = false;
        GameData.Instance.timeGift = Time.time;
        Destroy(gameObject, 0f);
    }
    void Select()
    {
        // Sets the back-button state so the back button maps to collecting the gift.
        GameData.Instance.backAndroid = GameData.BackAndroid.GiftGet;
        panelSelect[select].gameObject.SetActive(true);
        if (select != 2)
        {
            effectStar.SetActive(true);
        }
        // coin starts at 0, so this is just the drawn table entry. Range(0, 4) gives indices 0..3.
        coin += coinNumber[UnityEngine.Random.Range(0, 4)];
        textCoin[select].text = coin + "";
        audioReward[0].Play();
    }
    /// <summary>
    /// Close callback for the triple video. With a reward it shows the tripled panel; without one
    /// it reopens the prize panel and re-arms x3.
    /// </summary>
    void CloseX3()
    {
        if (GoogleMobileAdsDemoScript.Instance.reward)
        {
            X3panel();
        }
        else
        {
            panelSelect[select].gameObject.SetActive(true);
            x3 = true;
        }
    }
    void X3panel()
    {
        GameData.Instance.backAndroid = GameData.BackAndroid.GiftGetx3;
        textX3.text = string.Empty + coin * 3;
        PanelX3.SetActive(true);
        // The spin panel (select 2) never turned the star effect on in Select, so it is turned on
        // here.
        if (select == 2)
        {
            effectStar.SetActive(true);
        }
        audioReward[0].Play();
    }
    void CloseVideo()
    {
        if (GoogleMobileAdsDemoScript.Instance.reward)
        {
            Select();
        }
        else
        {
            GameData.Instance.checkGift = false;
            GameData.Instance.timeGift = Time.time;
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// Close callback for the spin video. With no reward the gift is dropped, as in CloseVideo.
    /// </summary>
    void CloseSpin()
    {
        if (GoogleMobileAdsDemoScript.Instance.reward)
        {
            SpinLogic();
        }
        else
        {
            GameData.Instance.checkGift = false;
            GameData.Instance.timeGift = Time.time;
            Destroy(gameObject);
        }
    }
    public void Spin()
    {
        if (checkSpin)
        {
            return;
        }
        checkSpin = true;
        GoogleMobileAdsDemoScript.Instance.checkReward = true;
        GoogleMobileAdsDemoScript.Instance.ShowRewardBasedVideo(CloseSpin, LoadingX3, LoadingOFF);
    }
    void SpinLogic()
    {
        // Each step lasts longer than the one before by timeDelay, until the step time passes 0.4
        // seconds.
        float timeNext = UnityEngine.Random.Range(0.005f, 0.015f); //speed spin
        float timeDelay = UnityEngine.Random.Range(0.01f, 0.02f);
        SpinBox(0, timeNext, timeDelay, 0.4f);
        btSpin.SetActive(false);
        btLater.SetActive(false);
    }
    /// <summary>
    /// A DOLocalMoveX of timeNext seconds on this object serves as the step timer. For example,
    /// with a delay of 0.015 the steps last 0.01, 0.025, 0.04 seconds and so on. Each completion
    /// moves the arrow to slot i and either lands there or recurses with the next slot.
    /// </summary>
    void SpinBox(int i, float timeNext, float timeDelay, float timeEnd)
    {
        audioReward[1].Play();
        transform.DOLocalMoveX(0, timeNext).OnComplete(() =>
        {
            arrow.localPosition = arrowPos[i].localPosition;
            timeNext += timeDelay;
            if (timeNext > timeEnd)
            {
                // The landing slot sets the prize; coin is overwritten here, not added to.
                coin = coinNumber[i];
                boxPanel2[i].sprite = BoxHalo;
                boxPanel2[i].SetNativeSize();
                AnimatonBoxHalo(boxPanel2[i].transform);
                btX.SetActive(true);
                btX3.SetActive(true);
                audioReward[0].Play();
                // Enlarges the star effect, which X3panel turns on for the spin panel.
                effectStar.transform.localScale = new Vector3(5, 5, 5);
            }
            else
            {
                i++;
                // Wraps after slot 3 and draws a new delay, so the landing slot is not fixed when
                // the spin starts.
                if (i == 4)
                {
                    timeDelay = UnityEngine.Random.Range(0.01f, 0.02f);
                    i = 0;
                }
                SpinBox(i, timeNext, timeDelay, timeEnd);
            }
        });
    }
    public void AudioClick()
    {
        AudioControl.Instance.SetAudioClick(1f, false);
    }
    public void DragBox()
    {
        click = false;
        Vector3 vt;
        // GameData.test uses the mouse; otherwise the first touch is read, and GetTouch(0) needs
        // an active touch.
        if (GameData.Instance.test)
        {
            vt = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
        }
        else
        {
            vt = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
        }


        // Keeps the box's own z, so only x and y follow the pointer.
        giftBoxtrans.position = new Vector3(vt.x, vt.y, giftBoxtrans.position.z);
    }
    public void EndragBox()
    {
        click = true;
    }
}
