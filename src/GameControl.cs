/*
 * Runs one stage of the box-pushing board that GameManager builds. After AddListObject caches the
 * player and the boxes, each direction moves the player one cell on the walkable floor list,
 * pushing a box when the cell beyond is free, then updates the move count, stars and box sprites
 * and checks for a win. A win stores stars, best moves and the next unlocked stage in PlayerPrefs
 * and opens the end panel. The boom removes a chosen wall and the teleport moves the player to a
 * chosen free cell, each spending one stored item, and the hint spends one and replays
 * GameManager's hint moves from the start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Plays a stage on the board that GameManager builds: moves and pushes, stars, the win, the skills
/// and the hint.
/// </summary>
public class GameControl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the other scripts reach this game through the static field.
    /// </summary>
    public static GameControl Instance;

    public GameObject panelHint;
    public int sizeCaro;
    public int posSkillX;
    public int posSkillY;
    /// <summary>
    /// The cell chosen for a skill, with its grid coordinates in posSkillX and posSkillY; ButtonYes
    /// reads all three.
    /// </summary>
    public GameSetup gameObjectSkill;
    public int numberStar = 3;

    private GameManager manager;
    private GameSetup player;
    /// <summary>
    /// Filled by AddListObject, which must run before any move, since Move reads player, boxes and
    /// manager.
    /// </summary>
    private List<GameSetup> boxes = new List<GameSetup>();
    private int numberMove;
    // -1 with no skill chosen, else 0 for the boom and 1 for the teleport, as in GameSetup.ClickButton.
    private int skill = -1;
    /// <summary>
    /// Index of the next hint step in GameManager's listHint.
    /// </summary>
    private int hintStep;

    // The direction buttons in order: up, down, left, right. Rows grow downward, so up is (0,-1).
    private readonly int[] moveX = { 0, 0, -1, 1 };
    private readonly int[] moveY = { -1, 1, 0, 0 };

    private void Awake()
    {
        Instance = this;
        // Read before GameManager.Start builds the board, so the scene that NextGame loads builds the next stage.
        DataJson.Instance.LoadJson(GameData.Instance.numberStage);
        DataJson.Instance.LoadDataOpen();
    }

    public void AddListObject()
    {
        manager = GameManager.Instance;
        // Only the first character object counts as the player.
        player = manager.character[0].GetComponent<GameSetup>();
        foreach (GameObject g in manager.box)
        {
            boxes.Add(g.GetComponent<GameSetup>());
        }
        SetBoxSprite();
    }

    public void ButtonMove(int i)
    {
        // panelHint covers the board while a hint plays and once the stage is won.
        if (!panelHint.activeSelf)
        {
            Move(moveX[i], moveY[i]);
        }
    }

    /// <summary>
    /// Example: the player at (2,3) presses right, so x=1, y=0 and the target is (3,3); a box there
    /// moves to (4,3) only if (4,3) is floor with no box on it. Walls block because their cells are
    /// absent from caro, and a blocked move returns before the counter changes.
    /// </summary>
    void Move(int x, int y)
    {
        int toX = player.transX + x;
        int toY = player.transY + y;
        if (Find(manager.caro, toX, toY) == null)
        {
            return;
        }
        GameSetup box = FindBox(toX, toY);
        if (box != null)
        {
            if (Find(manager.caro, toX + x, toY + y) == null || FindBox(toX + x, toY + y) != null)
            {
                return;
            }
            SetPosition(box, toX + x, toY + y);
            AudioControl.Instance.SetAudioEffect(AudioControl.Instance.push);
        }
        SetPosition(player, toX, toY);
        // Each successful step counts, pushes included.
        numberMove++;
        manager.moves.text = numberMove + string.Empty;
        SetStar();
        SetBoxSprite();
        CheckWin();
    }

    GameObject Find(List<GameObject> list, int x, int y)
    {
        // First object of the list at that cell, or null when there is none.
        return list.Find(g => g.GetComponent<GameSetup>().transX == x && g.GetComponent<GameSetup>().transY == y);
    }

    GameSetup FindBox(int x, int y)
    {
        return boxes.Find(b => b.transX == x && b.transY == y);
    }

    void SetPosition(GameSetup g, int x, int y)
    {
        manager.ResetPositionInStage(g, new GameData.PosObject(x, y));
    }

    void SetBoxSprite()
    {
        foreach (GameSetup b in boxes)
        {
            b.GetComponent<Image>().sprite = Find(manager.point, b.transX, b.transY) != null ? manager.boxInPoint : manager.boxOutPoint;
        }
    }

    void SetStar()
    {
        int maxTarget = GameData.Instance.stageOpen.maxTarget;
        // With maxTarget 10, up to 10 moves keep 3 stars, 11 to 20 give 2 and 21 or more give 1.
        // Stars only drop: each lost star shrinks the highest remaining one, e.g. going from 3 to
        // 2 shrinks star[2].
        int star = numberMove <= maxTarget ? 3 : numberMove <= maxTarget * 2 ? 2 : 1;
        while (numberStar > star)
        {
            numberStar--;
            manager.star[numberStar].transform.DOScale(Vector3.zero, 0.3f);
        }
    }

    void CheckWin()
    {
        // The stage is won only when every box stands on a point; with no boxes the check passes
        // at once.
        foreach (GameSetup b in boxes)
        {
            if (Find(manager.point, b.transX, b.transY) == null)
            {
                return;
            }
        }
        GameData data = GameData.Instance;
        // The per-stage keys join a prefix with the stage number.
        string star = data.starInStage + data.numberStage;
        string bestMove = data.bestMoveInStage + data.numberStage;
        if (numberStar > PlayerPrefs.GetInt(star))
        {
            PlayerPrefs.SetInt(star, numberStar);
        }
        // A best move of 0 means the stage was never won.
        if (PlayerPrefs.GetInt(bestMove) == 0 || numberMove < PlayerPrefs.GetInt(bestMove))
        {
            PlayerPrefs.SetInt(bestMove, numberMove);
        }
        // Winning the highest open stage opens the next one, e.g. winning stage 4 with lockStage 4
        // sets it to 5; winning an earlier stage leaves it unchanged.
        if (PlayerPrefs.GetInt(data.lockStage) <= data.numberStage)
        {
            PlayerPrefs.SetInt(data.lockStage, data.numberStage + 1);
        }
        // The end panel counts stages from 1.
        manager.textStage.text = string.Empty + (data.numberStage + 1);
        manager.textMove.text = numberMove + string.Empty;
        manager.textBestMove.text = PlayerPrefs.GetInt(bestMove) + string.Empty;
        manager.PopUpPanel(manager.panelEndGame);
    }

    public void ResetInStage()
    {
        // Puts the boxes and the player back on the stage's start cells and restores the count and
        // all three stars; walls removed by the boom stay removed.
        GameData.Stage stage = GameData.Instance.stageOpen;
        manager.ResetPositionInStage(boxes, stage.box);
        manager.ResetPositionInStage(player, stage.character);
        numberMove = 0;
        manager.moves.text = "0";
        numberStar = 3;
        foreach (Image s in manager.star)
        {
            SetUndoScaleStar(s.transform);
        }
        SetBoxSprite();
        panelHint.SetActive(false);
    }

    public void SetUndoScaleStar(Transform t)
    {
        // Kill first, so a shrink still running from SetStar cannot fight the grow back to full
        // size.
        t.DOKill();
        t.DOScale(Vector3.one, 0.3f);
    }

    /// <summary>
    /// 0 chooses the boom and 1 the teleport; the cell comes from GameSetup.ClickButton.
    /// </summary>
    public void ChooseSkill(int i)
    {
        // The panel opens only with at least one stored item of that kind.
        if (PlayerPrefs.GetInt(i == 0 ? GameData.Instance.numberBoom : GameData.Instance.numberTele) < 1)
        {
            return;
        }
        skill = i;
        manager.imagePanelSkill.sprite = i == 0 ? manager.boom1 : manager.tele1;
        // Yes starts disabled whenever the panel opens.
        manager.buttonYes.interactable = false;
        manager.panelYesNo.gameObject.SetActive(true);
    }

    public void ButtonYes()
    {
        GameObject target = gameObjectSkill.gameObject;
        // The boom acts only if the chosen object is in the wall list, and the teleport only if it
        // is walkable floor without a box; otherwise nothing is spent and the panel just closes.
        if (skill == 0 && manager.wall.Remove(target))
        {
            // The floor tile under the wall joins the walkable floor.
            GameObject floor = Find(manager.caro0, posSkillX, posSkillY);
            manager.caro0.Remove(floor);
            manager.caro.Add(floor);
            Destroy(target);
            UseSkill(GameData.Instance.numberBoom, manager.numberBoom, AudioControl.Instance.boom);
        }
        else if (skill == 1 && manager.caro.Contains(target) && FindBox(posSkillX, posSkillY) == null)
        {
            SetPosition(player, posSkillX, posSkillY);
            UseSkill(GameData.Instance.numberTele, manager.numberTele, AudioControl.Instance.tele);
        }
        ButtonNo();
    }

    public void ButtonNo()
    {
        skill = -1;
        manager.panelYesNo.gameObject.SetActive(false);
        manager.skillImage.gameObject.SetActive(false);
    }

    void UseSkill(string key, Text number, AudioClip clip)
    {
        // Spends one item and shows the new count.
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) - 1);
        number.text = PlayerPrefs.GetInt(key) + string.Empty;
        AudioControl.Instance.SetAudioEffect(clip);
    }

    public void Hint()
    {
        if (PlayerPrefs.GetInt(GameData.Instance.numberHint) < 1)
        {
            return;
        }
        UseSkill(GameData.Instance.numberHint, manager.numberHint, AudioControl.Instance.hint);
        // The hint replays from the stage's start, so the board is reset first, and panelHint
        // blocks the buttons while it plays.
        ResetInStage();
        panelHint.SetActive(true);
        hintStep = 0;
        // Each step runs 0.3 seconds after the previous one.
        Invoke("NextHint", 0.3f);
    }

    void NextHint()
    {
        // Each hint entry is one step as x, y. Move is called directly, so the panelHint check in
        // ButtonMove does not stop it; once all steps have played the chain ends and panelHint
        // stays active.
        if (hintStep < manager.listHint.Count)
        {
            Move(manager.listHint[hintStep][0], manager.listHint[hintStep][1]);
            hintStep++;
            Invoke("NextHint", 0.3f);
        }
    }
}
