/*
 * Runs the main menu: UI buttons, sliders and dropdowns call its public methods, which switch
 * panels through the sibling MenuComponents, push each choice into SettingsManager.instance and
 * the engine (QualitySettings, Screen, the audio mixer), and save it in PlayerPrefs under a
 * matching key. Key rebinding takes two steps: PrepareToRebind unbinds the action and remembers
 * its label, then Update polls every KeyCode each frame until one is pressed and writes it through
 * RebindKey. AskResetCampaign and AskResetArcade each show one section's confirm and cancel
 * objects while hiding the other's. Start fills the static instance and the components field, so
 * handlers that use components rely on it having run.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
    /// <summary>
    /// Null until Start runs; if several Menu objects exist, the last one to run Start holds it.
    /// </summary>
    public static Menu instance;
    private MenuComponents components;
    private AudioSource   audio;           // Using the audio component instead of AudioManager, because the volume cannot be modified from SettingsManger
    public AudioClip      buttonSound;     // Button sounds effects     
    public AudioClip      changeSound;     // Slider sounds effects     
    public Sprite[]       starSprites;     // Star sprites for arcade level statistic display

    /// <summary>
    /// Non-null only between PrepareToRebind and the next accepted key press; its GameObject name
    /// carries the action after an underscore, which RebindKey reads.
    /// </summary>
    private Text keyToRebind;              // Text field of the key

    private void Start()
    {
        instance = this;

        // Get components
        audio      = GetComponent<AudioSource>();
        components = GetComponent<MenuComponents>();

        Cursor.lockState = CursorLockMode.Confined;  // Confine cursor to the window
        Cursor.visible   = true;                     // Display cursor

        // timeScale is global and persists across scenes, so a value of 0 set earlier would
        // otherwise carry into the menu.
        Time.timeScale = 1.0f;                   // Ensure the time is unscaled
    }

    private void Update()
    {
        if (keyToRebind != null)
        {
            // Walks every KeyCode in enum order each frame while waiting and takes the first one
            // pressed down this frame.
            foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)))
            {
                // Escape cannot be bound; pressing it leaves the action unbound and keeps the wait
                // going.
                if (k == KeyCode.Escape)
                    continue;

                if (Input.GetKeyDown(k))
                {
                    PlayChangeSound();
                    // Component.name is the GameObject's name, so a label named "Key_Jump" rebinds
                    // the "Jump" action.
                    RebindKey(keyToRebind.name, k);
                    keyToRebind.text = k.ToString();
                    // Clearing the label ends the polling until the next PrepareToRebind.
                    keyToRebind = null;
                    break;
                }
            }
        }
    }

    public void PlayButtonSound()
    {
        // audio stays null when the object has no AudioSource, and the sound is then skipped.
        if (audio != null)
        {
            // Both sounds share one source, so starting one cuts off whichever is playing.
            audio.clip = buttonSound;
            audio.Play();
        }
    }

    public void PlayChangeSound()
    {
        if (audio != null)
        {
            audio.clip = changeSound;
            audio.Play();
        }
    }

    public void OpenCampaignTab()
    {
        components.SwitchPanel(components.campaignPanel);
    }

    public void OpenArcadeTab()
    {
        components.SwitchPanel(components.arcadePanel);
    }

    public void OpenSettingsTab()
    {
        components.SwitchPanel(components.settingsPanel);
    }

    public void OpenQuitTab()
    {
        components.SwitchPanel(components.quitPanel);
    }

    public void ChangeLanguage(int index)
    {
        // Calls that arrive before components exists or before it reports initialized are dropped,
        // so nothing is loaded or saved then.
        if (components != null && components.initialized)
        {
            SettingsManager.instance.languageIndex = index;
            // index must be valid for SettingsManager.languages; for example, an entry "en" gives
            // "localizedText_en".
            LocalizationManager.instance.LoadLocalizedText("localizedText_" + SettingsManager.languages[index]);
            PlayerPrefs.SetInt("language", index);
        }
    }

    public void ChangeSoundVolume(float value)
    {
        // Only an exact -30 is replaced with -80, the mixer's usual floor in decibels; any other
        // value, such as -12, is applied and stored unchanged.
        value = value == -30.0f ? -80.0f : value;

        StartupManager.instance.audioMixer.SetFloat("soundVolume", value);
        PlayerPrefs.SetFloat("soundVolume", value);
    }


    public void ChangeMouseSensitivy(float value)
    {
        SettingsManager.instance.mouseSensitivy = value;
        PlayerPrefs.SetFloat("mouseSensitivy", value);
    }

    public void ChangeMouseSmoothening(LocalizedMultiOptionButton button)
    {
        // Index 1 means on and any other index means off; the raw index is what gets stored.
        SettingsManager.instance.smoothenMouse = (button.index == 1);
        PlayerPrefs.SetInt("smoothenMouse", button.index);
    }

    public void ChangeMouseInvertion(LocalizedMultiOptionButton button)
    {
        SettingsManager.instance.mouseInvertion = (button.index == 1);
        PlayerPrefs.SetInt("mouseInvertion", button.index);
    }

    public void ChangeDisplayPoints(LocalizedMultiOptionButton button)
    {
        SettingsManager.instance.displayPoints = (button.index == 1);
        PlayerPrefs.SetInt("displayPoints", button.index);
    }

    public void ChangePointSounds(LocalizedMultiOptionButton button)
    {
        SettingsManager.instance.pointSounds = (button.index == 1);
        PlayerPrefs.SetInt("pointSounds", button.index);
    }

    public void ChangeToggleRun(LocalizedMultiOptionButton button)
    {
        SettingsManager.instance.toggleRun = (button.index == 1);
        PlayerPrefs.SetInt("toggleRun", button.index);
    }

    public void AskResetCampaign()
    {
        // Each section has three objects: the reset button, a confirm and a cancel. Asking for one
        // section also closes the other's confirmation.
        components.resetCampaign.SetActive(false);
        components.confirmResetCampaign.SetActive(true);
        components.cancelCampaignResetting.SetActive(true);

        components.resetArcade.SetActive(true);
        components.confirmResetArcade.SetActive(false);
        components.cancelArcadeResetting.SetActive(false);
    }

    public void AskResetArcade()
    {
        components.resetCampaign.SetActive(true);
        components.confirmResetCampaign.SetActive(false);
        components.cancelCampaignResetting.SetActive(false);

        components.resetArcade.SetActive(false);
        components.confirmResetArcade.SetActive(true);
        components.cancelArcadeResetting.SetActive(true);
    }

    public void CancelResetting()
    {
        components.resetCampaign.SetActive(true);
        components.confirmResetCampaign.SetActive(false);
        components.cancelCampaignResetting.SetActive(false);

        components.resetArcade.SetActive(true);
        components.confirmResetArcade.SetActive(false);
        components.cancelArcadeResetting.SetActive(false);
    }

    public void ResetCampaign()
    {
        Steam.instance.ResetCampaignProgress();
        // After the reset, both sections return to showing only their reset button.
        CancelResetting();
    }

    public void ResetArcade()
    {
        Steam.instance.ResetArcadeHighscore();
        CancelResetting();
    }

    public void SaveKeybindings()
    {
        SettingsManager.instance.keybindings.Save();
    }

    public void PrepareToRebind(Text text)
    {
        keyToRebind = text;
        // Binding None first leaves the action unbound while the label shows "..." and waits for a
        // key.
        RebindKey(keyToRebind.name, KeyCode.None);
        keyToRebind.text = "...";
    }

    private void RebindKey(string keyName, KeyCode key)
    {
        // The name must contain an underscore, with the action after it; an unmatched action name
        // changes nothing.
        string[] nameSplit = keyName.Split('_');

        switch (nameSplit[1])
        {
            case "Pickup":
                SettingsManager.instance.keybindings.pickup = key;
                break;
            case "Rotate":
                SettingsManager.instance.keybindings.rotate = key;
                break;
            case "MoveForward":
                SettingsManager.instance.keybindings.forward = key;
                break;
            case "MoveBackward":
                SettingsManager.instance.keybindings.backward = key;
                break;
            case "MoveLeft":
                SettingsManager.instance.keybindings.left = key;
                break;
            case "MoveRight":
                SettingsManager.instance.keybindings.right = key;
                break;
            case "Jump":
                SettingsManager.instance.keybindings.jump = key;
                break;
            case "Sprint":
                SettingsManager.instance.keybindings.sprint = key;
                break;
        }
    }

    public void SetFullScreen(LocalizedMultiOptionButton button)
    {
        // Here index 0 means fullscreen, the reverse of the on/off toggles where 1 means on.
        SettingsManager.instance.fullscreen = (button.index == 0);
        Screen.fullScreen = SettingsManager.instance.fullscreen;
        PlayerPrefs.SetInt("fullscreen", button.index);
    }

    public void ChangeResolution(int index)
    {
        if (components != null)
        {
            // An option text such as "1920x1080" splits to 1920 and 1080 and keeps the current
            // fullscreen mode; text that isn't two numbers around an 'x' makes Int32.Parse throw.
            string[] resolutionStr = components.resolution.options[index].text.Split('x');
            Screen.SetResolution(Int32.Parse(resolutionStr[0]), Int32.Parse(resolutionStr[1]), Screen.fullScreen);
        }
    }

    public void ChangeVSync(LocalizedMultiOptionButton button)
    {
        SettingsManager.instance.vsync = (button.index == 1);
        PlayerPrefs.SetInt("vsync", button.index);
        QualitySettings.vSyncCount = SettingsManager.instance.vsync ? 1 : 0;
    }

    public void SetTargetFPS(LocalizedMultiOptionButton button)
    {
        // Index 0 gives 30, 1 gives 60, 2 gives 144 and any other gives -1, the platform default.
        // The assigned rate is also the value saved.
        PlayerPrefs.SetInt("targetFPS", Application.targetFrameRate = (button.index == 0 ? 30 : (button.index == 1 ? 60 : (button.index == 2 ? 144 : -1))));
    }

    public void ChangeQuality(int index)
    {
        // SetQualityLevel overwrites the texture limit and shadow settings, so they are captured
        // here and restored afterward, keeping the player's separate texture and shadow choices.
        int textureLimit = QualitySettings.masterTextureLimit;
        ShadowQuality shadow = QualitySettings.shadows;
        ShadowResolution shadowRes = QualitySettings.shadowResolution;

        QualitySettings.SetQualityLevel(index, true);

        // Off (0) stays 0; otherwise the value follows the new level, so quality index 2 gives 3.
        // ChangeVolumetricLights uses the same 1 + level rule.
        SettingsManager.instance.volumetricLights = SettingsManager.instance.volumetricLights > 0 ? 1 + index : 0;

        QualitySettings.masterTextureLimit = textureLimit;
        QualitySettings.shadows = shadow;
        QualitySettings.shadowResolution = shadowRes;

        PlayerPrefs.SetInt("volumetricLights", SettingsManager.instance.volumetricLights);
        CameraEffectUpdater.instance.UpdateEffects();
    }

    public void ChangeTextures(LocalizedMultiOptionButton button)
    {
        SettingsManager.instance.textures = button.index;
        PlayerPrefs.SetInt("textures", button.index);
        // masterTextureLimit 0 is full resolution and each step halves it; index 3 gives 0, index
        // 0 gives 3, and index 4 would give 1.
        QualitySettings.masterTextureLimit = Mathf.Abs(button.index - 3);
    }

    public void ChangeShadows(LocalizedMultiOptionButton button)
    {
        SettingsManager.instance.shadows = button.index;
        PlayerPrefs.SetInt("shadows", button.index);
        // Index 0 disables shadows, 4 allows soft and hard, and 1 to 3 are hard only; resolution
        // is Low for 0 and 1, Medium for 2, High for 3 and VeryHigh above.
        QualitySettings.shadows = (button.index == 0 ? ShadowQuality.Disable : (button.index == 4 ? ShadowQuality.All : ShadowQuality.HardOnly));
        QualitySettings.shadowResolution = (button.index <= 1 ? ShadowResolution.Low : (button.index == 2 ? ShadowResolution.Medium : (button.index == 3 ? ShadowResolution.High : ShadowResolution.VeryHigh)));
    }

    public void ChangeVolumetricLights(LocalizedMultiOptionButton button)
    {
        // Turning it on reads the current quality dropdown, so level 1 stores 2.
        SettingsManager.instance.volumetricLights = (button.index == 1 ? 1 + components.qualityLevel.value : 0);
        PlayerPrefs.SetInt("volumetricLights", SettingsManager.instance.volumetricLights);
        CameraEffectUpdater.instance.UpdateEffects();
    }

    public void ChangeAntialiasing(LocalizedMultiOptionButton button)
    {
        SettingsManager.instance.antialiasing = button.index;
        PlayerPrefs.SetInt("antialiasing", button.index);
        // Every effect handler calls UpdateEffects after changing the setting, so the camera picks
        // up the new value.
        CameraEffectUpdater.instance.UpdateEffects();
    }

    public void ChangeAmbientOcclusion(LocalizedMultiOptionButton button)
    {
        SettingsManager.instance.ambientOcclusion = (button.index == 1);
        PlayerPrefs.SetInt("ambientOcclusion", button.index);
        CameraEffectUpdater.instance.UpdateEffects();
    }

    public void ChangeVignet(LocalizedMultiOptionButton button)
    {
        SettingsManager.instance.vignet = (button.index == 1);
        PlayerPrefs.SetInt("vignet", button.index);
        CameraEffectUpdater.instance.UpdateEffects();
    }

    public void ChangeBloom(LocalizedMultiOptionButton button)
    {
        SettingsManager.instance.bloom = (button.index == 1);
        PlayerPrefs.SetInt("bloom", button.index);
        CameraEffectUpdater.instance.UpdateEffects();
    }

    public void ChangeMotionBlur(LocalizedMultiOptionButton button)
    {
        SettingsManager.instance.motionBlur = (button.index == 1);
        PlayerPrefs.SetInt("motionBlur", button.index);
        CameraEffectUpdater.instance.UpdateEffects();
    }

    public void SelectLevel(string level)
    {
        // The coroutine runs on this component and stops if the menu object is destroyed before
        // loading finishes.
        StartCoroutine(Loading.LoadScene(level));
    }

    public void QuitApplication()
    {
        // Application.Quit has no effect inside the editor.
        Application.Quit();
    }

    /// <summary>
    /// Each social handler opens its fixed address in the system's default browser.
    /// </summary>
    public void OpenSocialCalbezo()
    {
        Application.OpenURL("http://www.calbezo.example/");
    }


    public void OpenSocialFacebook()
    {
        Application.OpenURL("https://www.facebook.com/Calbezo-000000000000000/");
    }

    public void OpenSocialYoutube()
    {
        Application.OpenURL("https://www.youtube.com/channel/UC0000000000000000000000");
    }

    public void OpenSocialTwitter()
    {
        Application.OpenURL("https://twitter.com/Calbezo");
    }
}
