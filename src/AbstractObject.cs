/*
 * Gives carryable props a shared collision entry point that runs the subclass's CheckCollision
 * only when neither this object nor the one it hit is being carried. GetTagMultiplier turns the
 * other object's tag and this object's hardness into a factor that subclasses multiply impact
 * force by.
 */
using UnityEngine;

public abstract class AbstractObject : CarryableItem
{
    [Header("Collision")]
    [Tooltip("0: None; 1: Hahmo; 2: -, Big Object; 3: -, Small Object; 4: -, Tiny Object; 5: -, Soft Object")]
    public int hardness;
    [Tooltip("Collision sound")]
    public AudioClip collisionClip;
    [HideInInspector]
    public float threshold = 15;

    public virtual void OnCollisionEnter(Collision col)
    {
        if (!PickupManager.IsCarrying(col.gameObject) && !PickupManager.IsCarrying(myGameObject))
        {
            CheckCollision(col);
        }
    }

    public abstract bool CheckCollision(Collision col);

    /// <summary>
    /// Example: hardness 3 gives 50 against "Hahmo", 1 against "Big Object", "PassedOut" and "Small
    /// Object", and 0 against "Tiny Object" and "Soft Object". Untagged or unlisted tags give 1. A
    /// result of 0 means that hit can never break the object.
    /// </summary>
    public static int GetTagMultiplier(int hardness, GameObject obj)
    {
        if (obj.CompareTag("Untagged"))
        {
            return 1;
        }
        if (obj.CompareTag("Hahmo"))
        {
            return hardness > 0 ? 50 : 0;
        }
        if (obj.CompareTag("Big Object") || obj.CompareTag("PassedOut"))
        {
            return hardness > 1 ? 1 : 0;
        }
        if (obj.CompareTag("Small Object"))
        {
            return hardness > 2 ? 1 : 0;
        }
        if (obj.CompareTag("Tiny Object"))
        {
            return hardness > 3 ? 1 : 0;
        }
        if (obj.CompareTag("Soft Object"))
        {
            return hardness > 4 ? 1 : 0;
        }
        return 1;
    }
}
