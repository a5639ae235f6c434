// The start: plays the engine's part for the game, builds the Startup and Menu scenes' objects and prints what the player sees.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// The scenes are engine data that is not here: these build the objects they hold.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Creates an object under parent, or at the scene root when parent is null. Passing false
    /// keeps the new object's zero local position and rotation relative to the parent.
    /// </summary>
    public static GameObject Child(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent == null ? null : parent.transform, false);
        return go;
    }

    /// <summary>
    /// The Text goes on before T, so it is already on the object when T is added. The key also
    /// names the object.
    /// </summary>
    public static T Label<T>(string key, GameObject parent) where T : LocalizableText
    {
        GameObject go = Child(key, parent);
        go.AddComponent<Text>();
        T text = go.AddComponent<T>();
        text.key = key;
        return text;
    }

    /// <summary>Builds each scene when it loads; the game starts by loading Startup.</summary>
    public static void Register()
    {
        // The handler runs on every load, so loading Startup or Menu again builds that scene's
        // objects again. Other scene names build nothing.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == "Startup") BuildStartup();
            if (scene.name == "Menu") BuildMenu();
        };
    }

    public static void BuildStartup()
    {
        new GameObject("StartupManager").AddComponent<StartupManager>().audioMixer = new AudioMixer { name = "Master" };
        new GameObject("SettingsManager").AddComponent<SettingsManager>();
        new GameObject("LocalizationManager").AddComponent<LocalizationManager>();
        new GameObject("Steam").AddComponent<Steam>();
        GameObject achievements = new GameObject("AchievementManager");
        // The Animator starts off, and the pop-up turns it on when it shows an achievement. It is
        // added before AchievementManager, whose Awake looks it up.
        achievements.AddComponent<Animator>().enabled = false;
        achievements.AddComponent<AchievementManager>();
        Child("Name", achievements).AddComponent<Text>();
        // The intro is a blank placeholder clip of three seconds.
        new GameObject("Intro").AddComponent<VideoPlayer>().clip = new VideoClip("intro", 3, 90);
    }

    public static void BuildMenu()
    {
        GameObject root = new GameObject("Menu");
        root.AddComponent<AudioSource>().playOnAwake = false;
        Menu menu = root.AddComponent<Menu>();
        menu.buttonSound = new AudioClip("button", 0.2f);
        menu.changeSound = new AudioClip("change", 0.2f);
        // Four sprites, named 0 stars to 3 stars, at indices 0 to 3.
        menu.starSprites = Enumerable.Range(0, 4).Select(i => new Sprite { name = i + " stars" }).ToArray();

        // MenuComponents fills the dropdowns one frame after its Start begins, and only then sets
        // initialized, which Start below waits for.
        MenuComponents c = root.AddComponent<MenuComponents>();
        c.campaignPanel = Child("CampaignPanel", root);
        c.arcadePanel = Child("ArcadePanel", root);
        c.settingsPanel = Child("SettingsPanel", root);
        c.quitPanel = Child("QuitPanel", root);
        // The reset buttons and their confirm and cancel pairs sit under the settings panel, so
        // they are hidden and shown with it.
        c.resetCampaign = Child("ResetCampaign", c.settingsPanel);
        c.confirmResetCampaign = Child("ConfirmResetCampaign", c.settingsPanel);
        c.cancelCampaignResetting = Child("CancelCampaignResetting", c.settingsPanel);
        c.resetArcade = Child("ResetArcade", c.settingsPanel);
        c.confirmResetArcade = Child("ConfirmResetArcade", c.settingsPanel);
        c.cancelArcadeResetting = Child("CancelArcadeResetting", c.settingsPanel);
        c.resolution = Child("Resolution", c.settingsPanel).AddComponent<Dropdown>();
        c.resolution.onValueChanged.AddListener(menu.ChangeResolution);
        c.qualityLevel = Child("QualityLevel", c.settingsPanel).AddComponent<Dropdown>();
        c.qualityLevel.onValueChanged.AddListener(menu.ChangeQuality);
        c.language = Child("Language", c.settingsPanel).AddComponent<Dropdown>();
        c.language.onValueChanged.AddListener(menu.ChangeLanguage);

        // The tab labels sit on the root, so they stay active when every panel is hidden and are
        // printed whichever tab is open.
        foreach (string key in new[] { "campaign", "arcade", "settings", "quit" })
            Label<LocalizedUIText>(key, root);
        Label<CurrentBuild>("current_build", root);
        // This label is inside the arcade panel, so it is active only while that tab is open. Main
        // opens the tab before looking the label up, because FindObjectOfType skips inactive
        // objects.
        Label<ArcadeHighscore>("arcade_highscore", c.arcadePanel);

        for (int level = 1; level <= 3; level++)
        {
            GameObject button = Child("Level_" + level, c.campaignPanel);
            // button is declared inside the loop, so each listener keeps its own object and passes
            // its name, such as Level_2 for level 2.
            button.AddComponent<Button>().onClick.AddListener(() => menu.SelectLevel(button.name));
            LevelButton levelButton = button.AddComponent<LevelButton>();
            levelButton.level = level;
            levelButton.statusImage = Child("Status", button).AddComponent<Image>();
            levelButton.statusImage.sprite = new Sprite { name = "locked" };
        }

        // Panels open from their tabs, once the menu has started.
        foreach (GameObject panel in new[] { c.campaignPanel, c.arcadePanel, c.settingsPanel, c.quitPanel })
            panel.SetActive(false);

        GameObject camera = Child("Camera", null);
        camera.AddComponent<PostProcessingBehaviour>().profile = new PostProcessingProfile();
        camera.AddComponent<VolumetricLightRenderer>();
        camera.AddComponent<CameraEffectUpdater>();
    }

    /// <summary>Starts the game as the engine would and runs frames until the menu is up with its settings shown.</summary>
    public static void Start()
    {
        // Register must come before LoadScene, or Startup's load would pass unseen and build
        // nothing.
        Register();
        SceneManager.LoadScene("Startup");
        // Frames run until Menu is active, Menu.instance is set and the dropdowns are filled, so
        // Main can call the menu straight away.
        Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Menu" && Menu.instance != null && Menu.instance.GetComponent<MenuComponents>().initialized);
    }
}

public static class Program
{
    public static int Main(string[] args)
    {
        // Both paths are set before the scenes start, since the Startup objects load saved
        // progress. Without GAME_SAVE_DIR, saves go to a physics-game folder under local
        // application data.
        Application.dataPath = AppContext.BaseDirectory;
        Application.persistentDataPath = Environment.GetEnvironmentVariable("GAME_SAVE_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "physics-game");
        Scenes.Start();

        // "--language N" chooses a language in the menu, as the player would; it is saved for the next start.
        int at = Array.IndexOf(args, "--language");
        // IndexOf gives -1 when the flag is absent. The value after it, such as 2 for --language
        // 2, is the dropdown index passed to ChangeLanguage.
        if (at >= 0)
        {
            Menu.instance.OpenSettingsTab();
            // A frame is stepped after each tab change, before the menu is used or read.
            Engine.Step();
            Menu.instance.ChangeLanguage(int.Parse(args[at + 1]));
        }

        Menu.instance.OpenCampaignTab();
        Engine.Step();
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        Console.WriteLine("Language: " + SettingsManager.languages[SettingsManager.instance.languageIndex]);
        // Null entries are skipped, as are texts whose objects are inactive, such as those on
        // closed panels.
        foreach (LocalizableText text in LocalizationManager.instance.textScripts.Where(t => t != null && t.gameObject.activeInHierarchy))
            Console.WriteLine("Text " + text.key + ": " + text.GetComponent<Text>().text);
        Console.WriteLine("Levels unlocked: " + Steam.instance.levelsUnlocked);
        foreach (LevelButton button in UnityEngine.Object.FindObjectsOfType<LevelButton>())
            Console.WriteLine(button.name + ": " + (button.GetComponent<Button>().interactable ? button.statusImage.sprite.name : "locked"));
        Menu.instance.OpenArcadeTab();
        Engine.Step();
        Console.WriteLine("Arcade best: " + UnityEngine.Object.FindObjectOfType<ArcadeHighscore>().GetComponent<Text>().text);
        Console.WriteLine("Saved in: " + Application.persistentDataPath);
        Application.Quit();
        return 0;
    }
}
