/*
 * Hands a target scene to the Loading scene through static properties: LoadScene stores the name
 * and whether it is the Menu, then loads "Loading", where LoadingScreen reads level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading
{
    public static bool toPrison { get; set; }

    public static string level { get; set; }

    public static IEnumerator LoadScene(string scene)
    {
        if(scene == "Menu")
            toPrison = true;
        else
            toPrison = false;

        level = scene;

        AsyncOperation async = SceneManager.LoadSceneAsync("Loading");
        yield return async;
    }
}
