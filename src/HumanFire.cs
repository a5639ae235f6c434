using UnityEngine;

/// <summary>
/// Holds a reference to a HumanCatchFire for other code to reach.
/// </summary>
public class HumanFire : MonoBehaviour
{
    public HumanCatchFire catchFire;
}
