/*
 * Turns the player body left and right and the camera up and down from mouse input, while input is
 * allowed and the camera is not frozen.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour{
	
	public static GameCamera instance;

	public static float mouseSensitivy;
	[HideInInspector]
	public Transform myTransform;

	private Vector2 mouseLook;
	private Vector2 smoothV;
	private float rotationY;
	private float rotX;
	private float rotY;

	public bool frozen;

	private void Start(){
		myTransform = transform;
		// Sensitivity is read from settings only once, at Start, and scaled by 10.
		mouseSensitivy = SettingsManager.instance.mouseSensitivy * 10;
		instance = this;
		frozen = false;
	}

	private void Update(){
		if(Player.UserInput && !frozen){
			rotX = Input.GetAxis("Mouse X") * mouseSensitivy;
			rotY = Input.GetAxis("Mouse Y") * mouseSensitivy * (SettingsManager.instance.mouseInvertion ? -1 : 1);
			
			// Rotate on side to side (y-axis)
			Player.Transform.localRotation *= Quaternion.AngleAxis(rotX, Vector3.up); 
			
			// Rotate up/down (x-axis)
			myTransform.localRotation *= Quaternion.AngleAxis(rotY, Vector3.left);

			// Clamping rotation x-axis between -85 -> 85 degrees
			float angle = myTransform.localEulerAngles.x;
			// Euler x ranges from 0 to 360, so it is mapped to a signed pitch. For example, 350
			// becomes 10 and stays 350, 100 becomes -100 and is clamped to 85, and 270 becomes 90
			// and is clamped to 275.
			angle = angle > 120 ? -angle + 360 : -angle;
			angle = Mathf.Clamp(angle, -85f, 85f);
			angle = angle < 0 ? -angle : 360 - angle;
			myTransform.localEulerAngles = new Vector3(angle, 0, 0);
		}
	}

}
