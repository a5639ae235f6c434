/*
 * Once the rigidbody sleeps, clears the object's tag, optionally removes its rigidbody and
 * collider, and then removes this component, so it acts only once.
 */
using UnityEngine;

public class TagChanger : MonoBehaviour{

	public bool rigidbodyToo; //also destroys rigidbody
	public bool colliderToo; //also destroys collider

	private Rigidbody myRigidbody;

	private void Start(){
		myRigidbody = GetComponent<Rigidbody>();
	}

	private void Update(){
		if(myRigidbody.IsSleeping()){
			gameObject.tag = "Untagged";
			if(rigidbodyToo){
				Destroy(myRigidbody);
			}
			if(colliderToo){
				Destroy(GetComponent<Collider>());
			}
			Destroy(this);
		}
	}

}
