/*
 * Grants free gold through rewarded video ads. OnClick shows an ad, and if the ad reports a
 * reward, CallBack opens a popup showing coin. Get then adds coin to the "_gold" PlayerPrefs
 * value. From that popup, X3Video can show a second ad whose callback swaps in a popup offering
 * three times coin, which GetX3 pays out. The check and x3 flags block repeat requests until a
 * claim or an unrewarded ad resets them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class FreeGemControl : MonoBehaviour
{
    public GameObject PopUp;
    public GameObject PopUpX3;
    public Text textgold;
    public Text textgoldX3;
    AudioSource audio1;
    public GameObject effectStar;
    public static FreeGemControl Instance;
    /// <summary>
    /// Cleared while an ad is pending or its popup is open, so repeated taps cannot start another
    /// ad.
    /// </summary>
    bool check = true;
    bool x3 = true;
    public int coin = 50;
    private void Awake()
    {
        Instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        audio1 = GetComponent<AudioSource>();
    }

    public void OnClick()
    {
        if (!check)
            return;
        check = false;
        GoogleMobileAdsDemoScript.Instance.ShowRewardBasedVideo(new EventAds(CallBack));
    }
    private void CallBack()
    {
        if (GoogleMobileAdsDemoScript.Instance.reward)
        {
            GameData.Instance.backAndroid = GameData.BackAndroid.TitleGet;
            textgold.text = coin+ "";
            PopUp.SetActive(true);
            effectStar.SetActive(true);
            if (PlayerPrefs.GetInt(GameData.Instance.sound) == 1)
            {
                audio1.Play();
            }
        }
        else
        {
            // Without a reward, no popup appears and the flag is reset so the player can try
            // again.
            check = true;
        }
    }
    public void Get()
    {
        GameData.Instance.backAndroid = GameData.BackAndroid.Nothing;
        PopUp.SetActive(false);
        effectStar.SetActive(false);
        GoogleMobileAdsDemoScript.Instance.checkReward = false;
        // With coin at 50, stored gold rises by 50.
        PlayerPrefs.SetInt("_gold", PlayerPrefs.GetInt("_gold") + coin);
        check = true;
        x3 = true;
    }
    public void X3Video()
    {
        if (!x3)
            return;
        x3 = false;
        GoogleMobileAdsDemoScript.Instance.ShowRewardBasedVideo(new EventAds(CallBackX3));
    }
    private void CallBackX3()
    {
        if (GoogleMobileAdsDemoScript.Instance.reward)
        {
            GameData.Instance.backAndroid = GameData.BackAndroid.TitleGetx3;
            // With coin at 50, this popup shows 150.
            textgoldX3.text = coin*3 + "";
            PopUp.SetActive(false);
            PopUpX3.SetActive(true);
            effectStar.SetActive(true);
            if (PlayerPrefs.GetInt(GameData.Instance.sound) == 1)
            {
                audio1.Play();
            }
        }
        else
        {
            x3 = true;
        }
    }
    public void GetX3()
    {
        GameData.Instance.backAndroid = GameData.BackAndroid.Nothing;
        PopUpX3.SetActive(false);
        effectStar.SetActive(false);
        GoogleMobileAdsDemoScript.Instance.checkReward = false;
        PlayerPrefs.SetInt("_gold", PlayerPrefs.GetInt("_gold") + coin * 3);
        // Both flags are reset here so a later session can request either ad again.
        check = true;
        x3 = true;
    }
    public void AudioClick()
    {
        AudioControl.Instance.SetAudioClick(1f, false);
    }
}
