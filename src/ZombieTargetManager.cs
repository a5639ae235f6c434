using UnityEngine;

/// <summary>
/// The arcade's target row: one icon for each zombie of the wave. When they are all gone the next
/// wave starts instead of the campaign's victory.
/// </summary>
public class ZombieTargetManager : TargetManager
{
    public static new ZombieTargetManager instance;

    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    /// <summary>
    /// Adds one icon of the type, counted in targetsLeft.
    /// </summary>
    public TargetImage ShowNewWaveTarget(int imageType)
    {
        targetsLeft++;
        TargetImage image = Instantiate(prefab, myTransform).GetComponent<TargetImage>();
        image.ImageType = imageType;
        targetImages.Add(image);
        return image;
    }

    /// <summary>
    /// A shown icon of the type with no NPC yet, or a new one when create is set.
    /// </summary>
    public TargetImage GetAvailableTargetImage(int imageType, bool create)
    {
        foreach (TargetImage image in targetImages)
        {
            if (image.ImageType == imageType && image.NPC == null && image.myGameObject.activeInHierarchy)
                return image;
        }

        return create ? ShowNewWaveTarget(imageType) : null;
    }

    public override void TargetsKilled()
    {
        ArcadeLevel.instance.WaveCompleted();
    }
}
