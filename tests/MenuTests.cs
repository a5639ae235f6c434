/*
 * Drives the menu, startup and save files through the Scenes helpers. The tests cover startup
 * applying saved PlayerPrefs, texts in each language, every settings control with the key it
 * saves, key rebinding, panels and reset confirmations, level buttons and the Loading, Story,
 * Tutorial and Credits scenes, the Progress file's rules, and achievements. Shown reads a label's
 * text through the text scripts LocalizationManager has registered. Option builds a bare
 * LocalizedMultiOptionButton whose index the settings methods take as the chosen option. Several
 * tests call Reset and Scenes.Start again to check what survives a restart, since Reset keeps the
 * save folder.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Assets.Scripts.Managers;
using ArabicSupport;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Looked up on each use, because a restart creates a new Menu.
    /// </summary>
    static MenuComponents Components => Menu.instance.GetComponent<MenuComponents>();

    /// <summary>
    /// Takes the first registered text script with the key, skipping null entries such as destroyed
    /// scripts, and returns its Text.
    /// </summary>
    static string Shown(string key) =>
        LocalizationManager.instance.textScripts.First(t => t != null && t.key == key).GetComponent<Text>().text;

    /// <summary>
    /// Only index is set, which is all the settings methods below read from the option.
    /// </summary>
    static LocalizedMultiOptionButton Option(int index) =>
        new LocalizedMultiOptionButton { index = index };

    [Fact]
    public void StartOpensTheMenuInTheSavedLanguage()
    {
        // Saved language 9 wins over the English system language set by GameTest, and the campaign
        // label reads Kampanja.
        PlayerPrefs.SetInt("language", 9);
        Scenes.Start();

        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal("Kampanja", Shown("campaign"));
    }

    [Fact]
    public void StartupAppliesSavedSettingsAndWaitsForTheIntro()
    {
        // Every setting is saved before Startup loads, so the startup managers apply them while
        // starting.
        PlayerPrefs.SetInt("fullscreen", 1);
        PlayerPrefs.SetFloat("soundVolume", -12);
        PlayerPrefs.SetFloat("mouseSensitivy", 0.8f);
        PlayerPrefs.SetInt("toggleRun", 1);
        PlayerPrefs.SetInt("targetFPS", 144);
        PlayerPrefs.SetInt("textures", 1);
        PlayerPrefs.SetInt("shadows", 0);
        PlayerPrefs.SetInt("antialiasing", 3);
        PlayerPrefs.SetInt("volumetricLights", 2);
        // With the desktop at 1280×720, resolution index 2 is picked, the same index
        // SettingsApplyAndAreSaved sets for that size.
        Screen.currentResolution = new Resolution { width = 1280, height = 720 };
        Scenes.Register();
        SceneManager.LoadScene("Startup");
        // Two seconds in, the intro still holds Startup; RunUntil below waits for the Menu scene.
        Engine.Run(2);

        Assert.Equal("Startup", SceneManager.GetActiveScene().name);
        SettingsManager settings = SettingsManager.instance;
        // A saved fullscreen of 1 leaves the game windowed, as SetFullScreen(Option(1)) does
        // later.
        Assert.False(Screen.fullScreen);
        Assert.Equal(2, settings.resolutionIndex);
        Assert.True(StartupManager.instance.audioMixer.GetFloat("soundVolume", out float volume) && volume == -12);
        Assert.Equal(0.8f, settings.mouseSensitivy);
        Assert.True(settings.toggleRun);
        Assert.Equal(144, Application.targetFrameRate);
        // Saved textures 1 gives masterTextureLimit 2 and saved shadows 0 gives disabled shadows
        // at low resolution, matching the menu options of the same index.
        Assert.Equal(2, QualitySettings.masterTextureLimit);
        Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
        Assert.Equal(ShadowResolution.Low, QualitySettings.shadowResolution);
        Assert.Equal(3, settings.antialiasing);
        // The volumetric value is checked against the quality level plus one, the rule the restart
        // at the end of SettingsApplyAndAreSaved also relies on.
        Assert.Equal(1 + QualitySettings.GetQualityLevel(), settings.volumetricLights);
        Assert.Equal("Campaign", LocalizationManager.instance.GetLocalizedValue("campaign"));
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Menu", 100));

        // Without saved settings: the system language, an unlisted one giving English; an unlisted
        // desktop resolution sets the first preset.
        foreach ((SystemLanguage system, string text) in new[] { (SystemLanguage.Finnish, "Kampanja"), (SystemLanguage.French, "Campaign") })
        {
            // The prefs file and the running game are both cleared, so each pass starts with no
            // saved language or resolution.
            File.Delete(Path.Combine(saveFolder, "playerprefs.txt"));
            Reset();
            Application.systemLanguage = system;
            Screen.currentResolution = new Resolution { width = 800, height = 600 };
            Scenes.Start();
            Assert.Equal(text, Shown("campaign"));
            // The unlisted 800×600 desktop gives a width of 1024.
            Assert.Equal(1024, Screen.width);
        }
    }

    [Fact]
    public void TextsShowTheLoadedLanguage()
    {
        Scenes.Start();
        Menu.instance.OpenArcadeTab();
        Engine.Step();

        Assert.Equal("Build 5", Shown("current_build"));
        Assert.Equal("No arcade run yet", Shown("arcade_highscore"));
        // A stored wave of 5 is shown as wave 4, and ArcadePoints likewise shows 5 as 4 waves
        // survived.
        Steam.instance.SetArcadeHighscore(5, 120);
        Object.FindObjectOfType<ArcadeHighscore>().UpdateText();
        Assert.Equal("Best: wave 4, 120 points", Shown("arcade_highscore"));

        ArcadePoints arcadePoints = Add<Text>("EndScore").gameObject.AddComponent<ArcadePoints>();
        arcadePoints.SetPoints(5, 120);
        Assert.Equal("You survived 4 waves and scored 120 points", arcadePoints.GetComponent<Text>().text);

        // A key with no entry shows the key itself; the button's label starts from keys[0], not
        // "quit", and ChangeText cycles through keys, wrapping back to the first.
        LocalizedGameText missing = Scenes.Label<LocalizedGameText>("no_such_key", Menu.instance.gameObject);
        LocalizedMultiOptionButton option = Scenes.Label<LocalizedMultiOptionButton>("quit", Menu.instance.gameObject);
        option.keys = new[] { "campaign", "arcade" };
        Add<Dropdown>("Dropdown").gameObject.AddComponent<LocalizedUIDropdown>().keys = new[] { "settings", "quit" };
        // One step lets the new labels and the dropdown start and fetch their texts.
        Engine.Step();
        Assert.Equal("no_such_key", missing.GetComponent<Text>().text);
        Assert.Equal("Campaign", option.GetComponent<Text>().text);
        option.ChangeText();
        Assert.Equal("Arcade", option.GetComponent<Text>().text);
        option.ChangeText();
        Assert.Equal("Campaign", option.GetComponent<Text>().text);
        Assert.Equal(new[] { "Settings", "Quit" }, Object.FindObjectOfType<Dropdown>().options.Select(o => o.text));
        Assert.Empty(Engine.Errors);

        // Every language offered ships its file, giving each key of the English file a text of its
        // own ("points", whose English text is the key itself, aside).
        LocalizationItem[] english = JsonUtility.FromJson<LocalizationData>(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "localizedText_English.json"))).items
            .Where(item => item.key != item.value).ToArray();
        // Each language index loads, and each English key whose value differs from the key must
        // get a text other than the key, which is what a missing entry would show.
        for (int language = 0; language < SettingsManager.languages.Length; language++)
        {
            Menu.instance.ChangeLanguage(language);
            Assert.True(LocalizationManager.instance.isReady);
            Assert.All(english, item => Assert.NotEqual(item.key, LocalizationManager.instance.GetLocalizedValue(item.key)));
        }

        // Arabic (index 6) goes through ArabicText.
        Menu.instance.ChangeLanguage(6);
        // The shown text equals the raw value passed through ArabicFixer.Fix and differs from the
        // raw value itself.
        string arabic = LocalizationManager.instance.GetLocalizedValue("campaign");
        Assert.Equal(ArabicFixer.Fix(arabic), Shown("campaign"));
        Assert.NotEqual(arabic, Shown("campaign"));
    }

    [Fact]
    public void ChangingLanguageRefreshesTextsAndIsSaved()
    {
        // A Finnish system language is used because no language is saved.
        Application.systemLanguage = SystemLanguage.Finnish;
        Scenes.Start();
        // Setting up the dropdown raised a change before the menu was ready: nothing was saved.
        Assert.Equal(-1, PlayerPrefs.GetInt("language", -1));

        // Setting the dropdown value raises its change once the menu is ready, which switches to
        // index 0 and saves it.
        Components.language.value = 0;

        Assert.Equal("Campaign", Shown("campaign"));
        Assert.Equal("Build 5", Shown("current_build"));
        Assert.Equal(0, PlayerPrefs.GetInt("language", -1));
        // After a restart the saved index 0 wins over the Finnish system language.
        Reset();
        Scenes.Start();
        Assert.Equal("Campaign", Shown("campaign"));
    }

    [Fact]
    public void SettingsApplyAndAreSaved()
    {
        Scenes.Start();
        Menu menu = Menu.instance;
        SettingsManager settings = SettingsManager.instance;
        PostProcessingProfile profile = Object.FindObjectOfType<PostProcessingBehaviour>().profile;
        VolumetricLightRenderer volumetric = Object.FindObjectOfType<VolumetricLightRenderer>();

        // The value −30 ends up as −80 in both the mixer and the saved pref, so what is applied
        // and saved is not the raw argument.
        menu.ChangeSoundVolume(-30);
        Assert.True(StartupManager.instance.audioMixer.GetFloat("soundVolume", out float volume) && volume == -80);
        Assert.Equal(-80, PlayerPrefs.GetFloat("soundVolume"));
        menu.ChangeMouseSensitivy(0.3f);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("mouseSensitivy"));
        // Index 0 turns a toggle off and index 1 turns it on, as the saved ints 0 and 1 show.
        menu.ChangeMouseSmoothening(Option(0));
        menu.ChangeMouseInvertion(Option(1));
        menu.ChangeDisplayPoints(Option(0));
        menu.ChangePointSounds(Option(0));
        menu.ChangeToggleRun(Option(1));
        Assert.Equal((false, true, false, false, true), (settings.smoothenMouse, settings.mouseInvertion, settings.displayPoints, settings.pointSounds, settings.toggleRun));
        Assert.Equal(new[] { 0, 1, 0, 0, 1 }, new[] { "smoothenMouse", "mouseInvertion", "displayPoints", "pointSounds", "toggleRun" }.Select(k => PlayerPrefs.GetInt(k, -1)));

        // Option 1 leaves windowed, and Option 0 restores full screen before the resolution
        // change.
        menu.SetFullScreen(Option(1));
        Assert.False(Screen.fullScreen);
        menu.SetFullScreen(Option(0));
        // Dropdown index 2 is 1280×720.
        Components.resolution.value = 2;
        Assert.Equal((1280, 720), (Screen.width, Screen.height));
        menu.ChangeVSync(Option(1));
        Assert.Equal(1, QualitySettings.vSyncCount);
        // FPS option 2 saves 144, and option 3 sets targetFrameRate to −1.
        menu.SetTargetFPS(Option(2));
        Assert.Equal(144, PlayerPrefs.GetInt("targetFPS"));
        menu.SetTargetFPS(Option(3));
        Assert.Equal(-1, Application.targetFrameRate);

        // Texture option 1 gives limit 2, and shadow option 4 gives all shadows at very high
        // resolution.
        menu.ChangeTextures(Option(1));
        menu.ChangeShadows(Option(4));
        Assert.Equal((2, ShadowQuality.All, ShadowResolution.VeryHigh), (QualitySettings.masterTextureLimit, QualitySettings.shadows, QualitySettings.shadowResolution));
        // At quality level 1, volumetric option 0 disables the renderer and option 1 turns it on
        // at Quarter resolution.
        Components.qualityLevel.value = 1;
        menu.ChangeVolumetricLights(Option(0));
        Assert.False(volumetric.enabled);
        menu.ChangeVolumetricLights(Option(1));
        Assert.Equal((true, VolumetricLightRenderer.VolumtericResolution.Quarter), (volumetric.enabled, volumetric.Resolution));
        // Moving to quality 4 keeps the texture and shadow choices and sets volumetric lights to
        // 5, which is quality plus one, at Full resolution.
        Components.qualityLevel.value = 4;
        Assert.Equal((2, ShadowQuality.All, ShadowResolution.VeryHigh), (QualitySettings.masterTextureLimit, QualitySettings.shadows, QualitySettings.shadowResolution));
        Assert.Equal(5, PlayerPrefs.GetInt("volumetricLights"));
        Assert.Equal(VolumetricLightRenderer.VolumtericResolution.Full, volumetric.Resolution);

        // Antialiasing option 3 selects FXAA at ExtremeQuality, and option 0 turns antialiasing
        // off.
        menu.ChangeAntialiasing(Option(3));
        Assert.Equal(AntialiasingModel.FxaaPreset.ExtremeQuality, profile.antialiasing.settings.fxaaSettings.preset);
        menu.ChangeAntialiasing(Option(0));
        Assert.False(profile.antialiasing.enabled);
        menu.ChangeAmbientOcclusion(Option(1));
        menu.ChangeVignet(Option(0));
        menu.ChangeBloom(Option(1));
        menu.ChangeMotionBlur(Option(1));
        Assert.Equal((true, false, true, true), (profile.ambientOcclusion.enabled, profile.vignette.enabled, profile.bloom.enabled, profile.motionBlur.enabled));
        Assert.Equal(new[] { 0, 1, 0, 1, 1 }, new[] { "antialiasing", "ambientOcclusion", "vignet", "bloom", "motionBlur" }.Select(k => PlayerPrefs.GetInt(k, -1)));

        // The engine keeps the resolution and quality level between starts; the volumetric lights follow the quality.
        Assert.Empty(Engine.Errors);
        // After the restart, resolution and quality 4 come back, and the volumetric value is
        // rebuilt from the quality.
        Reset();
        Scenes.Start();
        Assert.Equal((1280, 720, 4, 4), (Screen.width, Screen.height, QualitySettings.GetQualityLevel(), Components.qualityLevel.value));
        Assert.Equal((5, VolumetricLightRenderer.VolumtericResolution.Full), (SettingsManager.instance.volumetricLights, Object.FindObjectOfType<VolumetricLightRenderer>().Resolution));
    }

    [Fact]
    public void KeysAreReboundAndSaved()
    {
        Scenes.Start();
        Text key = Add<Text>("Key_Jump");
        // PrepareToRebind shows "..." and clears jump to None until a key arrives.
        Menu.instance.PrepareToRebind(key);
        Assert.Equal("...", key.text);
        Assert.Equal(KeyCode.None, SettingsManager.instance.keybindings.jump);

        // Escape is pressed first, yet jump ends up as J, the key pressed after it.
        Press(KeyCode.Escape);
        Press(KeyCode.J);

        Assert.Equal("J", key.text);
        Assert.Equal(KeyCode.J, SettingsManager.instance.keybindings.jump);
        // rotate is set to None before saving, yet it loads as Mouse1.
        SettingsManager.instance.keybindings.rotate = KeyCode.None;
        Menu.instance.SaveKeybindings();
        Keybindings loaded = Keybindings.Load();
        Assert.Equal((KeyCode.J, KeyCode.Mouse1), (loaded.jump, loaded.rotate));

        SettingsManager.instance.keybindings.sprint = KeyCode.C;
        // Quitting saves the bindings too, so sprint C, set after the last explicit save, loads
        // back.
        Application.Quit();
        Assert.Equal(KeyCode.C, Keybindings.Load().sprint);

        // A keybindings file that holds a serialized Progress loads with forward as W.
        using (FileStream file = File.Create(Path.Combine(saveFolder, "keybindings.dat")))
            new BinaryFormatter().Serialize(file, new Progress());
        Assert.Equal(KeyCode.W, Keybindings.Load().forward);
    }

    [Fact]
    public void PanelsConfirmationsAndActions()
    {
        Scenes.Start();
        Menu menu = Menu.instance;
        MenuComponents c = Components;
        GameObject[] panels = { c.campaignPanel, c.arcadePanel, c.settingsPanel, c.quitPanel };
        menu.OpenSettingsTab();
        // Each tab shows only its own panel among the four.
        Assert.Equal(new[] { false, false, true, false }, panels.Select(p => p.activeSelf));
        menu.OpenQuitTab();
        Assert.Equal(new[] { false, false, false, true }, panels.Select(p => p.activeSelf));

        GameObject[] reset = { c.resetCampaign, c.confirmResetCampaign, c.cancelCampaignResetting, c.resetArcade, c.confirmResetArcade, c.cancelArcadeResetting };
        // Asking to reset one side hides its reset button and shows its confirm and cancel
        // buttons, and asking for the other side restores the first.
        menu.AskResetCampaign();
        Assert.Equal(new[] { false, true, true, true, false, false }, reset.Select(p => p.activeSelf));
        menu.AskResetArcade();
        Assert.Equal(new[] { true, false, false, false, true, true }, reset.Select(p => p.activeSelf));
        menu.CancelResetting();
        Assert.Equal(new[] { true, false, false, true, false, false }, reset.Select(p => p.activeSelf));

        Steam.instance.SetStar(1, 3);
        Steam.instance.SetArcadeHighscore(4, 50);
        // With stars and an arcade score saved, both resets bring the file back to level 1, no
        // stars and arcade [−1, 0].
        menu.ResetCampaign();
        menu.ResetArcade();
        Progress saved = new Progress();
        saved.LoadProgress();
        Assert.Equal((1, 0, -1, 0), (saved.LevelProgress, saved.StarAmount(1), saved.ArcadeHighscore[0], saved.ArcadeHighscore[1]));

        menu.PlayChangeSound();
        // Each sound call sets its own clip on the menu's AudioSource and plays it.
        Assert.Equal((menu.changeSound, true), (menu.GetComponent<AudioSource>().clip, menu.GetComponent<AudioSource>().isPlaying));
        menu.PlayButtonSound();
        Assert.Equal(menu.buttonSound, menu.GetComponent<AudioSource>().clip);
        menu.OpenSocialCalbezo();
        menu.OpenSocialFacebook();
        menu.OpenSocialYoutube();
        menu.OpenSocialTwitter();
        // The four social buttons open four distinct URLs.
        Assert.Equal(4, Application.OpenedURLs.Distinct().Count());
        menu.QuitApplication();
        Assert.True(Engine.HasQuit);
    }

    [Fact]
    public void LevelsShowProgressAndScenesFollowEachOther()
    {
        Scenes.Start();
        // Two stars on level 1 make the first two buttons clickable; starSprites is indexed by
        // star count, and the third button shows the sprite named "locked".
        Steam.instance.SetStar(1, 2);
        Menu.instance.OpenCampaignTab();
        Engine.Step();
        LevelButton[] buttons = Object.FindObjectsOfType<LevelButton>();
        Assert.Equal(new[] { true, true, false }, buttons.Select(b => b.GetComponent<Button>().interactable));
        Assert.Equal(Menu.instance.starSprites[2], buttons[0].statusImage.sprite);
        Assert.Equal("locked", buttons[2].statusImage.sprite.name);

        // The handler adds each named scene's script as it loads; Tutorial also gets a video and a
        // subtitle text.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == "Loading") Add<LoadingScreen>("LoadingScreen");
            if (scene.name == "Story") Add<Story>("Story");
            if (scene.name == "Credits") Add<CreditsScreen>("Credits");
            if (scene.name != "Tutorial") return;
            VideoPlayer video = Add<VideoPlayer>("Video");
            video.clip = new VideoClip("tutorial", 30, 900);
            Tutorial tutorial = video.gameObject.AddComponent<Tutorial>();
            tutorial.videoPlayer = video;
            tutorial.subtitles = Add<Text>("Subtitles");
        };
        // The click moves to Loading, which stays between 2.2 and 2.4 seconds before Level_2 is
        // active.
        buttons[1].GetComponent<Button>().onClick.Invoke();
        Engine.Step();
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        Engine.Run(2.2f);
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        Engine.Run(0.2f);
        Assert.Equal("Level_2", SceneManager.GetActiveScene().name);

        SceneManager.LoadScene("Story");
        Engine.Step();
        // Finishing the story leads to Tutorial, whose subtitles show "Welcome." by 3.1 s and the
        // next line by 3.6 s, and then to Level_1.
        Object.FindObjectOfType<Story>().FinishStory();
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Tutorial"));
        Text subtitles = Object.FindObjectOfType<Tutorial>().subtitles;
        Engine.Run(3.1f);
        Assert.Equal("Welcome.", subtitles.text);
        Engine.Run(0.5f);
        Assert.Equal("Look around with the mouse.", subtitles.text);
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Level_1"));

        SceneManager.LoadScene("Tutorial");
        Engine.Step();
        // Proceed skips the rest of the tutorial straight to Level_1.
        Object.FindObjectOfType<Tutorial>().Proceed();
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Level_1", 200));

        SceneManager.LoadScene("Credits");
        Engine.Step();
        // Escape in the credits returns to the menu.
        Press(KeyCode.Escape);
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Menu"));
    }

    [Fact]
    public void ProgressIsSavedOnlyIncreasesAndRejectsOtherFiles()
    {
        // Loading with no file writes one with defaults: level 1 and arcade wave −1.
        string file = Path.Combine(saveFolder, Progress.FILENAME);
        Progress progress = new Progress();
        progress.LoadProgress();
        Assert.True(File.Exists(file));
        Assert.Equal((1, -1), (progress.LevelProgress, progress.ArcadeHighscore[0]));

        // The setters keep only increases: 4 stays over 2, 2 stars stay over 1, and [6, 300] stays
        // over [3, 100].
        progress.LevelProgress = 4;
        progress.LevelProgress = 2;
        progress.SetStar(3, 2);
        progress.SetStar(3, 1);
        progress.ArcadeHighscore = new[] { 6, 300 };
        progress.ArcadeHighscore = new[] { 3, 100 };
        // The startup managers are built and stepped before the achievement is unlocked.
        Engine.Build(Scenes.BuildStartup);
        Engine.Step();
        progress.UnlockAchievement(5);

        Progress loaded = new Progress();
        loaded.LoadProgress();
        Assert.Equal((4, 2, 5, 300, true, false), (loaded.LevelProgress, loaded.StarAmount(3), loaded.ArcadeHighscore[0], loaded.ArcadeHighscore[1], loaded.IsAchievementUnlocked(5), loaded.IsAchievementUnlocked(4)));

        // A file holding a different serialized type loads as defaults, and the next load also
        // sees level 1.
        using (FileStream stream = File.Create(file))
            new BinaryFormatter().Serialize(stream, new Keybindings());
        Progress defaults = new Progress();
        defaults.LoadProgress();
        Assert.Equal((1, 0, -1), (defaults.LevelProgress, defaults.StarAmount(3), defaults.ArcadeHighscore[0]));
        Progress rewritten = new Progress();
        rewritten.LoadProgress();
        Assert.Equal(1, rewritten.LevelProgress);
    }

    [Fact]
    public void AchievementsUnlockOnceAndShowOnTheirScreen()
    {
        Scenes.Start();
        // The first unlock shows the achievement's name in the popup and turns its Animator on.
        Text popUp = AchievementManager.instance.GetComponentInChildren<Text>();
        Steam.instance.UnlockAchievement(Steam.Achievement.BirdDeath);
        Assert.Equal("Bird down", popUp.text);
        Assert.True(AchievementManager.instance.GetComponent<Animator>().enabled);
        popUp.text = "";
        // A second unlock of the same achievement leaves the cleared popup text unchanged.
        Steam.instance.UnlockAchievement(Steam.Achievement.BirdDeath);
        Assert.Equal("", popUp.text);

        Color lockedColour = new Color(0.3f, 0.3f, 0.3f);
        // Each image starts inactive with the locked colour and gets its ID before it is
        // activated; only id 4, unlocked above, turns white.
        Image[] images = new int[] { 4, 5 }.Select(id =>
        {
            Image image = Add<Image>("Achievement " + id);
            image.color = lockedColour;
            image.gameObject.SetActive(false);
            image.gameObject.AddComponent<AchievementImage>().ID = id;
            image.gameObject.SetActive(true);
            return image;
        }).ToArray();
        Assert.Equal(new[] { Color.white, lockedColour }, images.Select(i => i.color));

        Assert.False(Steam.instance.allAchievementsUnlocked);
        // Unlocking ids 0 to 7 sets allAchievementsUnlocked, and both that flag and id 4 survive a
        // restart.
        for (int id = 0; id < 8; id++)
            Steam.instance.UnlockAchievement((Steam.Achievement)id);
        Assert.True(Steam.instance.allAchievementsUnlocked);
        Reset();
        Scenes.Start();
        Assert.True(Steam.instance.IsAchievementUnlocked(4) && Steam.instance.allAchievementsUnlocked);
    }
}
