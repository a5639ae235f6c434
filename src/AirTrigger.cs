/*
 * Handles each object that falls into a trigger volume, at most once per object. A fallen player
 * either loses the game with a localized message and has the camera turned toward a named rotation
 * machine, or is moved back to the arcade start when no machines exist. Passed-out ragdolls die,
 * and solid objects get threshold 1 and may lower the level's count of remaining objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class AirTrigger : MonoBehaviour{

	private string fallText;
	private Transform cloudMachineLookAt;
	private HashSet<int> passedObjs;

	public string key = "you_fell";

	private void Start(){
		passedObjs = new HashSet<int>();
		fallText = LocalizationManager.instance.GetLocalizedValue(key);
	}

	public void OnTriggerEnter(Collider collider){
		GameObject otherObj = collider.gameObject;
		int otherObjHash = otherObj.GetHashCode();
		// Objects are keyed by hash code and recorded before any tag check, so Hahmo-tagged
		// objects are also skipped on later entries.
		if(passedObjs.Contains(otherObjHash)){
			return;
		}
		passedObjs.Add(otherObjHash);
		if(otherObj.CompareTag("Hahmo")){
			return;
		}
		if(otherObj.CompareTag("Player")){
			if(RotationMachine.machines != null){
				PickupManager.DropObject();
				Player.UserInput = false;
				cloudMachineLookAt = RotationMachine.machines["Pilvituuli"].myTransform;
				Level.instance.GameLost(fallText);
			}else{
				// With no rotation machines, the fall is not fatal: the player is put back at the
				// arcade start.
				Player.Transform.position = ArcadeLevel.instance.StartPosition;
			}
		}else if(otherObj.CompareTag("PassedOut")){
			PassedOutNPC npc = collider.gameObject.GetComponent<RagdollPart>().myNPC as PassedOutNPC;
			if(npc != null){
				npc.Die(true);
			}
		}else if(!collider.isTrigger){
			AbstractObject abstractObject = otherObj.GetComponent<AbstractObject>();
			if(abstractObject != null){
				abstractObject.threshold = 1;
				// Objects on layer 26 and all objects in arcade mode leave objectsLeft unchanged.
				if(ArcadeLevel.instance == null && otherObj.layer != 26){ //and not breakable object
					Level.instance.objectsLeft--;
				}
			}
		}
	}

	private void Update(){
		if(cloudMachineLookAt != null){
			// After a fatal fall, each frame turns the camera toward the machine by at most 150
			// degrees per second.
			Quaternion lookRotation = Quaternion.LookRotation(cloudMachineLookAt.position - Player.Transform.position);
			Transform cameraTransf = GameCamera.instance.myTransform;
			cameraTransf.rotation = Quaternion.RotateTowards(cameraTransf.rotation, lookRotation, Time.deltaTime * 150f);
		}
	}

}
