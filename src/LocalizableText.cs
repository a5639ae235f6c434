using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows localized text for a key and registers with LocalizationManager so a language reload
/// refreshes it. When the language index is 6, text goes through an added ArabicText component;
/// otherwise it goes into the UI Text.
/// </summary>
public abstract class LocalizableText : MonoBehaviour
{
    public string key;

    protected ArabicText arabicText;

    public virtual void Start()
    {
        // With no manager the component does nothing: it adds no ArabicText, does not register,
        // and leaves the text untouched.
        if (LocalizationManager.instance == null)
            return;
        
        // The ArabicText is created disabled and is only switched on by the index-6 branch.
        arabicText = gameObject.AddComponent<ArabicText>();
        arabicText.enabled = false;

        LocalizationManager.instance.textScripts.Add(this);
        UpdateText();
    }

    public virtual void UpdateText()
    {
        if (SettingsManager.instance.languageIndex == 6)
        {
            if (arabicText == null)
                return;

            // Turning it off and then on runs the component's disable and enable callbacks before
            // the new text is set.
            arabicText.enabled = false;
            arabicText.enabled = true;

            arabicText.Text = LocalizationManager.instance.GetLocalizedValue(key);
        }
        else
        {
            // Leaving index 6 disables the ArabicText so it stops affecting the Text.
            if (arabicText != null)
                arabicText.enabled = false;

            Text text = GetComponent<Text>();
            text.text = LocalizationManager.instance.GetLocalizedValue(key);
        }
    }
}
