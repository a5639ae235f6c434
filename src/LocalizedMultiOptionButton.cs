using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A localized label that cycles through several keys, showing the one at index. ChangeText moves
/// to the next key and wraps to the first.
/// </summary>
public class LocalizedMultiOptionButton : LocalizableText
{
    public string[] keys;

    public int index { get; set; }

    public override void UpdateText()
    {
        if (SettingsManager.instance.languageIndex == 6)
        {
            if (arabicText == null)
                return;

            // Unlike the base class, this only turns the component on, without first turning it
            // off.
            arabicText.enabled = true;

            arabicText.Text = LocalizationManager.instance.GetLocalizedValue(keys[index]);
        }
        else
        {
            if (arabicText != null)
                arabicText.enabled = false;

            Text text = GetComponent<Text>();
            text.text = LocalizationManager.instance.GetLocalizedValue(keys[index]);
        }
    }

    public void ChangeText()
    {
        index++;
        // Example: with 3 keys, index 2 becomes 3, which wraps to 0.
        if (index >= keys.Length)
            index = 0;

        UpdateText();
    }
}
