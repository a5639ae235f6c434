/*
 * Breaks a static object into a broken prefab when hit hard enough, and otherwise plays a
 * collision sound. Hits from an object the player is carrying are ignored. Breaking copies
 * position, rotation and parent to the prefab instance, then destroys the original.
 */
using UnityEngine;

public class BreakableStaticObject : MonoBehaviour
{
    public GameObject brokenObject;

    [Header("Collision")] [Tooltip("0: None; 1: Hahmo; 2: -, Big Object; 3: -, Small Object; 4: -, Tiny Object; 5: -, Soft Object")]
    public int hardness;

    [Tooltip("Collision sound")]
    public AudioClip collisionClip;
    public AudioClip breakClip;

    /// <summary>
    /// Compared as a square against the squared impact speed times the multiplier, so no square
    /// root is needed.
    /// </summary>
    [HideInInspector] public float threshold = 15f;

    public void OnCollisionEnter(Collision col)
    {
        if (!PickupManager.IsCarrying(col.gameObject))
            CheckCollision(col);
    }

    public bool CheckCollision(Collision col)
    {
        float relativeVelocity = col.relativeVelocity.sqrMagnitude;

        // A multiplier of zero or less means this pairing can never break the object, and only the
        // sound check runs.
        int multiply = AbstractObject.GetTagMultiplier(hardness, col.gameObject);
        if (multiply > 0)
        {
            float force = relativeVelocity * multiply;
            // Example with the default threshold of 15: multiplier 2 and speed 11 gives 121 × 2 =
            // 242, which is at least 225, so the object breaks.
            if (force >= threshold * threshold)
            {
                CollisionSoundManager.instance.PlaySound(breakClip, col.contacts[0].point);
                OnForcedDestroy();
                return true;
            }
        }

        // A squared speed of 10 is about 3.16 units/s, below which hits stay silent.
        if (relativeVelocity < 10f)
            return false; // No sounds below 10f

        CollisionSoundManager.instance.PlaySound(collisionClip, col.contacts[0].point);

        return false;
    }

    public void OnForcedDestroy()
    {
        Transform trans = transform;
        // The broken copy keeps the same parent, so it stays in the same hierarchy.
        Instantiate(brokenObject, trans.position, trans.rotation, trans.parent);
        Destroy(gameObject);
    }
}
