/*
 * Decides whether a collision breaks this object. CheckCollision compares the squared relative
 * speed, scaled by a per-tag multiplier, against the squared threshold. Shortly after Start it can
 * also break on any matching hit. OnForcedDestroy breaks, enables and destroys the linked objects,
 * and in scenes whose name begins with "A" it turns this object into a sinking molder.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EntityCollision : MonoBehaviour{

	public float threshold = 15;
	public CollisionTag[] tagMultipliers = new CollisionTag[5];
	public bool allowInstantBreak;
	public Transform myTransform;
	public Break[] toBreak;
	public Enable[] toEnable;
	public GameObject[] toDestroy;
	public AudioClip myClip;

	private GameObject myGameObject;
	private float time;

	public virtual void Start(){
		myGameObject = gameObject;
		if(allowInstantBreak){
			time = Time.time;
		}
	}

	public virtual void OnCollisionEnter(Collision collision){
		// Collisions are ignored while either object is carried.
		if(!PickupManager.IsCarrying(collision.gameObject) && !PickupManager.IsCarrying(myGameObject)){
			CheckCollision(collision);
		}
	}

	public virtual bool CheckCollision(Collision collision){
		// A threshold of exactly 0.01 forces destruction on any collision and skips the sound.
		if(threshold == 0.01f){
			OnForcedDestroy();
			return true; //no sounds
		}
		float relativeVelocity = collision.relativeVelocity.sqrMagnitude;
		string otherTag = collision.transform.tag;
		for(int i = 0; i < tagMultipliers.Length; i++){
			CollisionTag tag = tagMultipliers[i];
			if(tag.tag == otherTag){
				// With threshold 15, a hit at speed 10 has a squared speed of 100; multiplier 3
				// gives 300, which reaches 225 and breaks the object.
				float computedImpactVelocity = relativeVelocity * tag.multiplier;
				if(PickupManager.IsCarrying(myGameObject)){
					// Carried hits count at one fifth. On the OnCollisionEnter path this never
					// applies, because carried objects are filtered out there.
					computedImpactVelocity *= 0.2f;
				}
				if(BreakInstant() || computedImpactVelocity >= threshold * threshold){
					OnForcedDestroy();
					return true;
				}
			}
		}
		// A squared speed below 12 means a relative speed under about 3.46, which is too soft for
		// a sound.
		if(relativeVelocity < 12){
			return false; //skip sounds
		}
		CollisionSoundManager.instance.PlaySound(myClip, collision.contacts[0].point);
		return false;
	}

	public virtual void OnForcedDestroy(){
		foreach(Break br in toBreak){
			if(br){
				br.CallBreak();
			}
		}
		foreach(Enable enable in toEnable){
			if(enable){
				enable.CallEnable();
			}
		}
		foreach(GameObject go in toDestroy){
			if(go){
				Destroy(go);
			}
		}
		if(myGameObject != null){
			// In those scenes, the object gets more drag, can no longer be carried, and sinks away
			// without removing its parent.
			if(SceneManager.GetActiveScene().name.StartsWith("A")){
				GetComponent<Rigidbody>().drag += 0.2f;
				Destroy(GetComponent<CarryableItem>());
				ObjectMolder molder = myGameObject.AddComponent<ObjectMolder>();
				molder.destroyParent = false;
			}
		}
	}

	protected bool BreakInstant(){
		if(!allowInstantBreak){
			return false;
		}
		// The instant break window is open only between 0.06 and 0.5 seconds after Start.
		float timeSinceAwake = Time.time - time;
		return 0.06f < timeSinceAwake && timeSinceAwake < 0.5f;
	}

}
