/*
 * Awards points, activates a target object, and can move it under this object's parent before
 * destroying this object.
 */
using UnityEngine;

public class Enable : MonoBehaviour{

	public GameObject toEnable;
	public int points;
	public bool clearParent; //should object that disributes to be set to null?

	public virtual void CallEnable(){
		PointTextManager.instance.DispatchText(points, PointTextManager.MORALITY_POITNS);
		toEnable.SetActive(true);
		if(clearParent){
			Transform enabledTransform = toEnable.transform;
			// Reparenting keeps world scale, so the old localScale is saved and applied again
			// afterward.
			Vector3 localScale = enabledTransform.localScale;
			toEnable.transform.parent = transform.parent;
			enabledTransform.localScale = localScale; 
		}
		Destroy(gameObject);
	}

}
