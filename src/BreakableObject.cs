/*
 * Decides when an intact prop breaks. Each frame it records the rigidbody's motion. On a collision
 * it compares squared relative speed, scaled by a tag multiplier, with the squared threshold, then
 * hands the break to BreakableObjectParent and plays break or impact sounds.
 */
using UnityEngine;

public class BreakableObject : AbstractObject
{
    public bool isExplosive;

    [HideInInspector]
    public BreakableObjectParent parent;
    public AudioClip breakClip;

    [HideInInspector]
    public Vector3 previousVelocity;    // LATE UPDATE
    [HideInInspector]
    public Vector3 previousAngularVelocity;

    public bool continueVelocities = true;

	/// <summary>
	/// Read by BreakableObjectParent.Break, which copies these values onto the broken pieces.
	/// </summary>
	void LateUpdate()
    {
        previousVelocity = myRigidbody.velocity;
        previousAngularVelocity = myRigidbody.angularVelocity;
    }

    public override bool CheckCollision(Collision col)
    {
        // Force destroyed in level 1
        if (ArcadeLevel.instance == null && Level.instance == null)
        {
            OnForcedDestroy();
            return true;
        }
        if (threshold == 1)
        {
            if (breakClip != null)
            {
                CollisionSoundManager.instance.PlaySound(breakClip, col.contacts[0].point);
            }
            OnForcedDestroy();
            return true;
        }

        GameObject obj = col.gameObject;
        float force = col.relativeVelocity.sqrMagnitude;

        int tagMultiplier;
        // Example with threshold 15: the limit is 225, so an untagged hit breaks at a relative
        // speed of 15. A multiplier of 50 needs about 2.1, and the layer-28 explosive case with
        // 100 needs 1.5.
        if (isExplosive && obj.layer == 28)
        {
            tagMultiplier = 100;
        }
        else
        {
            tagMultiplier = GetTagMultiplier(hardness, col.gameObject);
        }

        if (tagMultiplier > 0)
        {
            float powForce = force * tagMultiplier;
            if (powForce >= threshold * threshold)
            {
                CollisionSoundManager.instance.PlaySound(breakClip, col.contacts[0].point);
                OnForcedDestroy();
                return true;
            }
        }

        // A squared speed of 10 is a relative speed of about 3.2; slower hits stay silent.
        if (force >= 10 && collisionClip != null)
        {
            CollisionSoundManager.instance.PlaySound(collisionClip, col.contacts[0].point);
        }

        return false;
    }

    public virtual void OnForcedDestroy()
    {
        parent.Break();
    }
}
