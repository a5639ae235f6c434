/*
 * Releases a pinned rigidbody with a spin once a collision is fast enough, then removes itself and
 * its paired script.
 */
using UnityEngine;

public class Crane : MonoBehaviour
{
    public Rigidbody theRigidbody;
    public Crane otherCraneScript;

    public float threshold = 5f;

    public void OnCollisionEnter(Collision collision)
    {
        if (collision.relativeVelocity.magnitude > threshold)
        {
            theRigidbody.isKinematic = false;
            theRigidbody.AddTorque(theRigidbody.transform.right * -1f, ForceMode.VelocityChange);
            // Removing the partner script as well makes sure the release happens only once for the
            // pair.
            Destroy(otherCraneScript);
            // Destroying this script stops later collisions from adding more torque.
            Destroy(this);
        }
    }
}
