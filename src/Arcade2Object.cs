/*
 * Registers with the pooler like its base, but takes its two transforms from the first two
 * children, so the object needs at least two.
 */
using UnityEngine;

public class Arcade2Object : Arcade1Object
{
    [HideInInspector]
    public Transform secondTransform;

    public override void Start()
    {
        firstTransform = transform.GetChild(0);
        secondTransform = transform.GetChild(1);
        ArcadeObjectPooler.instance.AddObject(this);
    }
}
