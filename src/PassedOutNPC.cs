/*
 * Handles a limp NPC that dies when a "Hahmo"-tagged object touches it or when something hits it
 * hard enough. On death it detaches from its parent and destroys its CarryableItem components. In
 * an arcade level it then waits for the body to settle, freezes it, sinks it 2 units and destroys
 * it.
 */
using UnityEngine;
using System.Collections;

public class PassedOutNPC : NPC
{
    CarryableItem[] carryables;

    protected override void Start()
    {
        myTransform = transform;
        myRagdoll = GetComponent<Ragdoll>();
        // Gathered once at Start, so Die destroys the CarryableItem components that were under the
        // body at that time.
        carryables = GetComponentsInChildren<CarryableItem>();
    }

	public override void CheckCollision(Collision col)
    {
        if (Died)
            return;

        GameObject other = col.gameObject;
        if (PickupManager.IsCarrying(other))
            return;

        if (other.CompareTag("Player"))
            return;

        // Squared speeds are compared to avoid a square root. For example, with killThreshold 5,
        // any impact above relative speed 5 (sqrMagnitude above 25) kills.
        if (other.CompareTag("Hahmo") || col.relativeVelocity.sqrMagnitude > killThreshold * killThreshold)
        {
            if (col.rigidbody != null)
                col.rigidbody.velocity = Vector3.zero;
            Die();
        }
    }

    public override bool Die(bool grantPoints = true)
    {
        if (Died)
            return false;

        Died = true;
        // Unparenting keeps the body where it is if the former parent later moves or is destroyed.
        myTransform.parent = null;
        foreach (CarryableItem ci in carryables)
            Destroy(ci);

        PrepareMolding();
        return true;
    }

    void PrepareMolding()
    {
        // Sinking only runs when an arcade level exists; otherwise the body stays in place.
        if (ArcadeLevel.instance == null)
            return;

        StartCoroutine(Mold(myTransform.GetComponentsInChildren<Rigidbody>()));
    }

    IEnumerator Mold(Rigidbody[] rbs)
    {
        // Waits in half-second steps until the first rigidbody sleeps, or for 10 seconds if that
        // rigidbody is gone.
        WaitForSeconds wfs = new WaitForSeconds(0.5f);
        if (rbs[0] != null)
            while (!rbs[0].IsSleeping())
                yield return wfs;
        else
        {
            float startTime = Time.time;
            while (Time.time < startTime + 10f)
                yield return wfs;
        }

        // Switch rigidbodies to kinematic
        foreach (Rigidbody rb in rbs)
            rb.isKinematic = true;

        // Switch colliders off
        foreach (Collider c in GetComponents<Collider>())
        {
            c.enabled = false;
        }

        // Start moving down
        float destinationY = myTransform.position.y - 2f;
        while (myTransform.position.y > destinationY)
        {
            Vector3 myPos = myTransform.position;
            myPos.y = Mathf.MoveTowards(myPos.y, destinationY, 0.2f * Time.deltaTime);
            myTransform.position = myPos;
            yield return null;
        }
        Destroy(gameObject);
    }
}
