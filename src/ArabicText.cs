using ArabicSupport;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows its text on the object's Text in right-to-left, joined Arabic form.
/// </summary>
public class ArabicText : MonoBehaviour
{
    private string text = string.Empty;

    public string Text
    {
        get { return text; }
        set
        {
            text = value;
            Show();
        }
    }

    private void OnEnable()
    {
        Show();
    }

    private void Show()
    {
        Text textField = GetComponent<Text>();
        if (textField != null)
            textField.text = ArabicFixer.Fix(text);
    }
}
