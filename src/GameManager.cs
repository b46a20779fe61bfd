/*
 * Runs one play scene of a grid puzzle by building the open stage from GameData, then driving its
 * pop-up panels, audio toggles and item shop. Start builds the stage first, then hands control to
 * GameControl, then restores the audio and shop display from PlayerPrefs. Panels share one layout:
 * child 0 is scaled in on Y, and its first child is shown only once that tween ends. Pause, shop
 * and end-of-stage panels are shown from inside an interstitial-ad callback. Closing a panel or
 * restarting returns child 0 to zero Y scale, so the panel animates again the next time it opens.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts such as GameSetup and GameRate can reach the scene's manager
    /// through it.
    /// </summary>
    public static GameManager Instance;

    public GameObject gamePlay;
    public Transform characterT, boxT, wallT, PointT, inviWallT, caroT;
    public Text moves, stage, target;
    public Image[] star;
    public Transform panelYesNo, panelRate;
    public Text numberBoom, numberTele, numberHint;
    public Sprite boom, tele, hint1, boom1, tele1;
    public Image skillImage;
    public GameObject xTele;
    public Transform xTeleTrans;
    public Button buttonYes, buttonNo;

    public Sprite boxInPoint, boxOutPoint;
    public Image imagePanelSkill;
    /// <summary>
    /// Each entry is an [x, y] pair copied from the stage's hint positions in CreateStage; it is
    /// appended to and never cleared here.
    /// </summary>
    public List<List<int>> listHint = new List<List<int>>();

    public Text texttest;

    /// <summary>
    /// Filled by CreateStage with the spawned objects for each kind, in the same order as the
    /// stage's position lists.
    /// </summary>
    [HideInInspector] public List<GameObject> character;
    [HideInInspector] public List<GameObject> box;
    [HideInInspector] public List<GameObject> wall;
    [HideInInspector] public List<GameObject> point;
    [HideInInspector] public List<GameObject> inviWall;
    [HideInInspector] public List<GameObject> caro;
    [HideInInspector] public List<GameObject> caro0;
    public Transform inGame;
    /// <summary>
    /// Taken from the open stage in CreateStage and applied as the uniform local scale of every
    /// spawned object.
    /// </summary>
    private float scale;

    public GameObject panelEndGame;
    // Bảng EndGame
    public Transform[] starEndGame;
    public Text textStage, textBestMove, textMove;
    public EventAds ads;

    // Audio
    public Image music, sound;
    public GameObject panelPause;
    public Sprite[] musicSprite, soundSprite;

    // InAppPurchasing
    public Button btGold, btItem;
    public Transform PanelShop;
    public Transform PanelShopItem, PanelShopGold;
    /// <summary>
    /// Holds the gold value that the shop counter tweens, so the shown number counts down to the
    /// new balance.
    /// </summary>
    private int myScore;
    public Text textCoinInShop;
    public void Awake()
    {
        Instance = this;
    }
    private void Start()
    {

        
        // CreateStage fills the object lists before GameControl.AddListObject is called.
        CreateStage();
        GameControl.Instance.AddListObject();

        // Rate Game
        PlayerPrefs.SetInt(GameData.Instance.title,0);
        GameData.Instance.checkGift = false;
        
        // Audio
        music.sprite = musicSprite[PlayerPrefs.GetInt(GameData.Instance.music)];
        sound.sprite = soundSprite[PlayerPrefs.GetInt(GameData.Instance.sound)];

        // In App Purchasing
        SetBtItemInShop();
        // With false, the item page is shown and its own tab button is disabled, so the shop
        // always opens on items.
        ButonInShop(false);
        PanelShop.gameObject.SetActive(false);
        textCoinInShop.text = PlayerPrefs.GetInt(GameData.Instance.gold) + string.Empty;

        // Y Nap Gold
        GameData.Instance.giftTrans = GameObject.Find("GiftTrans");

        // When bg is true, the flag is cleared and the background track is started again. ExitGame
        // sets bg to true before it loads scene 1.
        if (GameData.Instance.bg) // AudioBG
        {
            GameData.Instance.bg = false;
            AudioControl.Instance.SetAudioBG();
        }
    }
    public void ExitGame()
    {
        GameData.Instance.bg = true;
        LoadTitle();
    }
    void LoadTitle()
    {
        StartCoroutine(LoadScene.Instance.LoadAsynScene(1));
    }
    public void NextGame()
    {
        GameData.Instance.bg = false;
        LoadNextStage();
    }
    void LoadNextStage()
    {
        // The stage index is advanced before scene 2 loads, so the reloaded scene builds the next
        // stage.
        GameData.Instance.numberStage += 1;
        StartCoroutine(LoadScene.Instance.LoadAsynScene(2));
                GameData.Instance.giftTrans = GameObject.Find("GiftTrans");

    }
    public void RestartGame()
    {

        panelPause.SetActive(false);
        panelEndGame.SetActive(false);
        // These resets match ClosePopUP: Y scale 0 and a hidden inner content, so the panels can
        // tween open again later.
        panelEndGame.transform.GetChild(0).localScale = new Vector3(1f, 0f, 1f);
        panelEndGame.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
        starEndGame[0].localScale = Vector3.zero;
        starEndGame[1].localScale = Vector3.zero;
        starEndGame[2].localScale = Vector3.zero;

        panelPause.SetActive(false);
        panelPause.transform.GetChild(0).localScale = new Vector3(1f, 0f, 1f);
        panelPause.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);

        GameControl.Instance.ResetInStage();
    }
    public void CreateStage()
    {
        GameData.Stage stageOpen = GameData.Instance.stageOpen;
        GameControl.Instance.sizeCaro = stageOpen.sizeCaro;
        scale = stageOpen.scale;

        CreateObject(characterT, character, stageOpen.character, GameData.Instance.character);
        CreateObject(boxT, box, stageOpen.box, GameData.Instance.box);
        CreateObject(wallT, wall, stageOpen.wall, GameData.Instance.wall);
        CreateObject(PointT, point, stageOpen.point, GameData.Instance.point);

        CreateObject(caroT, caro, stageOpen.caro, GameData.Instance.caro);
        // A second set of floor tiles is placed under every wall position, so walls also sit on
        // the checkerboard.
        CreateObject(caroT, caro0, stageOpen.wall, GameData.Instance.caro);

        // numberStage is zero-based, so stage index 0 is shown as "1".
        stage.text = string.Empty + (GameData.Instance.numberStage + 1);
        numberBoom.text = PlayerPrefs.GetInt(GameData.Instance.numberBoom) + string.Empty;
        numberHint.text = PlayerPrefs.GetInt(GameData.Instance.numberHint) + string.Empty;
        numberTele.text = PlayerPrefs.GetInt(GameData.Instance.numberTele) + string.Empty;
        target.text = string.Empty + stageOpen.maxTarget;
        panelEndGame.SetActive(false); // BangENdGame.setAc
        moves.text = "0";

        for (int i = 0; i < stageOpen.posHint.Count; i++)
        {
            listHint.Add(new List<int> { stageOpen.posHint[i].posX, stageOpen.posHint[i].posY });
        }
    }
    private void CreateObject(Transform t, List<GameObject> g, List<GameData.PosObject> p, GameObject prefab)
    {
        for (int i = 0; i < p.Count; i++)
        {
            GameObject newObject = Instantiate(prefab, t);
            g.Add(newObject);
            newObject.transform.localScale = new Vector3(scale, scale, scale);
            GameSetup setup = newObject.GetComponent<GameSetup>();
            // Grid coordinates map to local position by multiplying by sizeCaro. With sizeCaro 80,
            // grid (3, 2) lands at (240, 160).
            newObject.transform.localPosition = new Vector3(p[i].posX * GameControl.Instance.sizeCaro, p[i].posY * GameControl.Instance.sizeCaro, 0f);
            setup.transX = p[i].posX;
            setup.transY = p[i].posY;
        }
    }
    private void CreateObject(Transform t, List<GameObject> g, GameData.PosObject p, GameObject prefab)
    {
        GameObject newObject = Instantiate(prefab, t);
        newObject.transform.localScale = new Vector3(scale, scale, scale);
        g.Add(newObject);
        newObject.transform.localPosition = new Vector3(p.posX * GameControl.Instance.sizeCaro, p.posY * GameControl.Instance.sizeCaro, 0f);
        GameSetup setup = newObject.GetComponent<GameSetup>();
        setup.transX = p.posX;
        setup.transY = p.posY;
    }
    private void CreateObject(Transform t, GameObject g, GameData.PosObject p, GameObject prefab)
    {
        g = Instantiate(prefab, t);
        g.transform.localScale = new Vector3(scale, scale, scale);
        g.transform.localPosition = new Vector3(p.posX * GameControl.Instance.sizeCaro, p.posY * GameControl.Instance.sizeCaro, 0f);
        GameSetup setup = g.GetComponent<GameSetup>();
        setup.transX = p.posX;
        setup.transY = p.posY;
    }
    private void CreateObject(Transform t, List<GameObject> g, List<GameData.PosObject> p, GameObject[] prefab)
    {
        for (int i = 0; i < p.Count; i++)
        {
            // Picks between two prefabs by the parity of |x + y| to make a checkerboard. Cell (1,
            // 1) gives 0, and cells (2, 3) and (0, -1) both give 1.
            GameObject newObject = Instantiate(prefab[(Mathf.Abs(p[i].posX + p[i].posY)) % 2], t);
            newObject.transform.localScale = new Vector3((GameControl.Instance.sizeCaro / 80), (GameControl.Instance.sizeCaro / 80), (GameControl.Instance.sizeCaro / 80));
            newObject.transform.localScale = new Vector3(scale, scale, scale);
            g.Add(newObject);
            newObject.transform.localPosition = new Vector3(p[i].posX * GameControl.Instance.sizeCaro, p[i].posY * GameControl.Instance.sizeCaro, 0f);
            GameSetup setup = newObject.GetComponent<GameSetup>();
            setup.transX = p[i].posX;
            setup.transY = p[i].posY;
        }
    }
    /// <summary>
    /// g and p are parallel by index. Each GameSetup is moved back to its stage start cell, and g
    /// must hold at least p.Count items.
    /// </summary>
    public void ResetPositionInStage(List<GameSetup> g, List<GameData.PosObject> p)
    {
        for (int i = 0; i < p.Count; i++)
        {
            g[i].transform.localPosition = new Vector3(p[i].posX * GameControl.Instance.sizeCaro, p[i].posY * GameControl.Instance.sizeCaro, 0f);
            g[i].transX = p[i].posX;
            g[i].transY = p[i].posY;
        }
    }
    public void ResetPositionInStage(GameSetup g, GameData.PosObject p)
    {
        g.transform.localPosition = new Vector3(p.posX * GameControl.Instance.sizeCaro, p.posY * GameControl.Instance.sizeCaro, 0f);
        g.transX = p.posX;
        g.transY = p.posY;
    }
    public void PauseGame()
    {
        // The pause panel opens only from the ad's callback.
        GoogleMobileAdsDemoScript.Instance.ShowInterAds(new EventAds(PauseGameAds));

    }
    
    public void PauseGameAds()
    {
        GameData.Instance.backAndroid = GameData.BackAndroid.PlayGamePause;
        PopUpPanel(panelPause.transform);
    }
    void PopUpPanelV2(Transform t)
    {
        t.gameObject.SetActive(true);
    }
    void PopUpPanel(Transform t)
    {
        // The button on the panel root is disabled while the panel scales in and enabled again
        // when the tween finishes.
        if (t.GetComponent<Button>() != null)
        {
            t.GetComponent<Button>().interactable = false;
        }
        t.gameObject.SetActive(true);
        t.GetChild(0).DOScaleY(1f, 0.5f).OnComplete(() =>
        {

            // isBack is cleared only once the panel is fully open.
            GameData.Instance.isBack = false;
            if (t.GetComponent<Button>() != null)
            {
                t.GetComponent<Button>().interactable = true;
            }
            t.GetChild(0).GetChild(0).gameObject.SetActive(true);
        });
    }
    public void PopUpPanel(GameObject g)
    {
        GameControl.Instance.panelHint.SetActive(true);

        // This tween of the manager's own X to 0 is used for its OnComplete callback. It gives a
        // 1.5-second wait while the hint panel shows.
        transform.DOLocalMoveX(0f, 1.5f).OnComplete(() =>
        {
            // Once the player has rated, every stage end goes straight to the ad and then the end
            // panel.
            if (PlayerPrefs.GetInt(GameData.Instance.isRate) == 1)
            {
                GoogleMobileAdsDemoScript.Instance.ShowInterAds(new EventAds(() => { EndgameAds(g); }));
            }
            else
            {
                GameData.Instance.checkRate++;
                // Until then, checkRate counts stage ends. On the fifth, the rate panel appears
                // instead, and GameRate.Later resets the count and opens the end panel.
                if (GameData.Instance.checkRate != 5)
                {
                    GoogleMobileAdsDemoScript.Instance.ShowInterAds(new EventAds(() => { EndgameAds(g); }));

                }
                else
                {
                    PopUpPanel(panelRate);
                    GameData.Instance.backAndroid = GameData.BackAndroid.TitleRate;

                }
            }

        });
    }
    public void EndgameAds(GameObject g)
    {
            AudioControl.Instance.SetAudioEffect(AudioControl.Instance.win, 1f, false);

        g.SetActive(true);
        // The stars appear one after another, each 0.5 seconds apart, after the panel opens. The
        // first always shows, the second when numberStar is at least 2, and the third only when it
        // is 3.
        g.transform.GetChild(0).DOScaleY(1f, 0.5f).OnComplete(() =>
        {
            g.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
            GameControl.Instance.SetUndoScaleStar(starEndGame[0]);
            if (GameControl.Instance.numberStar >= 2)
            {
                transform.DOLocalMoveX(0f, 0.5f).OnComplete(() =>
                {
                    GameControl.Instance.SetUndoScaleStar(starEndGame[1]);

                    if (GameControl.Instance.numberStar == 3)
                    {
                        transform.DOLocalMoveX(0f, 0.5f).OnComplete(() =>
                        {
                            GameControl.Instance.SetUndoScaleStar(starEndGame[2]);
                        });
                    }
                });
            }
        });
    }
    public void Countinue()
    {

        GameData.Instance.backAndroid = GameData.BackAndroid.Nothing;
        panelPause.transform.GetChild(0).localScale = new Vector3(1f, 0f, 1f);
        panelPause.SetActive(false);
        panelPause.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);

    }

    // AUDIO
    public void BtMusic()
    {
        if (PlayerPrefs.GetInt(GameData.Instance.music) == 0)
        {
            PlayerPrefs.SetInt(GameData.Instance.music, 1);
            // When music is turned on, a track that is already loaded resumes, and otherwise the
            // background audio is set up from scratch.
            if(AudioControl.Instance.audioBG.clip != null)
            {
                AudioControl.Instance.PlayAudioBG();
                print("unpause");
            }
            else
            {
                AudioControl.Instance.SetAudioBG();
                print("reset");
            }
        }
        else
        {
            PlayerPrefs.SetInt(GameData.Instance.music, 0);
            AudioControl.Instance.PauseAudioBG();
        }
        music.sprite = musicSprite[PlayerPrefs.GetInt(GameData.Instance.music)];

    }
    public void BtSound()
    {
        if (PlayerPrefs.GetInt(GameData.Instance.sound) == 0)
        {
            PlayerPrefs.SetInt(GameData.Instance.sound, 1);
        }
        else
        {
            PlayerPrefs.SetInt(GameData.Instance.sound, 0);
        }
        sound.sprite = soundSprite[PlayerPrefs.GetInt(GameData.Instance.sound)];
    }
    
    // IN - App-Purchasing
    public void ShowShop()
    {
        GoogleMobileAdsDemoScript.Instance.ShowInterAds(new EventAds(ShowShopAds));
    }
    public void ShowShopAds()
    {
        GameData.Instance.backAndroid = GameData.BackAndroid.PlayGameShop;
        textCoinInShop.text = PlayerPrefs.GetInt("_gold") + string.Empty;
        PopUpPanel(PanelShop);
    }
    /// <summary>
    /// Pass true for the gold page or false for the item page. The tab button of the page being
    /// shown is disabled, and only one page is active.
    /// </summary>
    public void ButonInShop(bool b)
    {
        btGold.interactable = !b;
        btItem.interactable = b;
        PanelShopGold.gameObject.SetActive(b);
        PanelShopItem.gameObject.SetActive(!b);
    }
    public void OutShop()
    {
        GameData.Instance.backAndroid = GameData.BackAndroid.Nothing;

        ClosePopUP(PanelShop);
        ButonInShop(false);
    }
    /// <summary>
    /// Hides t and restores the closed state that PopUpPanel expects: child 0 at zero Y scale and
    /// its content hidden.
    /// </summary>
    public void ClosePopUP(Transform t)
    {
        t.gameObject.SetActive(false);
        t.transform.GetChild(0).localScale = new Vector3(1f, 0f, 1f);
        t.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
    }
    /// <summary>
    /// style is a PlayerPrefs key whose count rises by number. The purchase goes through only when
    /// gold is at least price, and otherwise NapGold is called.
    /// </summary>
    public void BuyItem(string style, int number, int price)
    {
        if (PlayerPrefs.GetInt(GameData.Instance.gold) >= price)
        {
            PlayerPrefs.SetInt(style, PlayerPrefs.GetInt(style) + number);
            myScore = PlayerPrefs.GetInt(GameData.Instance.gold);

            PlayerPrefs.SetInt(GameData.Instance.gold, myScore - price);
            numberTele.text = PlayerPrefs.GetInt(GameData.Instance.numberTele) + string.Empty;
            numberBoom.text = PlayerPrefs.GetInt(GameData.Instance.numberBoom) + string.Empty;
            numberHint.text = PlayerPrefs.GetInt(GameData.Instance.numberHint) + string.Empty;

            // The shop counter tweens from the old balance to the new one over one second. For
            // example, with 500 gold and a price of 200, it counts from 500 to 300.
            DOTween.To(() => myScore, x => myScore = x, PlayerPrefs.GetInt(GameData.Instance.gold), 1f)

                    .OnUpdate(() => { textCoinInShop.text = myScore + string.Empty; });
        }

        else
        {
            GameData.Instance.NapGold();
        }
    }
    /// <summary>
    /// Item button i is tied to listItem[i], so listItem needs at least as many entries as
    /// PanelShopItem has children.
    /// </summary>
    void SetBtItemInShop()
    {
        for (int i = 0; i < PanelShopItem.childCount; i++)
        {
            // Each loop pass copies its item into a local, so every click handler keeps its own
            // item and not the last one.
            GameData.Data x = GameData.Instance.listItem[i];
            PanelShopItem.GetChild(i).GetChild(2).gameObject.AddComponent<Button>();
            PanelShopItem.GetChild(i).GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
            {
                BuyItem(x.style, x.number, x.price);
            });
        }
    }
    public void AudioClick()
    {
        AudioControl.Instance.SetAudioClick(1f, false);

    }

    //InAppPurchasing - Buy Gold
    public void SetBtGoldInShop(int i)
    {
        IAPmanager.Instance.BuyGold(i);
    }
}
