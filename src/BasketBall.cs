/*
 * Keeps a ball bouncing on a named surface while its NPC is alive and not ragdolled.
 */
using UnityEngine;

public class BasketBall : MonoBehaviour
{
    public NPC npc;

    private Rigidbody myRigidbody;

    private void Start()
    {
        myRigidbody = GetComponent<Rigidbody>();
    }

    private void OnCollisionEnter(Collision col)
    {
        // The collider is matched by its exact object name.
        if (col.collider.name == "Koripallo Alusta")
        {
            if (!npc.Died && !npc.myRagdoll.Ragdolled)
            {
                // A VelocityChange adds 4.5 units/s upward regardless of mass, so each hit
                // relaunches the ball.
                myRigidbody.AddForce(Vector3.up * 4.5f, ForceMode.VelocityChange);
            }
        }
    }
}
