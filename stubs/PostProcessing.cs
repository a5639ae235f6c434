// Plain stand-in for Unity's post-processing package: the profile's effect switches and the antialiasing preset, kept as state.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingModel
    {
        public bool enabled;
    }

    public class AntialiasingModel : PostProcessingModel
    {
        public enum FxaaPreset { ExtremePerformance, Performance, Default, Quality, ExtremeQuality }

        public struct FxaaSettings
        {
            public FxaaPreset preset;
        }

        public struct Settings
        {
            public FxaaSettings fxaaSettings;
        }

        public Settings settings;
    }

    public class PostProcessingProfile : Object
    {
        public PostProcessingModel ambientOcclusion = new PostProcessingModel();
        public PostProcessingModel motionBlur = new PostProcessingModel();
        public PostProcessingModel bloom = new PostProcessingModel();
        public PostProcessingModel vignette = new PostProcessingModel();
        public AntialiasingModel antialiasing = new AntialiasingModel();
    }

    public class PostProcessingBehaviour : Behaviour
    {
        /// <summary>
        /// The profile is only held; nothing is rendered, unlike the package, which applies the
        /// profile's effects to the camera.
        /// </summary>
        public PostProcessingProfile profile;
    }
}
