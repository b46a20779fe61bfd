/*
 * Holds the grid cell of a spawned stage object. When the object is tapped, it marks that cell as
 * the target of a boom or teleport skill. It stores the cell, itself and the chosen skill in
 * GameControl and GameManager, and places the skill icon over the tile.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameSetup : MonoBehaviour
{

    /// <summary>
    /// Grid coordinates set by GameManager when the object is spawned or reset. They are not world
    /// positions.
    /// </summary>
    public int transX;
    public int transY;
    private GameControl CcControl;
    private GameManager CcManager;

    void Start()
    {
        CcControl = GameControl.Instance;
        CcManager = GameManager.Instance;
    }
    /// <summary>
    /// Relies on Start having cached both managers. i = 0 selects the boom sprite and i = 1 the
    /// teleport sprite, while any other value keeps the current sprite.
    /// </summary>
    public void ClickButton(int i)
    {
        CcControl.posSkillX = transX;
        CcControl.posSkillY = transY;
        CcControl.gameObjectSkill = this;
        CcManager.skillImage.transform.position = transform.position;
        CcManager.skillImage.gameObject.SetActive(true);
        CcManager.buttonYes.interactable = true;
        if (i == 0)
        {
            CcManager.skillImage.sprite = CcManager.boom;
            // The icon first takes its sprite's native size and is then scaled by the stage scale,
            // so it matches the scaled tiles.
            CcManager.skillImage.SetNativeSize();
            CcManager.skillImage.transform.localScale = new Vector3(GameData.Instance.stageOpen.scale, GameData.Instance.stageOpen.scale, 1f);
        }
        if (i == 1)
        {
            CcManager.skillImage.sprite = CcManager.tele;
            CcManager.skillImage.SetNativeSize();
            CcManager.skillImage.transform.localScale = new Vector3(GameData.Instance.stageOpen.scale, GameData.Instance.stageOpen.scale, 1f);
        }
    }
}
