/*
 * Turns the first trigger entry into a permanent Started flag and removes its own BoxCollider.
 */
using UnityEngine;

public class HighwayTrigger : MonoBehaviour
{
    public bool Started
    {
        get => started;
        private set
        {
            started = value;
            // Removing the collider on set means the trigger can fire only once.
            Destroy(GetComponent<BoxCollider>());
        }
    }

    private bool started;

    private void OnTriggerEnter(Collider collider)
    {
        Started = true;
    }
}
