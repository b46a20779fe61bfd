/*
 * Animates a settings panel open and closed and toggles the music and sound flags stored in
 * PlayerPrefs. Effect flips isOn and runs EffectOn or EffectOff, which fill or empty the
 * background image over 0.5 seconds, rotate the settings button, record the Android back-button
 * state in GameData and refresh the button sprites. The music button also starts, resumes or
 * pauses background music through AudioControl.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Polymer;


public class EffectSetting : MonoBehaviour {

    public static EffectSetting Instance;
    
    public bool isOn;
    public Image BgEffect;
    public Transform InBtSetting;
    public GameObject btAudio;

    public Sprite[] spriteBg;
    public Sprite[] soundSprite; 
    public Sprite[] musicSprite;

    public Image soudBt;
    public Image musicBt;

    /// <summary>
    /// Blocks Effect while an open or close animation runs; each animation's OnComplete sets it
    /// back to true.
    /// </summary>
    private bool isClick = true;

    private void Awake()
    {
        Instance = this;
    }


    void Start () {
        btAudio.SetActive(false);
        BgEffect.fillAmount = 0;
    }

    void SetUp()
    {
        int checkMusic = PlayerPrefs.GetInt(GameData.Instance.music);
        int checkSound = PlayerPrefs.GetInt(GameData.Instance.sound);
        // Flags are used directly as sprite indices, so they must be 0 or 1; BtMusic and BtSound
        // only write those values.
        musicBt.sprite = musicSprite[checkMusic];
        soudBt.sprite = soundSprite[checkSound];
        // Background index equals sound times 2 plus music; for example sound 1 and music 0 picks
        // spriteBg[2].
        if (checkSound == 0 && checkMusic == 0)
        {
            BgEffect.sprite = spriteBg[0];
        }
        else if (checkSound == 0 && checkMusic == 1)
        {
            BgEffect.sprite = spriteBg[1];
        }
        else if (checkSound == 1 && checkMusic == 0)
        {
            BgEffect.sprite = spriteBg[2];
        }
        else if (checkSound == 1 && checkMusic == 1)
        {
            BgEffect.sprite = spriteBg[3];
        }
    }

    void EffectOn()
    {
        GameData.Instance.backAndroid = GameData.BackAndroid.StartGameSetting;
        SetUp();
        BgEffect.DOFillAmount(1, 0.5f).OnComplete(() =>
        {
            btAudio.SetActive(true);
            isClick = true;
        });
        // This quaternion is a half turn about z; EffectOff's (0, 0, 0, 1) is the identity,
        // turning the button back.
        InBtSetting.DOLocalRotateQuaternion(new Quaternion(0, 0, -1, 0), 0.5f);
       
    }

    public void EffectOff()
    {
        GameData.Instance.backAndroid = GameData.BackAndroid.Nothing;
        SetUp();
        btAudio.SetActive(false);
        BgEffect.DOFillAmount(0, 0.5f).OnComplete(() =>
        {
            isClick = true;
        });
        InBtSetting.DOLocalRotateQuaternion(new Quaternion(0, 0, 0,1), 0.5f);
       
    }

    public void Effect()
    {
        if (isClick)
        {
            isOn = !isOn;
            isClick = false;
            if (isOn)
            {
               
                EffectOn();
            }
            else
            {
                EffectOff();
            }
        }
    }


    public void BtMusic()
    {
        if(PlayerPrefs.GetInt(GameData.Instance.music) == 0)
        {
            // The flag is set before SetAudioBG is called, because that method returns at once
            // while the stored music flag is 0.
            PlayerPrefs.SetInt(GameData.Instance.music,1);
            // A non-null clip means music was started earlier and only paused, so it resumes along
            // with its timer tween instead of picking a new track.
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
            PlayerPrefs.SetInt(GameData.Instance.music,0);
            AudioControl.Instance.PauseAudioBG();
        }
        musicBt.sprite = musicSprite[PlayerPrefs.GetInt(GameData.Instance.music)];

    }
    public void BtSound()
    {
        if(PlayerPrefs.GetInt(GameData.Instance.sound)== 0)
        {
            PlayerPrefs.SetInt(GameData.Instance.sound, 1);
        }
        else
        {
            PlayerPrefs.SetInt(GameData.Instance.sound, 0);
        }
        soudBt.sprite = soundSprite[PlayerPrefs.GetInt(GameData.Instance.sound)];
    }
}
