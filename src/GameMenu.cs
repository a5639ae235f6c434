/*
 * Runs the in-level pause menu: escape toggles the menu and the cursor, the quit buttons swap
 * between the main and confirm panels, and level changes wait for the level's fade before
 * switching scenes. Start caches GameMenuComponents and the AudioSource from the same object, so
 * Update and the button handlers depend on Start having run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameMenu : MonoBehaviour
{
    public static GameMenu instance;

    public bool arcade;

    private AudioSource audio;
    public AudioClip buttonSound;
    public AudioClip changeSound;

    private GameMenuComponents components;

    void Start()
    {
        instance = this;

        components = GetComponent<GameMenuComponents>();
        audio = GetComponent<AudioSource>();
        Cursor.visible = false;
    }

    void Update()
    {
        if(Input.GetKeyDown("escape")) // If pressed escape (the menu button)
        {
            // Escape is ignored while a PC exists and is open; a scene without a PC skips that
            // check.
            if(!PC.instance || !PC.instance.open)
            {
                if(components.endScore != null && !components.endScore.activeInHierarchy)
                {
                    PlayButtonSound();
                    ToggleMenu();
                }
            }
        }
    }

    public void ToggleMenu()
    {
        // This is computed before the toggle below, so it reflects the escape menu's state from
        // before this call.
        Cursor.visible = !components.escapeMenu.activeInHierarchy;
        GameCamera.instance.frozen = false;
        if(components.escapeConfirmButtons.activeInHierarchy) // If the confirm message is shown
            RefuseQuit();
        else if(components.endScore != null)
        {
            bool state = !components.escapeMenu.activeInHierarchy;
            components.escapeMenu.SetActive(state);
            // The first argument is true while the menu or the end score is visible, the second is
            // 0 with the menu open and 1 with it closed, and the third is true only when both are
            // hidden.
            Player.instance.ToggleCursorLock(state || components.endScore.activeInHierarchy, state ? 0 : 1, !state && !components.endScore.activeInHierarchy);
        }
    }

    public void AskQuit()
    {
        components.escapeMainButtons.SetActive(false);
        components.escapeConfirmButtons.SetActive(true);
    }

    public void RefuseQuit()
    {
        components.escapeConfirmButtons.SetActive(false);
        components.escapeMainButtons.SetActive(true);
    }

    public void PlayButtonSound()
    {
        if(audio != null)
        {
            audio.clip = buttonSound;
            audio.Play();
        }
    }

    public void PlayChangeSound()
    {
        if(audio != null)
        {
            audio.clip = changeSound;
            audio.Play();
        }
    }

    public void NextLevel()
    {
        // The scene name must be a prefix, an underscore and a number: Level_3 yields 4 and loads
        // Level_4, while a name with no number after its first underscore throws here.
        int level = int.Parse(SceneManager.GetActiveScene().name.Split('_')[1]) + 1;
        StartCoroutine(LoadLevel("Level_" + level));
    }

    public void Retry()
    {
        StartCoroutine(LoadLevel(SceneManager.GetActiveScene().name));
    }

    public void SelectLevel(string level)
    {
        StartCoroutine(LoadLevel(level));
    }

    IEnumerator LoadLevel(string level)
    {
        // Waits a frame at a time until FadeIn reports done, asking ArcadeLevel in arcade mode and
        // Level otherwise; an open escape menu ends the wait at once.
        while((arcade ? !ArcadeLevel.instance.FadeIn() : !Level.instance.FadeIn()) && !components.escapeMenu.activeInHierarchy)
            yield return false;

        // Reloading the current scene skips the Loading scene.
        if(level == SceneManager.GetActiveScene().name)
            SceneManager.LoadScene(level);
        else
            StartCoroutine(Loading.LoadScene(level));
    }
}
