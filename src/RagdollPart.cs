/*
 * A per-rigidbody part created by Ragdoll. It caches references, stores a pose for blending back
 * to animation, and passes every collision to its NPC's CheckCollision.
 */
using UnityEngine;

public class RagdollPart : MonoBehaviour
{
    public NPC myNPC;
    public Rigidbody myRigidbody;
    public GameObject myGameObject;
	public Transform myTransform;
	public Vector3 storedPosition;
	public Quaternion storedRotation;

	public void StoreNewTransform()
    {
        storedRotation = myTransform.rotation;
		storedPosition = myTransform.position;
    }

    public void OnCollisionEnter(Collision collision)
    {
        myNPC.CheckCollision(collision);
    }
}
