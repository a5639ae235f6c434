/*
 * Boots the game once: it keeps one persistent instance, applies saved preferences to
 * SettingsManager, the screen, the quality settings and the audio mixer, loads the localization
 * file for the chosen language, waits for the intro video to end and then opens the Menu scene.
 * Awake runs first and caches the scene's VideoPlayer. The Start coroutine then calls LoadSettings
 * before loading localization, because LoadSettings sets the language index that picks the file.
 * The static helpers map the system language to an index into SettingsManager.languages, which is
 * used only when no language preference is saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class StartupManager : MonoBehaviour
{
    public static StartupManager instance;

    public AudioMixer audioMixer;

    private UnityEngine.Video.VideoPlayer videoPlayer;

    private void Awake()
    {
        System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        // Confined keeps the pointer inside the game window without locking it in place.
        Cursor.lockState = CursorLockMode.Confined;

        // Singleton
        if(instance == null)
            instance = this;
        else if(instance != this)
            Destroy(gameObject);

        // Makes object not destroyable
        DontDestroyOnLoad(gameObject);

        // Get the video
        videoPlayer = FindObjectOfType<UnityEngine.Video.VideoPlayer>();
    }

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, so each yield null waits one frame.
    /// </summary>
    IEnumerator Start()
    {
        // Loads settings and localization
        LoadSettings();
        // The file name joins a fixed prefix with the name stored at languageIndex in
        // SettingsManager.languages.
        LocalizationManager.instance.LoadLocalizedText("localizedText_" + SettingsManager.languages[SettingsManager.instance.languageIndex]);
        while(!LocalizationManager.instance.isReady)
            yield return null;

        // Pauses the game until the video is finished
        while(!videoPlayer.isPrepared)
            yield return null;
        // The video is checked for being prepared first because isPlaying can still be false
        // before that, which would end this wait too early.
        while(videoPlayer.isPlaying)
            yield return null;

        // Goes to the Menu
        SceneManager.LoadScene("Menu");
    }

    /// <summary>
    /// Each name returned here must equal an entry in SettingsManager.languages for LanguageIndex
    /// to find it; English and every unlisted system language yield "English".
    /// </summary>
    public static string GetLanguageSystem()
    {
        switch(Application.systemLanguage)
        {
            case SystemLanguage.English:
                return "English";
            case SystemLanguage.Finnish:
                return "Suomi";
            case SystemLanguage.Norwegian:
                return "Norsk";
            case SystemLanguage.Estonian:
                return "Eesti";
            case SystemLanguage.Arabic:
                return "Arabic";
            case SystemLanguage.Dutch:
                return "Nederlands";
            case SystemLanguage.Swedish:
                return "Svenska";
            case SystemLanguage.ChineseSimplified:
                return "Chinese (Simplified)";
            case SystemLanguage.Spanish:
                return "Español";
            case SystemLanguage.German:
                return "Deutsch";
            case SystemLanguage.Portuguese:
                return "Português";
            case SystemLanguage.Russian:
                return "Русский";
            default:
                return "English";
        }
    }

    /// <summary>
    /// Searches by exact string match; a name that is not found returns 0, so the first listed
    /// language is the fallback.
    /// </summary>
    public static int LanguageIndex(string s)
    {
        for(int i = 0; i < SettingsManager.languages.Length; i++)
        {
            if(SettingsManager.languages[i] == s)
                return i;
        }
        return 0;
    }

    // Load PlayerPrefs (saved settings in the system)
    void LoadSettings()
    {
        // Load video settings
        SettingsManager.instance.fullscreen = PlayerPrefs.GetInt("fullscreen", Screen.fullScreen ? 0 : 1) == 0;
        // The stored flag is inverted, with 0 meaning fullscreen; the default stores 0 when the
        // window is already fullscreen, so with no saved value the current mode is kept.
        Screen.fullScreen = SettingsManager.instance.fullscreen;
        bool resolutionFound = false;
        int index = 0;
        // Each preset is a "widthxheight" string, and index counts presets up to the one matching
        // the monitor's current resolution, e.g. a match on the third entry stores 2.
        foreach(string resolution in SettingsManager.resolutions)
        {
            string[] size = resolution.Split('x');
            int[] values = new int[] {int.Parse(size[0]), int.Parse(size[1])};
            if(Screen.currentResolution.width == values[0] && Screen.currentResolution.height == values[1]) // If system's resolution is found in the preset resolutions
            {
                resolutionFound = true;
                SettingsManager.instance.resolutionIndex = index;
                break;
            }
            index++;
        }
        // When no preset matches, the screen switches to the size of the first preset and keeps
        // its current fullscreen mode.
        if(!resolutionFound)
        {
            string[] size = SettingsManager.resolutions[0].Split('x');
            Screen.SetResolution(int.Parse(size[0]), int.Parse(size[1]), Screen.fullScreen);
        }

        // Language settings
        SettingsManager.instance.languageIndex = PlayerPrefs.GetInt("language", LanguageIndex(GetLanguageSystem()));

        // Sound settings
        audioMixer.SetFloat("musicVolume", PlayerPrefs.GetFloat("musicVolume", -5));
        // Both mixer parameters default to -5 when no volume has been saved.
        audioMixer.SetFloat("soundVolume", PlayerPrefs.GetFloat("soundVolume", -5));

        // Controls
        SettingsManager.instance.mouseSensitivy = PlayerPrefs.GetFloat("mouseSensitivy", .5f);
        // Booleans are saved as ints with 1 meaning on; inversion defaults off and smoothing
        // defaults on.
        SettingsManager.instance.mouseInvertion = PlayerPrefs.GetInt("mouseInvertion", 0) == 1;
        SettingsManager.instance.smoothenMouse = PlayerPrefs.GetInt("smoothenMouse", 1) == 1;

        // Game settings
        SettingsManager.instance.subtitles = PlayerPrefs.GetInt("subtitles", 1) == 1;
        SettingsManager.instance.toggleRun = PlayerPrefs.GetInt("toggleRun", 0) == 1;
        SettingsManager.instance.displayPoints = PlayerPrefs.GetInt("displayPoints", 1) == 1;
        SettingsManager.instance.pointSounds = PlayerPrefs.GetInt("pointSounds", 1) == 1;

        // Graphics settings
        Application.targetFrameRate = PlayerPrefs.GetInt("targetFPS", 60);
        SettingsManager.instance.vsync = PlayerPrefs.GetInt("vsync", 0) == 1;
        // A vSyncCount of 1 waits for every vertical blank, and 0 turns syncing off.
        QualitySettings.vSyncCount = SettingsManager.instance.vsync ? 1 : 0;
        SettingsManager.instance.textures = PlayerPrefs.GetInt("textures", 3);
        SettingsManager.instance.shadows = PlayerPrefs.GetInt("shadows", 3);
        // Texture setting 3 means full size, since the limit |3-3| = 0 keeps every mip level,
        // while setting 0 gives a limit of 3 and drops the three largest mip levels.
        QualitySettings.masterTextureLimit = Mathf.Abs(SettingsManager.instance.textures - 3);
        // Shadow level 0 disables shadows, levels 1 to 3 allow only hard shadows and level 4
        // allows all; the default of 3 gives hard shadows at High resolution.
        QualitySettings.shadows = SettingsManager.instance.shadows == 0 ? ShadowQuality.Disable : SettingsManager.instance.shadows != 4 ? ShadowQuality.HardOnly : ShadowQuality.All;
        // Resolution follows the same level: 0 and 1 give Low, 2 gives Medium, 3 gives High and
        // any other value gives VeryHigh.
        QualitySettings.shadowResolution = SettingsManager.instance.shadows <= 1 ? ShadowResolution.Low : SettingsManager.instance.shadows == 2 ? ShadowResolution.Medium : SettingsManager.instance.shadows == 3 ? ShadowResolution.High : ShadowResolution.VeryHigh;
        SettingsManager.instance.antialiasing = PlayerPrefs.GetInt("antialiasing", 2);
        SettingsManager.instance.ambientOcclusion = PlayerPrefs.GetInt("ambientOcclusion", 0) == 1;
        SettingsManager.instance.vignet = PlayerPrefs.GetInt("vignet", 1) == 1;
        SettingsManager.instance.bloom = PlayerPrefs.GetInt("bloom", 0) == 1;
        SettingsManager.instance.motionBlur = PlayerPrefs.GetInt("motionBlur", 0) == 1;
        // A saved value above 0 stores one plus the current quality level, e.g. 3 at quality level
        // 2; otherwise the stored value is 0.
        SettingsManager.instance.volumetricLights = PlayerPrefs.GetInt("volumetricLights", 0) > 0 ? 1 + QualitySettings.GetQualityLevel() : 0;
    }

    void SaveSettings() {}
}
