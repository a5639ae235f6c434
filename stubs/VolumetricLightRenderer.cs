// Plain stand-in for the volumetric-light renderer component: whether it is on and at which resolution it would render.
using UnityEngine;

public class VolumetricLightRenderer : Behaviour
{
    public enum VolumtericResolution { Full, Half, Quarter }

    public VolumtericResolution Resolution = VolumtericResolution.Half;
}
