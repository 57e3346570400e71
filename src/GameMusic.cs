/*
 * Holds the music and sound on/off settings, read from PlayerPrefs in Awake (both default to on)
 * and written back whenever toggled. PlayBGM loops a background clip loaded from a GlobalData.MBG
 * path, and PlaySound plays a one-shot clip from a GlobalData.Sound path through NGUITools. UI
 * toggles call MusicClick and SoundClick, which route to the Open and Stop methods.
 */
using UnityEngine;

public class GameMusic : MonoBehaviour
{

    /// <summary>
    /// 当前音乐是否开启
    /// </summary>
    public bool IsMusic = false;

    /// <summary>
    /// 当前音效是否开启
    /// </summary>
    public bool IsSound = false;

    public MUSIC_BGM_TYPE CurMBG;

    private AudioClip MBG;
    public AudioSource MBGPlay;
    private AudioClip Sound;
    

    public UIToggle MusicToggle;
    public UIToggle SoundToggle;

    /// <summary>
    /// Set in Awake; the game controller calls GetInstance for music and sound.
    /// </summary>
    private static GameMusic Instance;
    public static GameMusic GetInstance() { if (Instance == null) Instance = new GameMusic(); return Instance; }
    void Awake()
    {
        Instance = this;

        IsMusic = PlayerPrefs.GetInt("Game_IsMusic", 1) == 1;

        IsSound = PlayerPrefs.GetInt("Game_IsSound", 1) == 1;
    }
    void Start()
    {

    }
    void Update()
    {

    }
    //////////////////////////////////////////////////////////////////////////
    /// BGM

    public void PlayBGM(MUSIC_BGM_TYPE t)
    {
        MBGPlay.loop = true;
        // When music is off, a clip is loaded and CurMBG recorded only if no clip is loaded yet;
        // nothing plays. If a clip already exists, neither the clip nor CurMBG changes.
        if (!IsMusic)
        {
            if (MBG == null)
            {

                MBG = Resources.Load(GlobalData.MBG + t.ToString()) as AudioClip;
                CurMBG = t;
            }
            return;
        }

        // The clip is reloaded only when the type changes or none is loaded yet; the same type
        // reuses the cached clip and restarts it.
        if (t != CurMBG || MBG == null)
        {
            MBG = Resources.Load(GlobalData.MBG + t.ToString()) as AudioClip;
        }

        MBGPlay.clip = MBG;
        MBGPlay.Play();
        CurMBG = t;
    }
    public void StopBGM()
    {
        IsMusic = false;
        PlayerPrefs.SetInt("Game_IsMusic", 0);
        MBGPlay.Stop();
    }
    public void OpenBGM()
    {
        IsMusic = true;
        PlayerPrefs.SetInt("Game_IsMusic", 1);
        // Resumes with whatever CurMBG was last recorded.
        PlayBGM(CurMBG);
    }

    /// <summary>
    /// 喇叭的打开与关闭
    /// </summary>

    public void PlaySound(string SoundName)
    {
        // The clip is loaded on every call. StopSound mutes by setting NGUITools.soundVolume to 0
        // rather than skipping playback.
        Sound = Resources.Load(GlobalData.Sound + SoundName) as AudioClip;
        NGUITools.PlaySound(Sound);

    }
    public void StopSound()
    {
        IsSound = false;
        PlayerPrefs.SetInt("Game_IsSound", 0);
        NGUITools.soundVolume = 0;
    }
    public void OpenSound()
    {
        IsSound = true;
        PlayerPrefs.SetInt("Game_IsSound", 1);
        NGUITools.soundVolume = 2;
    }

    public void MusicClick()
    {
        if (MusicToggle.value)
        {
            OpenBGM();
        }
        else
        {
            StopBGM();
        }
    }

    public void SoundClick()
    {
        if (SoundToggle.value)
        {
            OpenSound();
        }
        else
        {
            StopSound();
        }
    }
}
