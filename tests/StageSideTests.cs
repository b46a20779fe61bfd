/*
 * Exercises the in-stage side features: the back button and pause, the music and sound toggles
 * saved to PlayerPrefs, the item and gold shops, the timed gift box with its three payout ways,
 * and the rate prompt at a stage end. Every test opens stage 0 with OpenStage and drives it
 * through Escape, Moves and direct button or method calls. EngineLoop.Run advances time so that
 * delays and animations finish before the asserts. Data.backAndroid is the shared state that
 * decides what Escape closes, so several tests check it after each step.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class StageSideTests : GameTest
{
    [Fact]
    public void BackPausesAfterTheInterstitialAndAgainContinues()
    {
        // Escape pauses the stage. The 0.6-second run lets the interstitial finish before the test
        // checks the pause panel's inner child and the PlayGamePause state.
        OpenStage(0);
        Escape();
        EngineLoop.Run(0.6f);
        Assert.True(Manager.panelPause.transform.GetChild(0).GetChild(0).gameObject.activeSelf);
        Assert.Equal(GameData.BackAndroid.PlayGamePause, Data.backAndroid);
        // A second Escape reads PlayGamePause, hides the pause panel and resets backAndroid to
        // Nothing.
        Escape();
        Assert.False(Manager.panelPause.activeSelf);
        Assert.Equal(GameData.BackAndroid.Nothing, Data.backAndroid);
    }

    [Fact]
    public void MusicSwitchesSaveSwapAndPauseAndTracksNeverRepeat()
    {
        AudioSource bg = AudioControl.Instance.audioBG;
        // The title settings button flips the saved music flag, so two taps bring it back to 1 and
        // leave the background source playing.
        EffectSetting.Instance.BtMusic();
        Assert.Equal((0, "musicOff"), (Pref(Data.music), EffectSetting.Instance.musicBt.sprite.name));
        EffectSetting.Instance.BtMusic();
        Assert.Equal((1, "musicOn", "playing"), (Pref(Data.music), EffectSetting.Instance.musicBt.sprite.name, bg.state));
        OpenStage(0);
        // The in-stage button writes the same pref key and pauses the source rather than stopping
        // it.
        Manager.BtMusic();
        Assert.Equal((0, "musicOff", "paused"), (Pref(Data.music), Manager.music.sprite.name, bg.state));
        EngineLoop.Run(40f);
        Manager.BtMusic();
        Assert.Equal("playing", bg.state);
        string last = bg.clip.name;
        // Each of the six 30-second runs must land on a clip name different from the one before,
        // so no track follows itself.
        for (int i = 0; i < 6; i++)
        {
            EngineLoop.Run(30f);
            Assert.NotEqual(last, bg.clip.name);
            last = bg.clip.name;
        }
    }

    [Fact]
    public void EffectsAndClicksSoundOnlyWithSoundOn()
    {
        AudioSource effect = AudioControl.Instance.GetComponent<AudioSource>();
        // Sound defaults to on, so a single tap saves 0 and shows the off sprite.
        EffectSetting.Instance.BtSound();
        Assert.Equal((0, "soundOff"), (Pref(Data.sound), EffectSetting.Instance.soudBt.sprite.name));
        OpenStage(0);
        // With sound off, the winning push and a click leave both the effect source and the click
        // source stopped.
        Moves("lD");
        Manager.AudioClick();
        Assert.Equal(("stopped", "stopped"), (effect.state, AudioControl.Instance.audioClick.state));
        Manager.BtSound();
        Assert.Equal((1, "soundOn"), (Pref(Data.sound), Manager.sound.sprite.name));
        // After sound is switched back on, the restarted stage is won again, and both the push
        // clip and the click play.
        Manager.RestartGame();
        Moves("dL");
        Manager.AudioClick();
        Assert.Equal(("push", "playing", "playing"), (effect.clip.name, effect.state, AudioControl.Instance.audioClick.state));
    }

    [Fact]
    public void ItemShopBuysWithEnoughGoldAndShowsTheNoticeOtherwise()
    {
        OpenStage(0);
        Manager.ShowShop();
        EngineLoop.Run(0.6f);
        Assert.Equal(GameData.BackAndroid.PlayGameShop, Data.backAndroid);
        // ButonInShop(true) shows the gold tab and hides items. false switches back so the Buy
        // buttons can be found.
        Manager.ButonInShop(true);
        Assert.True(Manager.PanelShopGold.gameObject.activeSelf && !Manager.PanelShopItem.gameObject.activeSelf);
        Manager.ButonInShop(false);
        // Buy0 takes 50 of the default 100 gold and adds one bomb to the default three, which
        // gives 4 bombs and 50 gold.
        GameObject.Find("Buy0").GetComponent<Button>().onClick.Invoke();
        Assert.Equal((4, "4", 50), (Pref(Data.numberBoom), Manager.numberBoom.text, Pref(Data.gold)));
        // The shop's coin text only catches up with the saved gold after about a second.
        EngineLoop.Run(1.1f);
        Assert.Equal("50", Manager.textCoinInShop.text);
        // Buy2 costs more than the 50 left, so hints stay at 1, gold stays at 50 and a
        // not-enough-gold notice is spawned under notgold.
        GameObject.Find("Buy2").GetComponent<Button>().onClick.Invoke();
        Assert.Equal((1, 50), (Pref(Data.numberHint), Pref(Data.gold)));
        Assert.Equal("textNotGold(Clone)", GameObject.Find("notgold").transform.GetChild(0).gameObject.name);
        Escape();
        Assert.False(Manager.PanelShop.gameObject.activeSelf);
    }

    [Fact]
    public void GoldIsCreditedOnlyWhenTheStorePays()
    {
        OpenStage(0);
        // Bundle 0 credits nothing while the test store does not pay, so gold stays at 100. With
        // paying on, bundle 1 takes it to 1300 and updates CoinOutShop. The finally turns paying
        // off again for later tests.
        Manager.SetBtGoldInShop(0);
        Assert.Equal(100, Pref(Data.gold));
        UnityPurchasing.PayFromTest(true);
        try
        {
            Manager.SetBtGoldInShop(1);
        }
        finally
        {
            UnityPurchasing.PayFromTest(false);
        }
        Assert.Equal((1300, "1300"), (Pref(Data.gold), GameObject.Find("CoinOutShop").GetComponent<Text>().text));
    }

    [Fact]
    public void GiftAppearsAfter180SecondsFollowsADragAndGoesAfter5Unclicked()
    {
        OpenStage(0);
        // No gift exists at 175 seconds, and one has spawned under GiftTrans 3 seconds later.
        EngineLoop.Run(175f);
        Assert.Null(GameObject.Find("giftbox(Clone)"));
        EngineLoop.Run(3f);
        GiftControl gift = GameObject.Find("GiftTrans").transform.GetChild(0).GetComponent<GiftControl>();
        // DragBox moves the box to the simulated touch position.
        Input.SetTouch(new Vector2(120f, -40f));
        gift.DragBox();
        Assert.Equal((120f, -40f), (gift.giftBoxtrans.position.x, gift.giftBoxtrans.position.y));
        // Left unclicked for 5 more seconds, the gift destroys itself, which Unity's overloaded ==
        // reports as null.
        EngineLoop.Run(5f);
        Assert.True(gift == null);
    }

    [Fact]
    public void GiftPaysEachOfItsWaysAndX3PaysThreeTimes()
    {
        OpenStage(0);
        var ways = new System.Collections.Generic.HashSet<int>();
        // Each 181-second run spawns one gift. The loop stops once all three payout ways have been
        // seen, with 20 tries as a cap.
        for (int n = 0; ways.Count < 3 && n < 20; n++)
        {
            EngineLoop.Run(181f);
            GiftControl gift = GameObject.Find("giftbox(Clone)").GetComponent<GiftControl>();
            int gold = Pref(Data.gold);
            gift.ClickGift();
            EngineLoop.Run(0.1f);
            // The one active entry of panelSelect tells which way this gift took. Way 2 is a spin
            // that needs 15 seconds to settle.
            int way = Array.FindIndex(gift.panelSelect, p => p.gameObject.activeSelf);
            if (way == 2)
            {
                gift.Spin();
                EngineLoop.Run(15f);
            }
            // A spin pays the coinNumber at the box with the halo sprite. Other ways pay the
            // number shown in their coin text, so a panel showing 40 pays 40, or 120 after GetX3.
            int coin = way == 2 ? gift.coinNumber[Array.FindIndex(gift.boxPanel2, b => b.sprite == gift.BoxHalo)] : int.Parse(gift.textCoin[way].text);
            if (way == 1)
            {
                gift.GetX3();
                EngineLoop.Run(0.1f);
                Assert.Equal((coin * 3).ToString(), gift.textX3.text);
                coin *= 3;
            }
            // Back takes the coins where the panel set GiftGet or GiftGetx3; the spin sets neither.
            if (way == 2)
                gift.Get();
            else
                Escape();
            // Gold must rise by exactly the prize, and the gift must be destroyed.
            Assert.Equal(gold + coin, Pref(Data.gold));
            Assert.True(gift == null);
            ways.Add(way);
        }
        Assert.Equal(3, ways.Count);
        EngineLoop.Run(181f);
        // NoWait removes a fresh gift at once.
        GameObject.Find("giftbox(Clone)").GetComponent<GiftControl>().NoWait();
        Assert.Null(GameObject.Find("giftbox(Clone)"));
    }

    [Fact]
    public void FifthStageEndBeforeARatingShowsThePromptThenTheEndPanel()
    {
        OpenStage(0);
        // checkRate at 4 makes this win the fifth stage end, so the rate panel appears in place of
        // the end panel. Closing it with Escape brings up the end panel and resets checkRate to 0.
        Data.checkRate = 4;
        Moves("lD");
        EngineLoop.Run(2f);
        Assert.True(Manager.panelRate.gameObject.activeSelf);
        Assert.False(Manager.panelEndGame.activeSelf);
        Escape();
        EngineLoop.Run(0.6f);
        Assert.False(Manager.panelRate.gameObject.activeSelf);
        Assert.False(Manager.panelPause.activeSelf);
        Assert.True(Manager.panelEndGame.transform.GetChild(0).GetChild(0).gameObject.activeSelf);
        Assert.Equal(0, Data.checkRate);
    }
}
