using UnityEngine;

/// <summary>
/// The player: whether input is on, health, and the cursor lock. The statics belong to the
/// player of the current scene.
/// </summary>
public class Player : MonoBehaviour
{
    public static Player instance;

    public static bool UserInput;
    public static Transform Transform;
    public static AudioSource AudioSource;

    private static float health;

    /// <summary>
    /// The health vignette shows the damage taken. The first time health reaches 0 input goes off
    /// and the run ends: in the arcade through PlayerDie, in the campaign by losing the level.
    /// </summary>
    public static float Health
    {
        get { return health; }
        set
        {
            bool alive = health > 0;
            health = value;

            Color color = GameMenuComponents.instance.healthVignet.color;
            color.a = 1 - health / 100;
            GameMenuComponents.instance.healthVignet.color = color;

            if (alive && health <= 0)
            {
                UserInput = false;
                if (ArcadeLevel.instance != null)
                    ArcadeLevel.instance.PlayerDie();
                else
                    Level.instance.GameLost(string.Empty);
            }
        }
    }

    private void Awake()
    {
        instance = this;
        Transform = transform;
        AudioSource = GetComponent<AudioSource>();
        health = 100;
    }

    public void ToggleCursorLock(bool unlockCursor, float timeScale, bool userInput)
    {
        Time.timeScale = timeScale;
        ToggleCursorLock(unlockCursor, userInput);
    }

    /// <summary>
    /// A free cursor hides the crosshair. Cursor visibility is left to the callers.
    /// </summary>
    public void ToggleCursorLock(bool unlockCursor, bool userInput)
    {
        Cursor.lockState = unlockCursor ? CursorLockMode.None : CursorLockMode.Locked;
        UserInput = userInput;
        CrosshairManager.Show(!unlockCursor);
    }
}
