/*
 * Sinks a dead zombie into the ground and deactivates it, which makes it available again to
 * ZombieSpawner.GetAvailableZombie. Mold first waits for the body to settle, then disables
 * navigation, physics and colliders and lowers the transform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class ZombieMolder : MonoBehaviour
{
    Transform myTransform;
    NavMeshAgent myAgent;
    float destinationY;
    Ragdoll myRagdoll;
    Rigidbody hand;
    bool boss;

    void Start()
    {
        myTransform = transform;
        myRagdoll = GetComponent<Ragdoll>();
        // Objects on layer 28 get no hand rigidbody, so Mold waits a fixed 10 seconds for them
        // instead of waiting for sleep.
        boss = gameObject.layer == 28;
        if (myRagdoll != null && !boss)
        {
            hand = myRagdoll.ragdollParts[0].myRigidbody;
            myAgent = ((Zombie)myRagdoll.myNPC).MyMovement.myAgent;
        }
        else
        {
            myAgent = GetComponent<NavMeshAgent>();
        }
    }

    public IEnumerator Mold()
    {
        if (hand != null)
        {
            while (!hand.IsSleeping())
            {
                yield return new WaitForSeconds(.5f);
            }
        }
        else
        {
            float time = Time.time;
            while (Time.time < time + 10)
            {
                yield return new WaitForSeconds(1f);
            }
        }

        myAgent.enabled = false;
        myRagdoll.SetKinematic(true);
        // Only colliders on this object itself are disabled, not those on ragdoll children.
        foreach(Collider col in GetComponents<Collider>())
        {
            col.enabled = false;
        }
        // Regular zombies drop 2 units at 0.1 per second and the boss drops 4 units at 0.2 per
        // second, about 20 seconds in both cases.
        destinationY = myTransform.position.y - (boss ? 4 : 2);
        while (myTransform.position.y > destinationY)
        {
            Vector3 pos = myTransform.position;
            pos.y -= (boss ? .2f : .1f) * Time.deltaTime;
            myTransform.position = pos;
            yield return null;
        }
        gameObject.SetActive(false);
    }
}
