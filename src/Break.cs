using UnityEngine;

/// <summary>
/// Swaps an object for its destroyed version once, awarding points and carrying over its motion.
/// </summary>
public class Break : MonoBehaviour{
	public GameObject destroyedVersion;
	public Transform parent;
	public int points;
	[HideInInspector]
	public Transform myTransform;
	[HideInInspector]
	public bool destroyed;
	public bool continueVelocities = true;

	private Rigidbody originalRigidbody;

	private void Start(){
		myTransform = transform;
		if(continueVelocities){
			originalRigidbody = GetComponent<Rigidbody>();
		}
	}

	public void CallBreak(){
		// The destroyed flag makes repeated calls do nothing, so points and pieces are produced
		// only once.
		if(destroyed){
			return;
		}
		destroyed = true;
		if(points != 0){
			PointTextManager.instance.DispatchText(points, PointTextManager.MORALITY_POITNS);
		}
		if(destroyedVersion){
			GameObject destroyEntity = Instantiate(destroyedVersion, myTransform.position, myTransform.rotation, parent);
			AudioSource audioSource = destroyEntity.GetComponent<AudioSource>();
			if(audioSource != null){
				// Pitch varies between 0.8 and 1.2 so repeated breaks sound different.
				audioSource.pitch = Random.Range(0.8f, 1.2f);
			}
			if(continueVelocities){
				// Every rigidbody in the spawned pieces gets the original's linear and angular
				// velocity, so debris keeps moving the way the intact object did.
				Rigidbody[] rigidbodies = destroyEntity.GetComponentsInChildren<Rigidbody>();
				foreach(Rigidbody rigidbody in rigidbodies){
					rigidbody.velocity = originalRigidbody.velocity;
					rigidbody.angularVelocity = originalRigidbody.angularVelocity;
				}
			}
		}
		Destroy(gameObject);
	}
}
