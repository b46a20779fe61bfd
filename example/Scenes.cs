// The scenes' stand-in: builds the title scene (1) and the stage scene (2) with the objects,
// components, inspector values and prefabs that the scripts read, and blank placeholder art and audio.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Indices 1 and 2 are the numbers LoadSceneAsync is given: 1 by Program for the title, 2 by
    /// PlayGame.OpenStage for a stage.
    /// </summary>
    public static void Register()
    {
        SceneManager.Register(1, Title);
        SceneManager.Register(2, Stage);
    }

    static void Title()
    {
        // The persistent singletons; on a return to the title these copies remove themselves.
        var ads = Add<GoogleMobileAdsDemoScript>("Ads");
        ads.idBanner = "banner";
        ads.idInter = "interstitial";
        ads.idReward = "reward";
        // The upgrade pop-up is a prefab; its button's listener destroys this same captured object
        // and then calls Xads on the live ad script instance.
        ads.upgradePopUp = Prefab("upgradePopUp");
        GameObject popUp = ads.upgradePopUp;
        popUp.AddComponent<Button>().onClick.AddListener(() =>
        {
            Object.Destroy(popUp);
            GoogleMobileAdsDemoScript.Instance.Xads();
        });

        // AudioControl gets an AudioSource of its own plus three child sources, and the gift child
        // carries two sources in all.
        var audio = Add<AudioControl>("Audio");
        audio.gameObject.AddComponent<AudioSource>();
        // Background clips last 30 seconds and each effect 1 second.
        audio.clipBG = new[] { new AudioClip("bg1", 30f), new AudioClip("bg2", 30f), new AudioClip("bg3", 30f) };
        audio.boom = new AudioClip("boom", 1f);
        audio.click = new AudioClip("click", 1f);
        audio.gift_appear = new AudioClip("gift_appear", 1f);
        audio.hint = new AudioClip("hint", 1f);
        audio.push = new AudioClip("push", 1f);
        audio.tele = new AudioClip("tele", 1f);
        audio.win = new AudioClip("win", 1f);
        audio.audioBG = Add<AudioSource>("AudioBG", audio.transform);
        audio.audioClick = Add<AudioSource>("AudioClick", audio.transform);
        audio.audioGift = Add<AudioSource>("AudioGift", audio.transform);
        audio.audioGift.gameObject.AddComponent<AudioSource>();

        var iap = Add<IAPmanager>("IAP");
        // Parallel arrays: pack i is product goldProducts[i] paying goldNumber[i], so buying
        // gold1200 adds 1200 gold.
        iap.goldProducts = new[] { "gold500", "gold1200" };
        iap.goldNumber = new[] { 500, 1200 };

        var data = Add<GameData>("GameData");
        // Each board piece is a prefab with an Image showing a sprite of its own name and a
        // GameSetup for its grid cell; the floor has two entries in caro.
        data.character = Tile("character");
        data.box = Tile("box");
        data.wall = Tile("wall");
        data.point = Tile("point");
        data.caro = new[] { Tile("floor"), Tile("floor") };
        data.gift = Gift();
        data.textNotGold = Prefab("textNotGold");
        data.textNotGold.AddComponent<Text>().text = "Not enough gold";
        // The three shop items key their counts by GameData's boom, teleport and hint keys and
        // cost 50, 50 and 100 gold, three entries as there are three Item rows in the stage shop.
        data.listItem.Add(new GameData.Data { style = data.numberBoom, number = 1, price = 50 });
        data.listItem.Add(new GameData.Data { style = data.numberTele, number = 1, price = 50 });
        data.listItem.Add(new GameData.Data { style = data.numberHint, number = 1, price = 100 });

        Common();
        var play = Add<PlayGame>("PlayGame");
        // LoadScene sits on the PlayGame object, where OpenStage reaches it through
        // LoadScene.Instance.
        play.gameObject.AddComponent<LoadScene>();
        play.panelHome = Make("Home");
        // Only Home starts active; the stage list and the quit panel start hidden.
        play.panelStage = Make("StageList", null, false);
        play.PanelQuit = Make("PanelQuit", null, false);
        // The rate panel is a pop-up built by Panel, whose hidden content receives GameRate's five
        // stars.
        play.panelRate = Panel("PanelRate");
        Rate(play.panelRate);
        play.panelShop = Panel("TitleShop");

        // FreeGem lives inside the shop's content, so it stays hidden until the shop pop-up
        // finishes opening.
        var gem = Add<FreeGemControl>("FreeGem", Content(play.panelShop));
        gem.gameObject.AddComponent<AudioSource>();
        // Both pop-ups and the star effect start hidden, each pop-up with its own Gold text.
        gem.PopUp = Make("PopUp", gem.transform, false);
        gem.textgold = Add<Text>("Gold", gem.PopUp.transform);
        gem.PopUpX3 = Make("PopUpX3", gem.transform, false);
        gem.textgoldX3 = Add<Text>("Gold", gem.PopUpX3.transform);
        gem.effectStar = Make("effectStar", gem.transform, false);

        var setting = Add<EffectSetting>("Setting");
        setting.BgEffect = Add<Image>("BgEffect", setting.transform);
        // The gear is used only through its Transform.
        setting.InBtSetting = Make("Gear", setting.transform).transform;
        setting.btAudio = Make("btAudio", setting.transform);
        setting.soudBt = Add<Image>("Sound", setting.btAudio.transform);
        setting.musicBt = Add<Image>("Music", setting.btAudio.transform);
        // Four background sprites in the order off, music, sound, on; each OffOn array holds the
        // off sprite at 0 and the on sprite at 1.
        setting.spriteBg = new[] { new Sprite("bgOff"), new Sprite("bgMusic"), new Sprite("bgSound"), new Sprite("bgOn") };
        setting.soundSprite = OffOn("sound");
        setting.musicSprite = OffOn("music");
    }

    static void Stage()
    {
        // The stage scene gets its own copies of the objects Common adds.
        Common();
        Add<Camera>("MainCamera");
        Make("notgold");
        Make("GiftTrans");
        // DataJson is added to this object before GameControl, whose Awake reads DataJson.Instance
        // to load the stage.
        GameObject control = Make("GameControl");
        control.AddComponent<DataJson>();
        var game = control.AddComponent<GameControl>();
        // The hint panel starts hidden; while it is active GameControl.ButtonMove ignores the
        // direction buttons.
        game.panelHint = Make("PanelHint", null, false);

        var gm = Add<GameManager>("GameManager");
        gm.gameObject.AddComponent<LoadScene>();
        // Board groups the five parents GameManager is given for floor, points, walls, boxes and
        // the player.
        Transform board = Make("Board").transform;
        gm.caroT = Make("Floor", board).transform;
        gm.PointT = Make("Points", board).transform;
        gm.wallT = Make("Walls", board).transform;
        gm.boxT = Make("Boxes", board).transform;
        gm.characterT = Make("Player", board).transform;
        gm.stage = Add<Text>("Stage");
        gm.target = Add<Text>("Target");
        gm.moves = Add<Text>("Moves");
        // Star0 to Star2 are indexed by GameControl.SetStar, which shrinks them from Star2
        // downward as the move count grows.
        gm.star = Enumerable.Range(0, 3).Select(i => Add<Image>("Star" + i)).ToArray();
        gm.numberBoom = Add<Text>("NumberBoom");
        gm.numberTele = Add<Text>("NumberTele");
        gm.numberHint = Add<Text>("NumberHint");
        gm.music = Add<Image>("Music");
        gm.sound = Add<Image>("Sound");
        gm.musicSprite = OffOn("music");
        gm.soundSprite = OffOn("sound");
        // A box shows boxInPoint while it stands on a point and boxOutPoint otherwise.
        gm.boxInPoint = new Sprite("boxInPoint");
        gm.boxOutPoint = new Sprite("boxOutPoint");

        // boom and tele are the mark sprites; boom1 and tele1 are the ones ChooseSkill shows in
        // the yes/no panel.
        gm.boom = new Sprite("boomMark");
        gm.tele = new Sprite("teleMark");
        gm.boom1 = new Sprite("boom");
        gm.tele1 = new Sprite("tele");
        gm.skillImage = Add<Image>("SkillImage");
        gm.skillImage.gameObject.SetActive(false);
        // The yes/no panel starts hidden, and its buttons call GameControl directly.
        gm.panelYesNo = Make("PanelYesNo", null, false).transform;
        gm.imagePanelSkill = Add<Image>("SkillPanelImage", gm.panelYesNo);
        gm.buttonYes = Add<Button>("ButtonYes", gm.panelYesNo);
        gm.buttonYes.onClick.AddListener(game.ButtonYes);
        gm.buttonNo = Add<Button>("ButtonNo", gm.panelYesNo);
        gm.buttonNo.onClick.AddListener(game.ButtonNo);

        // The end-game panel is a pop-up built by Panel; its content holds the end stars and the
        // three result texts.
        gm.panelEndGame = Panel("PanelEndGame").gameObject;
        Transform end = Content(gm.panelEndGame.transform);
        gm.starEndGame = Enumerable.Range(0, 3).Select(i => Make("EndStar" + i, end).transform).ToArray();
        foreach (Transform star in gm.starEndGame)
        {
            star.localScale = Vector3.zero;
        }
        gm.textStage = Add<Text>("EndStage", end);
        gm.textMove = Add<Text>("EndMove", end);
        gm.textBestMove = Add<Text>("EndBestMove", end);
        gm.panelPause = Panel("PanelPause").gameObject;
        gm.panelRate = Panel("PanelRate");
        Rate(gm.panelRate);

        // The stage shop is a pop-up whose content holds the coin text, the two tab buttons and
        // the gold and item pages.
        gm.PanelShop = Panel("PanelShop");
        Transform shop = Content(gm.PanelShop);
        gm.textCoinInShop = Add<Text>("CoinInShop", shop);
        gm.btGold = Add<Button>("btGold", shop);
        gm.btItem = Add<Button>("btItem", shop);
        gm.PanelShopGold = Make("ShopGold", shop).transform;
        gm.PanelShopItem = Make("ShopItem", shop).transform;
        // Three item rows, Item0 to Item2, each with an icon, a price and a Buy object named by
        // its index.
        for (int i = 0; i < 3; i++)
        {
            Transform item = Make("Item" + i, gm.PanelShopItem).transform;
            Make("Icon", item);
            Make("Price", item);
            Make("Buy" + i, item);
        }
    }

    // In both scenes: what the ad script and the coin rewards find by name.
    static void Common()
    {
        // The ad overlay image exists but starts disabled.
        Add<Image>("overlayADS").enabled = false;
        Make("upgradeTrans");
        Add<Text>("CoinOutShop");
    }

    static GameObject Gift()
    {
        // The gift prefab carries two AudioSources and three hidden choice panels: Direct, Video
        // and Spin.
        GameObject gift = Prefab("giftbox");
        var c = gift.AddComponent<GiftControl>();
        gift.AddComponent<AudioSource>();
        gift.AddComponent<AudioSource>();
        Transform t = gift.transform;
        c.giftBox = Add<Image>("Box", t);
        c.giftBoxtrans = c.giftBox.transform;
        c.panelSelect = new[] { "Direct", "Video", "Spin" }.Select(n => Make(n, t, false).transform).ToArray();
        // Only the Direct and Video panels get a coin text.
        c.textCoin = new[] { Add<Text>("Coin", c.panelSelect[0]), Add<Text>("Coin", c.panelSelect[1]) };
        // Four coin amounts and four spin boxes, box0 to box3; the boxes' transforms also serve as
        // arrowPos.
        c.coinNumber = new[] { 20, 30, 50, 100 };
        c.effectStar = Make("effectStar", t, false);
        c.loadingGift = Make("loadingGift", t, false).transform;
        c.loadingX3 = Make("loadingX3", t, false).transform;
        c.overlay = Make("overlay", t, false);
        Transform spin = c.panelSelect[2];
        c.arrow = Make("arrow", spin).transform;
        c.boxPanel2 = Enumerable.Range(0, 4).Select(i => Add<Image>("box" + i, spin)).ToArray();
        c.arrowPos = c.boxPanel2.Select(b => b.transform).ToArray();
        c.BoxHalo = new Sprite("BoxHalo");
        c.btSpin = Make("btSpin", spin);
        c.btLater = Make("btLater", spin);
        // btX and btX3 start hidden while btSpin and btLater are shown.
        c.btX = Make("btX", spin, false);
        c.btX3 = Make("btX3", spin, false);
        c.PanelX3 = Make("PanelX3", t, false);
        c.textX3 = Add<Text>("Coin", c.PanelX3.transform);
        return gift;
    }

    static void Rate(Transform panel)
    {
        var rate = panel.gameObject.AddComponent<GameRate>();
        // Each of the five rate stars is an Image inside the panel's content, reached through
        // Content, so Rate needs a panel built by Panel.
        rate.btStar = Enumerable.Range(0, 5).Select(i => Add<Image>("RateStar" + i, Content(panel))).ToArray();
        rate.starLight = new Sprite("starLight");
        rate.starDark = new Sprite("starDark");
    }

    static GameObject Tile(string name)
    {
        GameObject tile = Prefab(name);
        // The sprite shares the tile's name, so Show prints e.g. "sprite box" for a box.
        tile.AddComponent<Image>().sprite = new Sprite(name);
        tile.AddComponent<GameSetup>();
        return tile;
    }

    static GameObject Prefab(string name) => new GameObject(name) { isPrefab = true };

    static Sprite[] OffOn(string name) => new[] { new Sprite(name + "Off"), new Sprite(name + "On") };

    /// <summary>
    /// An object made active under an inactive parent still counts as inactive in the hierarchy, so
    /// Show skips it until the parent is opened.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Makes an active object and returns its new component of type T.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component, new() => Make(name, parent).AddComponent<T>();

    // A pop-up as PopUpPanel and ClosePopUP use it: closed, its first child scaled to 0 in Y, and that
    // child's first child, the content, hidden.
    static Transform Panel(string name)
    {
        GameObject panel = Make(name, null, false);
        GameObject scaled = Make(name + "Scale", panel.transform);
        scaled.transform.localScale = new Vector3(1f, 0f, 1f);
        Make(name + "Content", scaled.transform, false);
        return panel.transform;
    }

    /// <summary>
    /// The content of a pop-up made by Panel, the first child of its scaled child; a transform
    /// without two levels of first children throws.
    /// </summary>
    static Transform Content(Transform panel) => panel.GetChild(0).GetChild(0);
}
