using UnityEngine;
using UnityEngine.PostProcessing;

/// <summary>
/// Copies the player's graphics settings into the camera's post-processing profile and volumetric
/// light renderer. Start registers the instance and applies the settings once, and UpdateEffects
/// can be called again to reapply them.
/// </summary>
public class CameraEffectUpdater : MonoBehaviour{
		
	public static CameraEffectUpdater instance;

	private PostProcessingProfile effects;
	private VolumetricLightRenderer volumetricLightRenderer;

	private void Start(){
		instance = this;
		effects = gameObject.GetComponent<PostProcessingBehaviour>().profile;
		volumetricLightRenderer = GetComponent<VolumetricLightRenderer>();
		UpdateEffects();
	}

	public void UpdateEffects(){
		effects.ambientOcclusion.enabled = SettingsManager.instance.ambientOcclusion;
		
		effects.motionBlur.enabled = SettingsManager.instance.motionBlur;
		
		effects.bloom.enabled = SettingsManager.instance.bloom;
		
		effects.vignette.enabled = SettingsManager.instance.vignet;

		int antialiasing = SettingsManager.instance.antialiasing;
		effects.antialiasing.enabled = antialiasing > 0;
		AntialiasingModel.Settings settings = effects.antialiasing.settings;
		// Level 0 disables antialiasing, 1 uses ExtremePerformance, 2 uses Default and 3 uses
		// ExtremeQuality.
		settings.fxaaSettings.preset = antialiasing == 3 ? AntialiasingModel.FxaaPreset.ExtremeQuality : (antialiasing == 2 ? AntialiasingModel.FxaaPreset.Default : AntialiasingModel.FxaaPreset.ExtremePerformance);
		// The edited settings are assigned back to the antialiasing model.
		effects.antialiasing.settings = settings;
		
		// The volumetric renderer is optional, and cameras without one skip this step.
		if(volumetricLightRenderer != null){
			int volumetricLights = SettingsManager.instance.volumetricLights;
			volumetricLightRenderer.enabled = volumetricLights > 0;
			// Level 0 disables it, 1 to 2 give Quarter, 3 to 4 give Half and 5 or more give Full
			// resolution.
			volumetricLightRenderer.Resolution = volumetricLights > 4 ? VolumetricLightRenderer.VolumtericResolution.Full : (volumetricLights > 2 ? VolumetricLightRenderer.VolumtericResolution.Half : VolumetricLightRenderer.VolumtericResolution.Quarter);
		}
	}

}
