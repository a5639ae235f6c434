/*
 * Runs one arcade session: it counts waves, tracks money and points, drives the screen fade, picks
 * zombie sounds and handles losing and restarting. Start fades the screen in from black, and then
 * WaveCompleted schedules StartWave. StartWave raises CurrentWave, whose setter plays the wave
 * banner, and then hands the new wave number to ZombieSpawner. Update moves the shared alpha
 * toward the current direction and copies it onto the fade image and its text. PlayerDie shows the
 * end score and reports the result, and GameLost fades to opaque and reloads the active scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class ArcadeLevel : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, not Awake, so other scripts see null until this Start has run.
    /// </summary>
    public static ArcadeLevel instance;
    public LayerMask wallCheckMask;
    public AirStrike helicopter;
    public Text waveText;
    public Animator waveSlideAnimator;
    public AudioClip newWaveClip;
    public Transform climbPoints;
    public BossWaypoint bossStandWaypoint;
    public int secondsBetweenWaves = 1;
    public ZombieAttackWaypoint zombieTarget;

    public AudioClip[] zombieClips;

    public Animator scoreAnimator;
    public ArcadePoints arcadePoints;
    public AudioClip loseSound;

    public int points = 0;
    /// <summary>
    /// Starts at 0, and the first StartWave makes it 1.
    /// </summary>
    int currentWave = 0;
    int money = 0;

    /// <summary>
    /// Opacity of the fade overlay, where 1 is fully opaque. Update keeps it within 0 to 1.
    /// </summary>
    float alpha = 1;
    AudioSource myAudioSource;
    /// <summary>
    /// +1 fades toward opaque, -1 toward clear, and 0 holds the current opacity.
    /// </summary>
    float direction = 0;

    public int CurrentWave
    {
        get { return currentWave; }
        // Every assignment starts the banner coroutine, so setting the same value again still
        // replays the animation.
        private set
        {
            currentWave = value;
            StartCoroutine(IncreaseWave(value));
        }
    }

    public void OnDestroy()
    {
        // This also runs when Restart reloads the scene, so the wave and points reached are
        // reported at that point too.
        Steam.instance.SetArcadeHighscore(CurrentWave, points);
    }

    public Vector3 StartPosition { get; private set; }

    /// <summary>
    /// The animation runs over several frames: the font grows, the number is swapped at the largest
    /// size, and then the font shrinks back.
    /// </summary>
    IEnumerator IncreaseWave(int value)
    {
        waveSlideAnimator.SetTrigger("Slide");
        yield return null;
        // Reset one frame later so the trigger fires only once and does not stay armed for the
        // next wave.
        waveSlideAnimator.ResetTrigger("Slide");

        // Grows from 65 to about 121 at 150 units per second, which takes roughly 0.37 seconds.
        for (float size = 65; size < 121; size+= Time.deltaTime*150f)
        {
            waveText.fontSize = (int)size;
            yield return null;
        }

        // Reads the field rather than the parameter; both hold the same number because the setter
        // writes the field before starting this coroutine.
        waveText.text = string.Format("{0}", currentWave);

        // Shrinks from 119 to 63 at 100 units per second, which takes roughly 0.56 seconds.
        for (float size = 119; size > 63; size -= Time.deltaTime*100f)
        {
            waveText.fontSize = (int)size;
            yield return null;
        }
    }

    public int Money
    {
        get { return money; }
        set
        {
            // Only gains add to points. Going from 100 to 150 adds 50, while going from 150 to 80
            // adds nothing but still sets money to 80.
            if (value > money)
            {
                points += value - money;
            }

            money = value;
            PC.instance.UpdateMoneyText(value);
        }
    }

    // Use this for initialization
    void Start ()
    {
        instance = this;
		myAudioSource = GetComponent<AudioSource>();
		
		// alpha starts at 1, so the scene opens fully black and clears in about one second.
		FadeOut();

        Player.instance.ToggleCursorLock(false, 1, true);

        WaveCompleted();

        // The player's position when the level loads, exposed for other scripts to read.
        StartPosition = Player.Transform.position;
	}

    public void WaveCompleted()
    {
        // Invoke finds the method by its name, so StartWave must keep that name.
        Invoke("StartWave", secondsBetweenWaves);
    }

    private void StartWave()
    {
        // Goes through the property, which starts the banner animation.
        CurrentWave++;

        myAudioSource.clip = newWaveClip;
        myAudioSource.Play();
        ZombieSpawner.instance.OnStartWave(CurrentWave);
    }

    public bool FadeIn()
    {
        Player.instance.ToggleCursorLock(false, 1, false);
        direction = 1;

        // The first call only sets the direction. It returns true once Update has brought alpha to
        // 1, so callers poll it each frame.
        return alpha == 1;
    }

    public bool FadeOut()
    {
        direction = -1;

        // Same polling pattern as FadeIn, but it finishes at alpha 0.
        return alpha == 0;
    }

    public AudioClip GetZombieWalkSound(int type)
    {
        // Types below 4 use slot 0, type 4 uses slot 3, and every other type uses slot 7.
        return zombieClips[type < 4 ? 0 : (type == 4 ? 3 : 7)];
    }

    public AudioClip GetZombieAttackClip(int type)
    {
        // Every type from 4 upward, not only type 4, shares slot 4.
        return zombieClips[type < 4 ? 1 : 4];
    }

    public AudioClip GetZombieDamageClip(int type)
    {
        // Only type 4 gets slot 5; all other types, including those below 4, get slot 8.
        return zombieClips[type == 4 ? 5 : 8];
    }

    public AudioClip GetZombieDieClip(int type)
    {
        // Types below 4 use slot 2, type 4 uses slot 6, and every other type uses slot 9.
        return zombieClips[type < 4 ? 2 : (type == 4 ? 6 : 9)];
    }

    // Update is called once per frame
    void Update()
    {
        // The fade stops while the escape menu is open and carries on from the same alpha once the
        // menu closes.
        if (!GameMenuComponents.instance.escapeMenu.activeInHierarchy)
        {
            // Moves 1 unit per second, so a full fade takes one second of unpaused time.
            alpha += direction * 1 * Time.deltaTime;
            alpha = Mathf.Clamp01(alpha);

            Color color = GameMenuComponents.instance.fade.color;
            color.a = alpha;
            GameMenuComponents.instance.fade.color = color;

            color = GameMenuComponents.instance.fadeText.color;
            color.a = alpha;
            GameMenuComponents.instance.fadeText.color = color;
        }
    }

    public void GameLost()
    {
        StartCoroutine(Restart(string.Empty));
    }

    public void GameLost(string text)
    {
        StartCoroutine(Restart(text));
    }

    public IEnumerator Restart(string text)
    {
        // Runs only when endScore still exists and is hidden. In any other case the coroutine ends
        // without doing anything.
        if (GameMenuComponents.instance.endScore && !GameMenuComponents.instance.endScore.activeInHierarchy)
        {
            // After this the reference tests as false in Unity, so a second GameLost call ends
            // immediately.
            Destroy(GameMenuComponents.instance.endScore);
            yield return new WaitForSeconds(0.5F);

            GameMenuComponents.instance.fadeText.text = text;
            myAudioSource.clip = Score.instance.loseSound;
            myAudioSource.Play();

            yield return new WaitForSeconds(2);

            // Each pass asks for the fade-in and waits one frame, until alpha has reached 1.
            while (!FadeIn())
                yield return false;

            // Reloading the active scene by name resets the whole level.
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }

    public void PlayerDie()
    {
        // Plays through the player's own audio source, not the level's.
        Player.AudioSource.clip = loseSound;
        Player.AudioSource.Play();

        GameMenuComponents.instance.endScore.SetActive(true);
        Player.instance.ToggleCursorLock(true, false);
        Cursor.visible = true;
        Player.UserInput = false;
        scoreAnimator.enabled = true;

        arcadePoints.SetPoints(CurrentWave, points);
        // Reported here as well as in OnDestroy, so one session can report its score twice.
        Steam.instance.SetArcadeHighscore(CurrentWave, points);
    }
}
