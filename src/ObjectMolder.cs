using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sinks a settled object out of sight. It detaches the object and waits until its rigidbody
/// sleeps, then waits at least 5 seconds more until it is asleep again. Next it freezes the object,
/// disables its colliders and lowers it 3 units at 0.1 units per second, taking about 30 seconds.
/// Finally it destroys the optional grandparent and the object itself.
/// </summary>
public class ObjectMolder : MonoBehaviour{

	public bool destroyParent = true;

	private GameObject parentToDestroy;
	private Transform myTransform;
	private float destinationY;
	private Rigidbody myRigidbody;
	private float seconds;

	private void Start(){
		myTransform = transform;
		if(destroyParent && myTransform.parent != null){
			// The grandparent is stored before Mold clears the parent, since it could not be found
			// afterward.
			parentToDestroy = myTransform.parent.parent.gameObject;
		}
		myRigidbody = GetComponent<Rigidbody>();
		StartCoroutine(Mold());
	}

	private IEnumerator Mold(){
		myTransform.parent = null;
		while(myRigidbody.IsSleeping() == false){
			yield return new WaitForSeconds(1);
		}
		seconds = Time.time;
		while(Time.time - seconds < 5 || myRigidbody.IsSleeping() == false){
			yield return new WaitForSeconds(1);
		}
		myRigidbody.isKinematic = true;
		// Colliders are disabled so the object can sink through the ground.
		foreach(Collider collider in GetComponents<Collider>()){
			collider.enabled = false;
		}
		destinationY = myTransform.position.y - 3;
		while(myTransform.position.y > destinationY){
			Vector3 pos = myTransform.position;
			pos.y = Mathf.MoveTowards(pos.y, destinationY, 0.1f * Time.deltaTime);
			myTransform.position = pos;
			yield return null;
		}
		if(destroyParent && parentToDestroy != null){
			Destroy(parentToDestroy);
		}
		Destroy(gameObject);
	}
}
