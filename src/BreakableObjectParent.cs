/*
 * Swaps an intact BreakableObject child (index 0) for its BrokenObject child (index 1), matching
 * its pose and optionally its last velocity. When only Level is present, breaking just decrements
 * its objectsLeft. Otherwise Update later freezes the pieces once the first one sleeps, sinks the
 * whole object three units and destroys it.
 */
using UnityEngine;

public class BreakableObjectParent : MonoBehaviour
{
    BreakableObject intactObject;
    BrokenObject brokenObject;
    [HideInInspector]
    public Rigidbody[] brokenRigidbodies;

    [HideInInspector]
    public bool broken;

    Transform myTransform;
    Rigidbody moldRb;
    float moldAt;
    float destinationY;

    protected virtual void Awake()
    {
        myTransform = transform;

        intactObject = transform.GetChild(0).GetComponent<BreakableObject>();
        intactObject.parent = this;

        brokenObject = transform.GetChild(1).GetComponent<BrokenObject>();
        brokenObject.parent = this;
        brokenObject.Initialize();

        // The true flag also collects rigidbodies on inactive objects, so the pieces are found
        // even while the broken child is disabled.
        brokenRigidbodies = brokenObject.GetComponentsInChildren<Rigidbody>(true);
    }

    public void Break()
    {
        // A second call after breaking does nothing, so objectsLeft drops only once per object.
        if (broken)
        {
            return;
        }

        if (ArcadeLevel.instance == null && Level.instance != null)
        {
            Level.instance.objectsLeft--;
        }
        else
        {
            // Objects on layer 24 keep their pieces. Others start molding no sooner than 5 seconds
            // after breaking, once the first piece sleeps.
            if (gameObject.layer != 24)
            {
                // Will move the object through ground
                moldAt = Time.time + 5;
                moldRb = brokenRigidbodies[0];
            }
            else
            {
                // Will not
                moldAt = -1;
            }
        }

        broken = true;
        brokenObject.myTransform.position = intactObject.myTransform.position;
        brokenObject.myTransform.rotation = intactObject.myTransform.rotation;
        brokenObject.myGameObject.SetActive(true);
        intactObject.myGameObject.SetActive(false);

        if (intactObject.continueVelocities)
        {
            foreach (Rigidbody rb in brokenRigidbodies)
            {
                // Every piece gets the intact object's last linear and angular velocity.
                rb.velocity = intactObject.previousVelocity;
                rb.angularVelocity = intactObject.previousAngularVelocity;
            }
        }
    }

    void Update()
    {
        if (ArcadeLevel.instance == null || !broken || moldAt == -1)
        {
            return;
        }

        // Sinks at 0.2 units per second, so the 3-unit drop takes about 15 seconds before the
        // object is destroyed.
        if (moldAt == 0 || moldRb == null)
        {
            Vector3 pos = myTransform.position;
            if (pos.y > destinationY)
            {
                pos.y -= .2f * Time.deltaTime;
                myTransform.position = pos;
            }
            else
            {
                Destroy(gameObject);
            }
        }
        else if (Time.time > moldAt && Time.frameCount % 5 == 0 && moldRb.IsSleeping())
        {
            // First rigidbody is the first to sleep
            // Destroys itself
            moldAt = 0;
            destinationY = myTransform.position.y - 3;
            foreach (Rigidbody rb in brokenRigidbodies)
            {
                if (rb == null)
                {
                    continue;
                }
                // Freezing every piece lets the parent's transform carry them downward together.
                // Null entries are skipped, and layer 8 goes to every child transform of each
                // piece.
                rb.isKinematic = true;
                foreach (Transform t in rb.GetComponentsInChildren<Transform>())
                {
                    t.gameObject.layer = 8;
                }
            }
        }
    }
}
