/*
 * Drives the title screen: Home and Play switch between the home panel and the stage list and
 * record which one shows in PlayerPrefs, OpenStage loads the stage scene for an unlocked stage,
 * and the shop and other pop-ups open and close through PopUpPanel and ClosePopUP.
 */
using UnityEngine;
using DG.Tweening;

public class PlayGame : MonoBehaviour
{
    public static PlayGame Instance;

    public GameObject panelHome;
    public GameObject panelStage;
    public Transform panelRate;
    public Transform panelShop;
    public GameObject PanelQuit;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        Home();
    }

    public void Home()
    {
        // The title key holds 1 while the home panel shows and 0 on the stage list.
        PlayerPrefs.SetInt(GameData.Instance.title, 1);
        panelHome.SetActive(true);
        panelStage.SetActive(false);
    }

    /// <summary>
    /// The stage list: title 0 with numberStage -1 is the state in which Back goes home.
    /// </summary>
    public void Play()
    {
        PlayerPrefs.SetInt(GameData.Instance.title, 0);
        GameData.Instance.numberStage = -1;
        panelHome.SetActive(false);
        panelStage.SetActive(true);
    }

    public void OpenStage(int i)
    {
        // Stages above lockStage are still locked.
        if (i > PlayerPrefs.GetInt(GameData.Instance.lockStage))
        {
            return;
        }
        GameData.Instance.numberStage = i;
        // The chosen number stays in GameData, which the stage scene's GameControl reads in Awake.
        StartCoroutine(LoadScene.Instance.LoadAsynScene(2));
    }

    public void ShowShop()
    {
        GameData.Instance.backAndroid = GameData.BackAndroid.TitleShop;
        PopUpPanel(panelShop);
    }

    public void OutShop()
    {
        GameData.Instance.backAndroid = GameData.BackAndroid.Nothing;
        ClosePopUP(panelShop);
    }

    public void ClosePanelSetting()
    {
        EffectSetting.Instance.Effect();
    }

    public void QuitNo()
    {
        GameData.Instance.backAndroid = GameData.BackAndroid.Nothing;
        PanelQuit.SetActive(false);
    }

    public void PopUpPanel(Transform t)
    {
        t.gameObject.SetActive(true);
        // The content is shown and isBack cleared only once the grow ends.
        t.GetChild(0).DOScaleY(1f, 0.5f).OnComplete(() =>
        {
            GameData.Instance.isBack = false;
            t.GetChild(0).GetChild(0).gameObject.SetActive(true);
        });
    }

    public void ClosePopUP(Transform t)
    {
        t.gameObject.SetActive(false);
        // Closing is instant and returns the pop-up to its built state, ready for the next
        // PopUpPanel.
        t.GetChild(0).localScale = new Vector3(1f, 0f, 1f);
        t.GetChild(0).GetChild(0).gameObject.SetActive(false);
    }
}
