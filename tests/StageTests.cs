/*
 * Checks core stage play: building the grid, moving and pushing with move counting, star scoring,
 * saving the best result, restart, moving to the next stage, and the bomb, teleport and hint
 * skills. Moves takes a string of direction letters. The results are read from HUD texts,
 * PlayerPrefs and Cell lookups by grid coordinates. Stages beyond the unlocked ones need lockStage
 * raised before OpenStage.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StageTests : GameTest
{
    [Fact]
    public void StageBuildsItsTilesAndHudAndStartsTheMusic()
    {
        // Stage index 2 is unlocked first so that OpenStage builds it.
        PlayerPrefs.SetInt(Data.lockStage, 2);
        OpenStage(2);
        // Every wall, floor, box and character tile must sit at its grid coordinates times 60
        // units.
        foreach (GameSetup tile in Manager.wall.Concat(Manager.caro).Concat(Manager.box).Concat(Manager.character).Select(g => g.GetComponent<GameSetup>()))
        {
            Assert.Equal((tile.transX * 60f, tile.transY * 60f), (tile.transform.localPosition.x, tile.transform.localPosition.y));
        }
        // The HUD shows the one-based stage number 3, its target 4 and zero moves. The item counts
        // are the defaults 3, 3 and 1.
        Assert.Equal(("3", "4", "0"), (Manager.stage.text, Manager.target.text, Manager.moves.text));
        Assert.Equal(("3", "3", "1"), (Manager.numberBoom.text, Manager.numberTele.text, Manager.numberHint.text));
        Assert.NotNull(Manager.PanelShopItem.GetChild(2).GetChild(2).GetComponent<UnityEngine.UI.Button>());
        Assert.Equal(("bg1", "playing"), (AudioControl.Instance.audioBG.clip.name, AudioControl.Instance.audioBG.state));
    }

    [Fact]
    public void MovesPushesAndTheWinSavesTheStageAndShowsTheEndPanel()
    {
        OpenStage(0);
        // The step right is blocked, so the counter stays at 0.
        Moves("r");
        Assert.Equal("0", Manager.moves.text);
        Moves("lD");
        Assert.Equal("2", Manager.moves.text);
        Assert.Equal("boxInPoint", Manager.box[0].GetComponent<UnityEngine.UI.Image>().sprite.name);
        // A win in 2 moves saves 3 stars and best move 2, and raises lockStage to 1.
        Assert.Equal((3, 2, 1), (Pref(Data.starInStage + 0), Pref(Data.bestMoveInStage + 0), Pref(Data.lockStage)));
        // After 4 seconds the end panel shows stage 1, 2 moves, best 2 and every star at full
        // scale.
        EngineLoop.Run(4f);
        Assert.True(Manager.panelEndGame.transform.GetChild(0).GetChild(0).gameObject.activeSelf);
        Assert.Equal(("1", "2", "2"), (Manager.textStage.text, Manager.textMove.text, Manager.textBestMove.text));
        Assert.All(Manager.starEndGame, s => Assert.Equal(1f, s.localScale.x));
    }

    [Fact]
    public void PushIntoAWallOrASecondBoxIsRefusedAndCountsNoMove()
    {
        PlayerPrefs.SetInt(Data.lockStage, 1);
        OpenStage(1);
        // The push right is refused, so the count stays 0 and the player stays at x 1. Of the five
        // letters in "drrUU", four count as moves. The box at 3,1 is left in place.
        Moves("R");
        Assert.Equal(("0", 1), (Manager.moves.text, Player.transX));
        Moves("drrUU");
        Assert.Equal(("4", 3, 2), (Manager.moves.text, Player.transX, Player.transY));
        Assert.NotNull(Cell(Manager.box, 3, 1));
    }

    [Fact]
    public void StarsFallAsMovesPassMaxTarget()
    {
        OpenStage(0);
        // Stars stay at 3 for the first two moves and then drop one every two moves, reaching 1
        // after six.
        int[] stars = { 3, 3, 2, 2, 1, 1 };
        for (int i = 0; i < stars.Length; i++)
        {
            Moves(i % 2 == 0 ? "d" : "u");
            Assert.Equal(stars[i], GameControl.Instance.numberStar);
        }
        // After the 0.4-second animation only the first HUD star is still at full scale.
        EngineLoop.Run(0.4f);
        Assert.Equal(new[] { 1f, 0f, 0f }, Manager.star.Select(s => s.transform.localScale.x));
    }

    [Fact]
    public void ReplaysKeepTheHigherStarAndLowerBestMoveAndUnlockTheNextStageOnce()
    {
        OpenStage(0);
        string[] wins = { "dulD", "lD", "dulD" };
        // Each tuple is (stars, best move, lockStage). The 4-move win saves 2 and 4. The 2-move
        // win raises stars to 3 and lowers best to 2. The later 4-move win lowers neither, and
        // lockStage stays at 1.
        var saved = new[] { (2, 4, 1), (3, 2, 1), (3, 2, 1) };
        for (int i = 0; i < wins.Length; i++)
        {
            Manager.RestartGame();
            Moves(wins[i]);
            Assert.Equal(saved[i], (Pref(Data.starInStage + 0), Pref(Data.bestMoveInStage + 0), Pref(Data.lockStage)));
        }
    }

    [Fact]
    public void RestartPutsBoxesAndPlayerBackAndShutsThePanels()
    {
        OpenStage(0);
        // Restart after moves and a pause puts the player back at 3,1 and the box at 2,2. It also
        // zeroes moves, refills the three stars and closes both panels.
        Moves("dLr");
        Manager.PauseGameAds();
        Manager.RestartGame();
        EngineLoop.Run(0.4f);
        Assert.Equal((3, 1, "0"), (Player.transX, Player.transY, Manager.moves.text));
        Assert.NotNull(Cell(Manager.box, 2, 2));
        Assert.Equal(3, GameControl.Instance.numberStar);
        Assert.All(Manager.star, s => Assert.Equal(1f, s.transform.localScale.x));
        Assert.False(Manager.panelPause.activeSelf || Manager.panelEndGame.activeSelf);
    }

    [Fact]
    public void NextGameBuildsTheNextStageAndExitKeepsOneOfEachSingleton()
    {
        // The GameData held before play must be the same instance after the round trip back to the
        // title.
        GameData data = Data;
        OpenStage(0);
        Moves("lD");
        EngineLoop.Run(4f);
        // NextGame after the win builds stage 2, which has two boxes.
        Manager.NextGame();
        EngineLoop.Run(0.1f);
        Assert.Equal(("2", 2), (Manager.stage.text, Manager.box.Count));
        Manager.ExitGame();
        EngineLoop.Run(0.1f);
        Assert.True(PlayGame.Instance != null);
        Assert.Same(data, Data);
        // After leaving the stage, exactly one object of each of these types remains.
        Assert.Single(Object.FindObjectsOfType<GameData>());
        Assert.Single(Object.FindObjectsOfType<AudioControl>());
        Assert.Single(Object.FindObjectsOfType<GoogleMobileAdsDemoScript>());
        Assert.Single(Object.FindObjectsOfType<IAPmanager>());
    }

    [Fact]
    public void BoomRemovesTheChosenWallAndSpendsOne()
    {
        OpenStage(0);
        // Skill 0 is the bomb. Yes stays disabled until a wall is chosen.
        GameControl.Instance.ChooseSkill(0);
        Assert.False(Manager.buttonYes.interactable);
        GameSetup wall = Cell(Manager.wall, 4, 1);
        wall.ClickButton(0);
        Manager.buttonYes.onClick.Invoke();
        // Yes destroys the wall, so the step right that was blocked before now succeeds, and 3
        // bombs drop to 2.
        Assert.True(wall == null);
        Moves("r");
        Assert.Equal((4, "2"), (Player.transX, Manager.numberBoom.text));
        Assert.Equal(2, Pref(Data.numberBoom));
        Assert.False(Manager.panelYesNo.gameObject.activeSelf);
    }

    [Fact]
    public void BoomCancelledOrWithNoneLeftSpendsNothing()
    {
        OpenStage(0);
        GameControl.Instance.ChooseSkill(0);
        Cell(Manager.wall, 4, 1).ClickButton(0);
        // No closes the dialog without spending. With 0 bombs, choosing the skill opens no dialog.
        Manager.buttonNo.onClick.Invoke();
        Assert.False(Manager.panelYesNo.gameObject.activeSelf);
        Assert.Equal(3, Pref(Data.numberBoom));
        Assert.NotNull(Cell(Manager.wall, 4, 1));
        PlayerPrefs.SetInt(Data.numberBoom, 0);
        GameControl.Instance.ChooseSkill(0);
        Assert.False(Manager.panelYesNo.gameObject.activeSelf);
        Assert.Equal(0, Pref(Data.numberBoom));
    }

    [Fact]
    public void TeleportMovesThePlayerToTheChosenFloorCellAndSpendsOne()
    {
        OpenStage(0);
        // Skill 1 teleports the player to the clicked floor cell at 1,3 and spends one of three.
        GameControl.Instance.ChooseSkill(1);
        Cell(Manager.caro, 1, 3).ClickButton(1);
        Manager.buttonYes.onClick.Invoke();
        Assert.Equal((1, 3), (Player.transX, Player.transY));
        Assert.Equal((2, "2"), (Pref(Data.numberTele), Manager.numberTele.text));
    }

    [Fact]
    public void HintReplaysTheSolutionFromTheStartAndWins()
    {
        OpenStage(0);
        // Hint restarts the stage from its start: after one step, the replay ends at 2 moves
        // rather than 3 and wins. It also spends the only hint.
        Moves("d");
        GameControl.Instance.Hint();
        Assert.Equal((0, "0"), (Pref(Data.numberHint), Manager.numberHint.text));
        EngineLoop.Run(1f);
        Assert.Equal(("2", 1), (Manager.moves.text, Pref(Data.lockStage)));
    }
}
