/*
 * Plays background music and sound effects from one object that survives scene loads, each gated
 * by a 0/1 flag stored in PlayerPrefs under a key taken from GameData. Background tracks chain
 * through a DOTween tween on this transform that lasts one clip length and then starts another
 * randomly picked track. Pausing the music pauses that tween too.
 */
using UnityEngine;
using DG.Tweening;

public class AudioControl : MonoBehaviour {

    public AudioClip[] clipBG;
    public AudioClip boom;
    public AudioClip click;
    public AudioClip exhale;
    public AudioClip gift_appear;
    public AudioClip hint;
    public AudioClip item_collect;
    public AudioClip push;
    public AudioClip spin;
    public AudioClip tele;
    public AudioClip win;
    
    public static AudioControl Instance;

    private AudioSource audioEffect;
     public AudioSource audioBG;
     public AudioSource audioClick;
     public AudioSource audioGift;
     /// <summary>
     /// Filled in Start from every AudioSource on audioGift's GameObject; index 0 plays the collect
     /// sound and index 1 the spin sound, so at least two are needed.
     /// </summary>
     private AudioSource[] audioReward;

    /// <summary>
    /// Index into clipBG of the next track; Logic only yields 0 to 2, so clipBG needs at least
    /// three clips.
    /// </summary>
    private int clipIndex = 0;

    public void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    void Start()
    {
        print("audio");
        audioEffect = GetComponent<AudioSource>();
        audioReward = audioGift.GetComponents<AudioSource>();
    }


    public void SetAudioBG()
    {
        if(PlayerPrefs.GetInt(GameData.Instance.music) == 0)
        {
            return;
        }
        // Killing earlier tweens on this transform keeps a single track timer, so repeated calls
        // do not stack several OnComplete callbacks.
        transform.DOKill();
        audioBG.clip = clipBG[clipIndex];
        audioBG.volume = 0.7f;
        audioBG.Play();
        audioBG.loop = false;
        float time = clipBG[clipIndex].length;
        // The tween serves only as a timer lasting exactly the clip length; its completion calls
        // this method again for the next track.
        transform.DOLocalMoveX(0, time).OnComplete(() =>
        {
            SetAudioBG();
        });
        clipIndex = Logic();
    }
    
    private int Logic()
    {
        // Random.Range with int arguments excludes the upper bound, so rd is 0, 1 or 2; a draw
        // equal to the current index retries until it differs, e.g. with clipIndex 1 the result is
        // 0 or 2.
        int rd = Random.Range(0, 3);
        if (rd == clipIndex)
        {
            return Logic();
        }
        return rd;
    }

    public void SetAudioEffect(AudioClip a, float volume = 1, bool loop = false)
    {
        if (PlayerPrefs.GetInt(GameData.Instance.sound) == 1)
        {
            audioEffect.clip = a;
            audioEffect.volume = volume;
            audioEffect.loop = loop;
            audioEffect.Play();
        }
        
    }
    public void SetAudioClick(float volume = 1, bool loop = false)
    {
        if (PlayerPrefs.GetInt(GameData.Instance.sound) == 1)
        {
            audioClick.clip = click;
            audioClick.volume = volume;
            audioClick.loop = loop;
            audioClick.Play();
        }
    }
    
    public void AudioClick()
    {
        SetAudioClick();
    }
    
    public void SetAudioGift(AudioClip a, float volume = 1, bool loop = false)
    {
        if (PlayerPrefs.GetInt(GameData.Instance.sound) == 1)
        {
            audioGift.clip = a;
            audioGift.volume = volume;
            audioGift.loop = loop;
            audioGift.Play();
        }
    }

    public void DisableAudioEffect()
    {
       
            audioEffect.Stop();
        
    }

    public void SetaudioSpin()
    {
        audioReward[1].Play();
    }
    public void SetAuioCollect()
    {
        audioReward[0].Play();
    }

    public void PauseAudioBG()
    {
        transform.DOPause();
        
        audioBG.Pause();

        
    }

    public void PlayAudioBG()
    {
        transform.DOPlay();
        audioBG.UnPause();
    }

    
   

    
    
}
