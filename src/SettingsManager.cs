/*
 * Holds menu, game and graphics settings, the current keybindings and gameplay constants, in one
 * SettingsManager that survives scene loads. Awake keeps the first instance, destroys later
 * copies, and loads the keybindings from disk. Keybindings are saved when the application quits.
 */
using UnityEngine;

public class SettingsManager : MonoBehaviour
{
    public static SettingsManager instance;

    //Menu settings.
    [HideInInspector]
    public int resolutionIndex;
    [HideInInspector]
    public int languageIndex;
    [HideInInspector]
    public bool subtitles = false;
    [HideInInspector]
    public float mouseSensitivy;
    [HideInInspector]
    public bool smoothenMouse;
    [HideInInspector]
    public bool mouseInvertion = false;
    [HideInInspector]
    public int language;
    [HideInInspector]
    public bool toggleRun = false;
    /// <summary>
    /// Set from Keybindings.Load in Awake, and PickupManager reads its pickup and rotate keys.
    /// </summary>
    public Keybindings keybindings;

    //Game settings.
    [HideInInspector]
    public bool displayPoints;
    [HideInInspector]
    public bool pointSounds;

    //Graphics settings.
    [HideInInspector]
    public bool fullscreen;
    [HideInInspector]
    public bool vsync;
    [HideInInspector]
    public int textures;
    [HideInInspector]
    public int shadows;
    [HideInInspector]
    public int antialiasing;
    [HideInInspector]
    public bool ambientOcclusion;
    [HideInInspector]
    public bool vignet;
    [HideInInspector]
    public bool bloom;
    [HideInInspector]
    public bool motionBlur;
    [HideInInspector]
    public int volumetricLights;

    public static string[] resolutions =
    {
        "1024x768",
        "1152x864",
        "1280x720",
        "1280x768",
        "1280x800",
        "1280x960",
        "1280x1024",
        "1360x768",
        "1366x768",
        "1440x900",
        "1600x900",
        "1600x1024",
        "1680x1050",
        "1920x1080",
        "2560x1440",
    };

    public static string[] languages =
    {
        "English",
        "Русский",
        "Chinese (Simplified)",
        "Deutsch",
        "Português",
        "Español",
        "Arabic",
        "Nederlands",
        "Svenska",
        "Suomi",
        "Norsk",
        "Eesti"
    };

    //Constants
    public const float STAIRS_THRESHOLD = 0.4f;
    public const float LADDER_CLIMB_SPEED = 1.0f;
    public const float DISTANCE_TO_GROUND = 0.3f;
    public const float SUBTITLES_FADE_SPEED = 1.0f;

    public const float PLAYER_HEIGHT_STANDING = 2.0f;
    public const float PLAYER_HEIGHT_CROUCHING = 1.0f;
    public const float CAMERA_Y_STANDING = 0.7f;
    public const float CAMERA_Y_CROUCHING = 0.3f;

    /// <summary>
    /// PickupManager resets PlayerMovement.walkSpeed to this value whenever it drops an item.
    /// </summary>
    public const float WALK_FORCE = 12f;
    public const float SPRINT_SPEED_MODIFIER = 1.8f;
    public const float JUMP_FORCE = 10.0f;

    public const float MINIMUM_PICKUP_DELAY = 0.5f;
    public const float MAXIMUM_WIELD_ITEM_DROP_DISTANCE = 0.5f; //In meters
    /// <summary>
    /// PickupManager multiplies the gap to the carry point by this factor to get the carried item's
    /// velocity.
    /// </summary>
    public const float CARRY_SMOOTHING = 10;
    /// <summary>
    /// PickupManager drops the item once the nearest point of its bounds is at least this far from
    /// the player.
    /// </summary>
    public const float CARRY_DISTANCE_LIMIT = 3;

    public const float HEADBOB_ANIMATION_THRESHOLD = 0.1f;
    public const float HEADBOB_ANIMATION_SPEED = 0.2f;
    public const float HEADBOB_AMOUNT = 0.05f;

    public const float HAND_REACH_DISTANCE = 2f;


    void Awake()
    {
		// The cursor is confined to the game window until other code sets a different lock mode.
		Cursor.lockState = CursorLockMode.Confined;

        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // A later copy destroys its own GameObject, so scenes that contain their own
            // SettingsManager keep the first one.
            Destroy(gameObject);
        }

        keybindings = Keybindings.Load();
        // Keeps the settings object alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    private void OnApplicationQuit()
    {
        // Keybindings are written to disk only when the application quits.
        keybindings.Save();
    }
}
