/*
 * Runs in the Loading scene: it restores normal time, hides the cursor, waits a fixed 2.3 seconds
 * and then loads the scene named in Loading.level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ArabicSupport;

public class LoadingScreen : MonoBehaviour
{
    public Animator animation;
    public Text hint;

    private void Start()
    {
        // WaitForSeconds counts scaled time, so a timeScale of zero left over from a paused level
        // would keep the wait below from ever ending.
        Time.timeScale = 1;
        StartCoroutine(LoadLevel());
        Cursor.visible = false;
    }

    IEnumerator LoadLevel()
    {
        yield return new WaitForSeconds(2.3f);

        AsyncOperation async = SceneManager.LoadSceneAsync(Loading.level);
        yield return async;
    }
}
