using UnityEngine;

/// <summary>
/// The player's sound settings, kept in PlayerPrefs.
/// </summary>
public class SettingData
{
    public static readonly SettingData Instance = new SettingData();

    public bool BackgroundSound = true;
    public bool GameSound = true;

    // Drops the values read before, back to the defaults.
    public void ResetPrefs()
    {
        BackgroundSound = true;
        GameSound = true;
    }

    public void LoadSettings()
    {
        BackgroundSound = PlayerPrefs.GetInt("BackgroundSound", 1) != 0;
        GameSound = PlayerPrefs.GetInt("GameSound", 1) != 0;
    }
}

/// <summary>
/// What plays: the on/off flags and the background track; the sound itself is the device's.
/// </summary>
public class MusicMgr
{
    public static readonly MusicMgr Instance = new MusicMgr();

    public bool BgMusicOn;
    public bool EffectMusicOn;
    public string BackgroundTrack;

    public void SetBgMusicOnOff(bool on)
    {
        BgMusicOn = on;
    }

    public void SetEffectMusicOnOff(bool on)
    {
        EffectMusicOn = on;
    }

    public void PlayBackgroundLogin()
    {
        BackgroundTrack = BgMusicOn ? "login" : null;
    }
}
