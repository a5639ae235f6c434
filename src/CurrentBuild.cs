/*
 * Shows the build number by formatting the localized string for this key with the static BUILD
 * value as its only argument.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrentBuild : LocalizedUIText
{
    public static int BUILD = 5;

    public override void UpdateText()
    {
        Text textField = GetComponent<Text>();

        textField.text = string.Format(LocalizationManager.instance.GetLocalizedValue(key), BUILD);
    }
}
