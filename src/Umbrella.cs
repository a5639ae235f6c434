using UnityEngine;

/// <summary>
/// An umbrella carried by an NPC that falls away when hit faster than threshold. A hit by a Big
/// Object also kills the NPC. The NPC's animation then changes and the script removes itself.
/// </summary>
public class Umbrella : MonoBehaviour
{
    public float threshold;
    public NPC myNPC;

    private Rigidbody myRigidbody;
    private Transform myTransform;

    private void Start()
    {
        myTransform = transform;
        myRigidbody = GetComponent<Rigidbody>();
    }

    public void OnCollisionEnter(Collision collision)
    {
        // With no parent the umbrella has already fallen, so the script just removes itself.
        if (myTransform.parent == null)
        {
            Destroy(this);
            return;
        }

        if (collision.relativeVelocity.magnitude > threshold)
        {
            if (collision.transform.tag == "Big Object")
            {
                // Stops the NPC's coroutines before ragdolling and killing it, so they cannot act
                // afterwards.
                myNPC.StopAllCoroutines();
                myNPC.myRagdoll.Ragdolled = true;
                myNPC.Die(true);
                // Both the hitting body and the umbrella are stopped dead.
                collision.rigidbody.velocity = Vector3.zero;
                myRigidbody.velocity = Vector3.zero;
            }

            myTransform.parent = null;
            myRigidbody.isKinematic = false;

            var startAnimation = myNPC.GetComponent<StartAnimation>();
            if (startAnimation != null)
            {
                // With a StartAnimation, the idle is reset to 0; otherwise the NPC is set walking.
                startAnimation.primaryIdle = 0;
                myNPC.GetComponent<Animator>().SetInteger("Idle", 0);
            }
            else
            {
                myNPC.GetComponent<Animator>().SetInteger("Walk", 1);
            }

            Destroy(this);
        }
    }
}
