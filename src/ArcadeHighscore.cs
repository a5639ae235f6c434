/*
 * Shows the best arcade run by formatting a localized string with the wave count as argument 0 and
 * the points as argument 1, and refreshes it each time the object is enabled.
 */
using ArabicSupport;
using UnityEngine;
using UnityEngine.UI;

public class ArcadeHighscore : LocalizedUIText
{
    public override void UpdateText()
    {
        int[] values = new int[] {Steam.instance.arcadeWaves, Steam.instance.arcadePoints};

        string key = this.key;
        // A wave count of -1 with zero points is treated as no run yet, so the key gains the
        // "_none" suffix and selects a different localized string.
        if(values[0] == -1 && values[1] == 0)
            key += "_none";

        if(SettingsManager.instance.languageIndex == 6) // If the language is Arabic
        {
            if(arabicText == null)
                return;
            arabicText.enabled = true;
            arabicText.Text = string.Format(LocalizationManager.instance.GetLocalizedValue(key), values[0], values[1]);
        }
        else
        {
            if(arabicText != null)
                arabicText.enabled = false;
            Text textField = GetComponent<Text>();

            textField.text = string.Format(LocalizationManager.instance.GetLocalizedValue(key), values[0], values[1]);
        }
    }

    void OnEnable()
    {
        UpdateText();
    }
}
