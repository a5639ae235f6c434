/*
 * A trigger that completes the climb for each plain Zombie whose "Hahmo"-tagged ragdoll part
 * enters it. Each zombie is handled once until RemoveStoredZombie clears it, and type-4 zombies
 * finish one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZombiePullUp : MonoBehaviour
{
    public static ZombiePullUp instance;

    HashSet<int> zombiesPassed;
    Collider myCollider;

    void Start()
    {
        instance = this;
        myCollider = GetComponent<Collider>();

        zombiesPassed = new HashSet<int>();
    }

    public void OnTriggerEnter(Collider collider)
    {
        if (collider.transform.tag != "Hahmo")
        {
            return;
        }

        RagdollPart rPart = collider.GetComponent<RagdollPart>();
        // The exact-type test also rejects subclasses such as ZombieBoss. Rejected colliders are
        // set to ignore this trigger so they stop reporting.
        if (rPart == null || rPart.myNPC.GetType() != typeof(Zombie))
        {
            Physics.IgnoreCollision(collider, myCollider);
            return;
        }

        Zombie zombie = (Zombie)rPart.myNPC;
        int hash = zombie.GetHashCode();

        // Zombies that are not yet climbing are not recorded, so a later entry can still handle
        // them.
        if (zombie.climbing && !zombiesPassed.Contains(hash))
        {
            zombiesPassed.Add(hash);

            if (zombie.type == 4)
            {
                StartCoroutine(FinishClimbingBigger(zombie));
            }
            else
            {
                zombie.FinishClimbing();
            }
        }
    }

    IEnumerator FinishClimbingBigger(Zombie zombie)
    {
        yield return new WaitForSeconds(1);
        zombie.FinishClimbing();
    }

    public void RemoveStoredZombie(int zombieHash)
    {
        zombiesPassed.Remove(zombieHash);
    }
}
