using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Releases a kinematic roof body, along with any kinematic bodies in alsoTriggers, when a
/// collision is faster than threshold.
/// </summary>
public class SnowRoof : MonoBehaviour
{
    public float threshold;
    public List<Rigidbody> alsoTriggers;

    private Rigidbody myRigidbody;

    private void Start()
    {
        myRigidbody = GetComponent<Rigidbody>();
    }

    public void OnCollisionEnter(Collision collision)
    {
        if (collision.relativeVelocity.magnitude > threshold)
        {
            // Only bodies that are still kinematic are touched, so repeat hits do not reset moving
            // ones.
            foreach (Rigidbody rb in alsoTriggers)
                if (rb.isKinematic)
                {
                    rb.isKinematic = false;
                    // Zeroing the velocities makes the bodies start falling from rest.
                    rb.velocity = Vector3.zero;
                    rb.angularVelocity = Vector3.zero;
                }

            // The roof itself is released and reset on every fast hit, even if it already moves.
            myRigidbody.isKinematic = false;
            myRigidbody.velocity = Vector3.zero;
            myRigidbody.angularVelocity = Vector3.zero;
        }
    }
}
