/*
 * Reports a lost level with a localized lose text chosen in the Inspector.
 */
using UnityEngine;

public class Fail : MonoBehaviour
{
    public string loseTextKey;
    public bool onlyObjects;

    private string text;

    private void Start()
    {
        // The text is looked up once at Start, so later language changes do not update it.
        text = LocalizationManager.instance.GetLocalizedValue(loseTextKey);
    }

    /// <summary>
    /// Calls GameLost with the cached text.
    /// </summary>
    public void Restart()
    {
        Level.instance.GameLost(text);
    }
}
