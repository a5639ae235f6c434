/*
 * Plays a window's break animation when a tagged object hits it hard enough.
 */
using UnityEngine;

public class Window : MonoBehaviour{
	
	public Animator myAnimator;

	private void OnCollisionEnter(Collision col){
		GameObject collideObj = col.gameObject;
		if(collideObj.CompareTag("Big Object") || collideObj.CompareTag("Small Object")){
			float velocity = col.relativeVelocity.sqrMagnitude;
			// The squared speed is squared again, so a carried object needs a relative speed above
			// about 5.6 and any other object above about 3.2.
			if(PickupManager.IsCarrying(collideObj) ? velocity * velocity > 1000 : velocity * velocity > 100){
				myAnimator.enabled = true;
			}
		}
	}

}
