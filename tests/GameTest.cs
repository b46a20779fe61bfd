// Starts the game as the example does, on a fresh engine: the title scene from the example's builders,
// then two seconds of frames for the splash interstitial and its pop-up.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
    protected readonly string startOutput;

    protected GameTest()
    {
        EngineLoop.Reset();
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(7);
        Scenes.Register();
        startOutput = Output(() =>
        {
            SceneManager.LoadSceneAsync(1);
            EngineLoop.Run(2f);
        });
    }

    protected static GameData Data => GameData.Instance;
    protected static GameManager Manager => GameManager.Instance;
    protected static GameSetup Player => Manager.character[0].GetComponent<GameSetup>();

    protected static int Pref(string key) => PlayerPrefs.GetInt(key);

    protected static string Output(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    protected static void Escape()
    {
        Input.keyDown = KeyCode.Escape;
        EngineLoop.Step();
    }

    protected static void OpenStage(int i)
    {
        PlayGame.Instance.Play();
        PlayGame.Instance.OpenStage(i);
        EngineLoop.Run(0.1f);
    }

    // u, d, l, r as the direction buttons, a frame after each.
    protected static void Moves(string moves)
    {
        foreach (char m in moves)
        {
            GameControl.Instance.ButtonMove("udlr".IndexOf(char.ToLower(m)));
            EngineLoop.Step();
        }
    }

    protected static GameSetup Cell(System.Collections.Generic.List<GameObject> tiles, int x, int y) =>
        tiles.ConvertAll(t => t.GetComponent<GameSetup>()).Find(s => s.transX == x && s.transY == y);
}
