using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// Runs a campaign level: objects left, star requirements, screen fade and the restart after a
/// loss.
/// </summary>
public class Level : MonoBehaviour
{
    public static Level instance;

    public int initialObjectAmount;
    public int objectLimit;
    public int firstStarReq;
    public int secondStarReq;
    public int thirdStarReq;

    [HideInInspector]
    public int objectsLeft;

    float alpha = 1;
    AudioSource myAudioSource;
    float direction = 0;

    void Start()
    {
        instance = this;
        myAudioSource = GetComponent<AudioSource>();
        objectsLeft = initialObjectAmount;

        // Alpha starts at 1, so the scene opens black and fades in over one second.
        FadeOut();

        Player.instance.ToggleCursorLock(false, 1, true);
    }

    /// <summary>
    /// Returns true only once fully black; callers poll it every frame.
    /// </summary>
    public bool FadeIn()
    {
        Player.instance.ToggleCursorLock(false, 1, false);
        direction = 1;

        return alpha == 1;
    }

    public bool FadeOut()
    {
        direction = -1;

        return alpha == 0;
    }

    void Update()
    {
        // Fading pauses while the escape menu is open.
        if (!GameMenuComponents.instance.escapeMenu.activeInHierarchy)
        {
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

    public void GameLost(string text)
    {
        StartCoroutine(Restart(text));
    }

    /// <summary>
    /// Waits 0.5 s, plays the lose sound with the text shown, waits 2 s, fades to black, then
    /// reloads the level.
    /// </summary>
    IEnumerator Restart(string text)
    {
        if (GameMenuComponents.instance.endScore && !GameMenuComponents.instance.endScore.activeInHierarchy)
        {
            Destroy(GameMenuComponents.instance.endScore);
            yield return new WaitForSeconds(0.5F);

            GameMenuComponents.instance.fadeText.text = text;
            myAudioSource.clip = Score.instance.loseSound;
            myAudioSource.Play();

            yield return new WaitForSeconds(2);

            while (!FadeIn())
                yield return false;

            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }
}
