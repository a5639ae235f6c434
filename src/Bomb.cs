/*
 * On spawn, gives the body a forward impulse and a torque about the world left axis.
 */
using UnityEngine;

public class Bomb : MonoBehaviour{

	public float forwardForce;
	public float forwardTorque;

	private void Start(){
		Rigidbody rigidbody = GetComponent<Rigidbody>();
		rigidbody.AddForce(transform.forward * forwardForce, ForceMode.Impulse);
		rigidbody.AddTorque(Vector3.left * forwardTorque);
	}

}
