/*
 * Returns to the Menu scene when Escape is pressed on the credits screen.
 */
using UnityEngine;

public class CreditsScreen : MonoBehaviour
{
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            StartCoroutine(Loading.LoadScene("Menu"));
        }
    }
}
