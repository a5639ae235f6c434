using UnityEngine;

/// <summary>
/// In arcade levels, turns a hit object into debris that, once it comes to rest, sinks three units
/// into the ground and is destroyed. Objects on layer 25 never do this. Collision sounds play as
/// for other objects.
/// </summary>
public class SolidObject : AbstractObject
{
    private bool mine;
    private bool mold;
    private float moldAt;
    private float destinationY;

    public override void Start()
    {
        base.Start();
        // Layer 25 marks objects that skip the arcade debris behavior.
        mine = gameObject.layer == 25;
    }

    public override bool CheckCollision(Collision col)
    {
        float relativeVelocity = col.relativeVelocity.sqrMagnitude;

        if (ArcadeLevel.instance != null && !mine)
        {
            // A threshold of exactly 1.0 turns the object to debris on any hit.
            if (threshold == 1.0f)
            {
                MoldAt = Time.time + 5f;
                CollisionSoundManager.instance.PlaySound(collisionClip, col.contacts[0].point);
                return true;
            }

            int layer = col.gameObject.layer;
            if (layer == 11 || layer == 28)
            {
                // Example with a threshold of 15: layers 11 or 28 hitting with a squared speed of
                // 4.5 gives 4.5 × 50 = 225, enough to trigger.
                if (relativeVelocity * 50f >= threshold * threshold)
                {
                    MoldAt = Time.time + 5f;
                    CollisionSoundManager.instance.PlaySound(collisionClip, col.contacts[0].point);
                    return true;
                }
            }
        }

        // Hits below a squared speed of 10 (about 3.16 units/s) play no sound.
        if (relativeVelocity < 10f)
            return false; // No sounds below 10f

        CollisionSoundManager.instance.PlaySound(collisionClip, col.contacts[0].point);

        return false;
    }

    /// <summary>
    /// Once set, the first time is kept: later nonzero values are ignored and only zero gets
    /// through. Setting it also stops raycast reactions.
    /// </summary>
    public float MoldAt
    {
        get => moldAt;
        set
        {
            if (mold && value != 0)
                return;

            raycastAble = false;
            mold = true;
            moldAt = value;
        }
    }

    private void Update()
    {
        if (ArcadeLevel.instance == null || !mold)
            return;

        // Zero means sinking has started; it moves down at 0.2 units/s, so the three units take
        // about 15 seconds.
        if (moldAt == 0)
        {
            Vector3 pos = myTransform.position;
            if (pos.y > destinationY)
            {
                pos.y -= 0.2f * Time.deltaTime;
                myTransform.position = pos;
            }
            else
            {
                Destroy(gameObject);
            }
        }
        else if (Time.time > moldAt && Time.frameCount % 5 == 0 && myRigidbody.IsSleeping())
        {
            moldAt = 0f;
            destinationY = myTransform.position.y - 3f;

            // Turning kinematic makes physics stop fighting the scripted sinking.
            myRigidbody.isKinematic = true;
            foreach (Transform t in GetComponentsInChildren<Transform>())
                t.gameObject.layer = 8;
        }
    }
}
