/*
 * On its first collision, the bird unparents itself, unlocks an achievement, stops its animation
 * and sound, and falls under physics.
 */
using UnityEngine;

public class Bird : MonoBehaviour{

	private Rigidbody myRigidbody;
	private Animator myAnimator;
	private AudioSource myAudioSource;

	public int achievementID = 4;

	private void Start(){
		myRigidbody = GetComponent<Rigidbody>();
		myAnimator = GetComponent<Animator>();
		myAudioSource = GetComponent<AudioSource>();
	}

	public void OnCollisionEnter(Collision col){
		transform.parent = null;
		// BirdDeath is unlocked only when achievementID equals that enum value; any other ID
		// unlocks PigeonDeath.
		Steam.instance.UnlockAchievement(achievementID == (int)Steam.Achievement.BirdDeath ? Steam.Achievement.BirdDeath : Steam.Achievement.PigeonDeath);
		myAnimator.enabled = false;
		if(myAudioSource != null){
			myAudioSource.enabled = false;
		}
		myRigidbody.isKinematic = false;
		// Removing only this script means later collisions unlock nothing.
		Destroy(this);
	}

}
