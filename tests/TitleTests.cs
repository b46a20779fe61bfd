/*
 * Covers the title scene: first-run defaults, the splash interstitial and remove-ads pop-up, the
 * stage list, the settings gear, rewarded free coins, the back-button quit and rate flow,
 * interstitial counting, analytics logging and the interstitial on returning to the app.
 * startOutput holds the log written at launch, and Output captures the log of one action, so ad,
 * store and analytics checks match logged text. Escape reads Data.backAndroid to decide which
 * panel to close or whether to begin quitting.
 */
using Polymer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests : GameTest
{
    [Fact]
    public void FirstStartSetsDefaultsShowsSplashThenRemoveAdsPopUpAndBanner()
    {
        Assert.Equal(0, Pref(Data.lockStage));
        Assert.Equal((3, 3, 1), (Pref(Data.numberBoom), Pref(Data.numberTele), Pref(Data.numberHint)));
        Assert.Equal((100, 1, 1), (Pref(Data.gold), Pref(Data.sound), Pref(Data.music)));
        Assert.Contains("banner shown at bottom", startOutput);
        // The splash interstitial must be logged before the line reading 1.
        Assert.True(startOutput.IndexOf("interstitial shown") < startOutput.IndexOf("\n1\n"));
        Assert.Equal("upgradePopUp(Clone)", GameObject.Find("upgradeTrans").transform.GetChild(0).gameObject.name);

        // After one normal interstitial, the splash variant still runs its callback within 1.1
        // seconds.
        GoogleMobileAdsDemoScript.Instance.ShowInterAds(() => { });
        EngineLoop.Run(1.1f);
        bool splashDone = false;
        GoogleMobileAdsDemoScript.Instance.ShowInterSplashScene(() => splashDone = true);
        EngineLoop.Run(1.1f);
        Assert.True(splashDone);
    }

    [Fact]
    public void StageListOpensOnlyUnlockedStagesAndBackGoesHome()
    {
        // Play keeps title at 0 and no stage chosen (-1). Stage 1 is still locked, so opening it
        // creates no GameManager.
        PlayGame.Instance.Play();
        Assert.Equal((0, -1), (Pref(Data.title), Data.numberStage));
        PlayGame.Instance.OpenStage(1);
        EngineLoop.Run(0.1f);
        Assert.True(GameManager.Instance == null);
        Escape();
        // Back from the stage list saves title 1 and shows the home panel again.
        Assert.Equal(1, Pref(Data.title));
        Assert.True(PlayGame.Instance.panelHome.activeSelf);
        Assert.False(PlayGame.Instance.panelStage.activeSelf);
        OpenStage(0);
        Assert.True(GameManager.Instance != null);
    }

    [Fact]
    public void SettingsGearOpensAfterItsFillIgnoresTapsMeanwhileAndBackClosesIt()
    {
        EffectSetting setting = EffectSetting.Instance;
        // The second tap, one frame later, is ignored while the fill animates. After 0.5 seconds
        // the gear is fully open.
        setting.Effect();
        EngineLoop.Step();
        setting.Effect();
        Assert.False(setting.btAudio.activeSelf);
        EngineLoop.Run(0.5f);
        Assert.True(setting.isOn);
        Assert.True(setting.btAudio.activeSelf);
        Assert.Equal(1f, setting.BgEffect.fillAmount);
        Assert.Equal(GameData.BackAndroid.StartGameSetting, Data.backAndroid);
        // Back runs the closing animation, which takes the fill to 0 and resets backAndroid.
        Escape();
        EngineLoop.Run(0.5f);
        Assert.False(setting.isOn);
        Assert.False(setting.btAudio.activeSelf);
        Assert.Equal(0f, setting.BgEffect.fillAmount);
        Assert.Equal(GameData.BackAndroid.Nothing, Data.backAndroid);
    }

    [Fact]
    public void FreeCoinsPayAfterTheVideoAndThreeTimesAfterASecond()
    {
        PlayGame.Instance.ShowShop();
        EngineLoop.Run(0.6f);
        FreeGemControl gem = FreeGemControl.Instance;
        // The video pays through its pop-up, and Back collects it: 100 + 50 = 150. The x3 video
        // shows 150 and Back adds it: 150 + 150 = 300, closing the x3 pop-up.
        gem.OnClick();
        EngineLoop.Run(0.1f);
        Assert.Equal("50", gem.textgold.text);
        Assert.Equal(GameData.BackAndroid.TitleGet, Data.backAndroid);
        Escape();
        Assert.Equal(150, Pref(Data.gold));
        gem.X3Video();
        EngineLoop.Run(0.1f);
        Assert.Equal("150", gem.textgoldX3.text);
        Escape();
        Assert.Equal(300, Pref(Data.gold));
        Assert.False(gem.PopUpX3.activeSelf);
    }

    [Fact]
    public void VideoClosedBeforeItsRewardPaysNothingAndLetsTheButtonStartAnother()
    {
        PlayGame.Instance.ShowShop();
        EngineLoop.Run(0.6f);
        FreeGemControl gem = FreeGemControl.Instance;
        // A video closed early shows no reward pop-up. The finally makes later videos play to the
        // end, so the next tap pays again.
        PolyBaseApi.watchesToEnd = false;
        try
        {
            gem.OnClick();
            EngineLoop.Run(0.1f);
        }
        finally
        {
            PolyBaseApi.watchesToEnd = true;
        }
        Assert.False(gem.PopUp.activeSelf);
        gem.OnClick();
        EngineLoop.Run(0.1f);
        Assert.True(gem.PopUp.activeSelf);
    }

    [Fact]
    public void BackClosesTheTitleShopThenStartsTheQuitFlow()
    {
        PlayGame.Instance.ShowShop();
        EngineLoop.Run(0.6f);
        Assert.Equal(GameData.BackAndroid.TitleShop, Data.backAndroid);
        // The first Back closes the shop and resets the state. The second Back, from Nothing,
        // opens the quit panel.
        Escape();
        Assert.False(PlayGame.Instance.panelShop.gameObject.activeSelf);
        Assert.Equal(GameData.BackAndroid.Nothing, Data.backAndroid);
        Escape();
        EngineLoop.Run(0.1f);
        Assert.True(PlayGame.Instance.PanelQuit.activeSelf);
    }

    [Fact]
    public void SecondQuitBeforeARatingShowsTheRatePanelAndClosingItQuits()
    {
        Escape();
        EngineLoop.Run(0.1f);
        Assert.True(PlayGame.Instance.PanelQuit.activeSelf);
        // The second Back closes the quit panel. With no rating saved, the third shows the rate
        // panel in its place, and closing that requests quit.
        Escape();
        Assert.False(PlayGame.Instance.PanelQuit.activeSelf);
        Escape();
        EngineLoop.Run(0.6f);
        Assert.False(PlayGame.Instance.PanelQuit.activeSelf);
        Assert.True(PlayGame.Instance.panelRate.gameObject.activeSelf);
        Escape();
        Assert.False(PlayGame.Instance.panelRate.gameObject.activeSelf);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void AfterARatingEveryQuitShowsTheQuitPanelWhoseYesQuits()
    {
        // Once isRate is set, every Back shows the quit panel. QuitNo dismisses it.
        PlayerPrefs.SetInt(Data.isRate, 1);
        for (int i = 0; i < 2; i++)
        {
            Escape();
            EngineLoop.Run(0.1f);
            Assert.True(PlayGame.Instance.PanelQuit.activeSelf);
            PlayGame.Instance.QuitNo();
        }
        Data.QuitGame();
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void RateLinkAboveThreeStarsSavesTheRatingAndOpensTheStorePage()
    {
        GameRate rate = PlayGame.Instance.panelRate.GetComponent<GameRate>();
        PlayGame.Instance.PopUpPanel(PlayGame.Instance.panelRate);
        // ControlStar(2) lights three stars, so RateLink saves nothing and just closes.
        // ControlStar(3) lights four, and RateLink opens the store page and saves isRate.
        rate.ControlStar(2);
        rate.RateLink();
        Assert.Equal(0, Pref(Data.isRate));
        Assert.False(rate.gameObject.activeSelf);
        rate.ControlStar(3);
        Assert.Equal(new[] { "starLight", "starLight", "starLight", "starLight", "starDark" }, System.Array.ConvertAll(rate.btStar, s => s.sprite.name));
        Assert.Contains("Application.OpenURL", Output(rate.RateLink));
        Assert.Equal(1, Pref(Data.isRate));
    }

    [Fact]
    public void EveryFifthInterstitialShowsTheRemoveAdsPopUpAndClosingItRunsTheAction()
    {
        Button splashPopUp = GameObject.Find("upgradePopUp(Clone)").GetComponent<Button>();
        // Closing the splash pop-up starts the count. Four interstitials run their action at once,
        // and the fifth shows the pop-up and runs its action only when it is closed.
        splashPopUp.onClick.Invoke();
        int done = 0;
        for (int i = 0; i < 5; i++)
        {
            GoogleMobileAdsDemoScript.Instance.ShowInterAds(() => done++);
            EngineLoop.Run(1.1f);
        }
        Assert.Equal(4, done);
        GameObject.Find("upgradePopUp(Clone)").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(5, done);
        Assert.True(GameObject.Find("upgradePopUp(Clone)") == null);
    }

    [Fact]
    public void AnalyticsEventsReachFirebase()
    {
        string log = Output(() =>
        {
            // Each call logs a Firebase event with its name and optional parameter, and 3f is
            // printed as 3.
            Data.SetAnalytic("start");
            Data.SetAnalytic("win", "stage", 3f);
            Data.SetAnalytic("buy", "item", "boom");
        });
        Assert.Contains("Firebase Analytics event start", log);
        Assert.Contains("Firebase Analytics event win stage=3", log);
        Assert.Contains("Firebase Analytics event buy item=boom", log);
    }

    [Fact]
    public void ReturningToTheAppShowsAnInterstitialUnlessAnAdRanInTheLastSecond()
    {
        GameObject.Find("upgradePopUp(Clone)").GetComponent<Button>().onClick.Invoke();
        string LeaveAndReturn() => Output(() =>
        {
            EngineLoop.Focus(false);
            EngineLoop.Focus(true);
            EngineLoop.Run(0.3f);
        });
        // The first return shows one interstitial. An immediate second return falls within a
        // second of it and shows none.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(LeaveAndReturn(), "interstitial shown"));
        Assert.DoesNotContain("interstitial shown", LeaveAndReturn());
        Assert.Equal(GameData.BackAndroid.Nothing, Data.backAndroid);

        // After a 3-second wait, losing focus logs no ad. Only regaining it does.
        EngineLoop.Run(3f);
        Assert.DoesNotContain("interstitial shown", Output(() =>
        {
            EngineLoop.Focus(false);
            EngineLoop.Run(3f);
        }));
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(Output(() =>
        {
            EngineLoop.Focus(true);
            EngineLoop.Run(0.3f);
        }), "interstitial shown"));

        // The fifth interstitial, counted from the splash pop-up, raises the pop-up with no action to run.
        for (int i = 0; i < 3; i++)
        {
            // The 1.1-second waits keep each return outside the one-second window.
            EngineLoop.Run(1.1f);
            LeaveAndReturn();
        }
        // Closing that pop-up must only destroy it.
        GameObject.Find("upgradePopUp(Clone)").GetComponent<Button>().onClick.Invoke();
        Assert.True(GameObject.Find("upgradePopUp(Clone)") == null);
    }
}
