/*
 * Handles the five-star rating pop-up: it lights the chosen stars, records a rating when enough
 * stars are chosen, and closes the pop-up. Closing the pop-up works in both the play scene and the
 * PlayGame scene. In the play scene it shows the end-of-stage panel that GameManager held back on
 * the fifth stage end.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameRate : MonoBehaviour
{
    public Image[] btStar;
    public Sprite starLight, starDark;
    private int numberStar;

    private void Start()
    {

    }
    /// <summary>
    /// k is the zero-based index of the tapped star. Stars 0 through k are lit and the rest go
    /// dark, so k = 2 lights three stars.
    /// </summary>
    public void ControlStar(int k)
    {
        numberStar = k;
        for (int i = 0; i < k + 1; i++)
        {
            btStar[i].sprite = starLight;
        }
        for (int i = k + 1; i < 5; i++)
        {
            btStar[i].sprite = starDark;
        }
    }
    public void RateLink()
    {
        // Only four or five stars (k of 3 or more) mark the game as rated and open the store page.
        if (numberStar > 2)
        {
            PlayerPrefs.SetInt(GameData.Instance.isRate, 1);
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.piecesmeat");
        }
        Later();
    }
    public void Later()
    {
        GameData.Instance.backAndroid = GameData.BackAndroid.Nothing;
        if (PlayGame.Instance != null)
            PlayGame.Instance.ClosePopUP(transform);
        if (GameControl.Instance != null)
        {
            // A checkRate of 5 means this pop-up replaced the end panel. The counter is reset, and
            // the panel and its star reveal are shown now.
            if (GameData.Instance.checkRate == 5)
            {
                GameData.Instance.checkRate = 0;
                GameManager.Instance.EndgameAds(GameManager.Instance.panelEndGame);
                GameManager.Instance.ClosePopUP(transform);
            }
        }

        if (PlayGame.Instance != null)
        {
            if (GameData.Instance.checkRateQuit == 2)
            {
                Application.Quit();
            }
        }

    }
}
