/*
 * Writes the localized arcade end score into this object's Text, passing waves minus one and the
 * points.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadePoints : MonoBehaviour
{
    public void SetPoints(int waves, int points)
    {
        // The localized value is a format string, where {0} gets the wave count less one and {1}
        // gets the points; for example, waves 5 and points 1200 show 4 and 1200.
        GetComponent<Text>().text = string.Format(LocalizationManager.instance.GetLocalizedValue("arcade_end_score"), waves - 1, points);
    }
}
