/// <summary>
/// Fills the Dropdown on the same GameObject with one option per key, translated by
/// LocalizationManager in the order of keys, and clears any options already there.
/// </summary>
public class LocalizedUIDropdown : LocalizableText {

    public string[] keys;

    public int index { get; set; }

    public override void UpdateText() {
        UnityEngine.UI.Dropdown dropdown = GetComponent<UnityEngine.UI.Dropdown>();
        dropdown.ClearOptions();
        var options = new System.Collections.Generic.List<UnityEngine.UI.Dropdown.OptionData>();
        foreach (string key in keys)
            options.Add(new UnityEngine.UI.Dropdown.OptionData(LocalizationManager.instance.GetLocalizedValue(key)));
        dropdown.AddOptions(options);
    }
}
