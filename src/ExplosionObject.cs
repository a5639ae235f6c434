/*
 * An AbstractObject that breaks on a strong enough impact, or on any impact when its threshold is
 * exactly 1. Breaking plays breakClip and calls OnForcedDestroy, which subclasses fill in. Weaker
 * impacts only play a collision sound.
 */
using UnityEngine;

public class ExplosionObject : AbstractObject
{
    public AudioClip breakClip;

    [HideInInspector] public Vector3 previousVelocity;
    [HideInInspector] public Vector3 previousAngularVelocity;

    public override bool CheckCollision(Collision col)
    {
        // A threshold of exactly 1.0 makes every collision break the object, with no speed test.
        if (threshold == 1.0f)
        {
            CollisionSoundManager.instance.PlaySound(breakClip, col.contacts[0].point);

            OnForcedDestroy();
            return true;
        }

        float relativeVelocity = col.relativeVelocity.sqrMagnitude;

        // A multiplier of zero or less skips the break test entirely.
        int multiply = GetTagMultiplier(hardness, col.gameObject);
        if (multiply > 0)
        {
            float force = relativeVelocity * multiply;
            // Example with a threshold of 5 and multiplier 1: a squared speed of 30 is above 25,
            // so it breaks.
            if (force >= threshold * threshold)
            {
                CollisionSoundManager.instance.PlaySound(breakClip, col.contacts[0].point);

                OnForcedDestroy();
                return true;
            }
        }

        // Hits below a squared speed of 10 (about 3.16 units/s) make no sound.
        if (relativeVelocity < 10f)
            return false; // No sounds below 10f

        CollisionSoundManager.instance.PlaySound(collisionClip, col.contacts[0].point);

        return false;
    }

    /// <summary>
    /// Does nothing in this class; subclasses override it to define the break effect.
    /// </summary>
    public virtual void OnForcedDestroy()
    {
    }
}
