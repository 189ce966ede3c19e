using UnityEngine;

/// <summary>
/// The player's options in PlayerPrefs: music and sound-effect volume (in slider units, 0 to
/// AudioEventManager.MaxVolumeValue), dialogue typing sound, screen mode and resolution width.
/// </summary>
public static class PlayerSettingsKeys
{
    private const string BGMVolumeKey = "settings-bgm-volume";
    private const string SEVolumeKey = "settings-se-volume";
    private const string DialogueSoundKey = "settings-dialogue-sound";
    private const string FullScreenKey = "settings-full-screen";
    private const string ResolutionWidthKey = "settings-resolution-width";

    /// <summary>
    /// On until the player turns it off.
    /// </summary>
    public static bool IsDialogueSoundEnabled
    {
        get { return !PlayerPrefs.HasKey(DialogueSoundKey) || PlayerPrefs.GetInt(DialogueSoundKey) == 1; }
    }

    /// <summary>
    /// Applies the saved music volume to the mixer; without a saved value the mixer keeps its own.
    /// </summary>
    public static void LoadBGMVolumeSettings()
    {
        if (PlayerPrefs.HasKey(BGMVolumeKey))
        {
            AudioEventManager.Instance.MusicVolumeChanged(PlayerPrefs.GetFloat(BGMVolumeKey));
        }
    }

    public static void LoadSEVolumeSettings()
    {
        if (PlayerPrefs.HasKey(SEVolumeKey))
        {
            AudioEventManager.Instance.SFXVolumeChanged(PlayerPrefs.GetFloat(SEVolumeKey));
        }
    }

    public static void SaveBGMVolume(float volume)
    {
        PlayerPrefs.SetFloat(BGMVolumeKey, volume);
    }

    public static void SaveSEVolume(float volume)
    {
        PlayerPrefs.SetFloat(SEVolumeKey, volume);
    }

    public static void SaveDialogueSEEnable(bool enabled)
    {
        PlayerPrefs.SetInt(DialogueSoundKey, enabled ? 1 : 0);
    }

    public static void SaveScreenMode(bool fullScreen)
    {
        PlayerPrefs.SetInt(FullScreenKey, fullScreen ? 1 : 0);
    }

    public static void SaveScreenResolution(int width)
    {
        PlayerPrefs.SetInt(ResolutionWidthKey, width);
    }
}
