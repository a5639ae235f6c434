using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu's panels, reset buttons and setting dropdowns. initialized is set once the
/// dropdowns show the current settings, so the changes that filling them raises are ignored.
/// </summary>
public class MenuComponents : MonoBehaviour
{
    public GameObject campaignPanel;
    public GameObject arcadePanel;
    public GameObject settingsPanel;
    public GameObject quitPanel;

    public GameObject resetCampaign;
    public GameObject confirmResetCampaign;
    public GameObject cancelCampaignResetting;
    public GameObject resetArcade;
    public GameObject confirmResetArcade;
    public GameObject cancelArcadeResetting;

    public Dropdown resolution;
    public Dropdown qualityLevel;
    public Dropdown language;

    [HideInInspector]
    public bool initialized;

    private IEnumerator Start()
    {
        // Filling the dropdowns raises their changes, which reach the camera's effects: they are
        // filled a frame later, once every object of the scene has started.
        yield return null;

        resolution.ClearOptions();
        resolution.AddOptions(new List<string>(SettingsManager.resolutions));
        resolution.value = SettingsManager.instance.resolutionIndex;

        language.ClearOptions();
        language.AddOptions(new List<string>(SettingsManager.languages));
        language.value = SettingsManager.instance.languageIndex;

        qualityLevel.value = QualitySettings.GetQualityLevel();

        initialized = true;
    }

    /// <summary>
    /// Shows only the given panel.
    /// </summary>
    public void SwitchPanel(GameObject panel)
    {
        foreach (GameObject p in new GameObject[] { campaignPanel, arcadePanel, settingsPanel, quitPanel })
            p.SetActive(p == panel);
    }
}
