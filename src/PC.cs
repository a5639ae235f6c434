/*
 * A clickable in-world computer that serves as the shop screen: clicking it while the escape menu
 * is hidden opens it and frees the cursor, and Escape closes it. Shop items reach it as a
 * singleton to play feedback sounds and show money. A supply purchase locks every supply entry
 * until a shared timestamp passes.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.U2D;

public class PC : ClickableObject
{
	public static PC instance;
	public float nextSupplyAvailable;
	public SupplyPCItem[] supplyDrops;
	public Transform content;
	public Text moneyText;
	public AudioSource myAudioSource { get; private set; }
	public AudioClip doorClip, supplyClip, errorClip;
	public ScrollRect scrollRect;
	RectTransform myRectTransform;
	public bool open;
	Canvas canvas;
	CanvasScaler canvasScaler;
	GraphicRaycaster graphicRaycaster;

	void Start()
	{
		instance = this;
		myAudioSource = GetComponent<AudioSource>();
		base.Start();
	}

	public void SupplyPurchased(int seconds)
	{
		// A later purchase overwrites this timestamp, and an UnlockSupplies loop already running
		// waits for the new value, because it rereads the field every frame.
		nextSupplyAvailable = Time.time + seconds;

		foreach (SupplyPCItem freeItem in supplyDrops)
		{
			freeItem.Lock();
		}

		StartCoroutine(UnlockSupplies());
	}

	IEnumerator UnlockSupplies()
	{
		// Polls each frame rather than waiting a fixed time, so a changed timestamp is honoured.
		while(Time.time < nextSupplyAvailable)
		{
			yield return null;
		}

		foreach (SupplyPCItem freeItem in supplyDrops)
		{
			freeItem.Unlock();
		}
	}

	public void Open()
	{
		open = true;
		Player.instance.ToggleCursorLock(true, false);
		Cursor.visible = true;
	}

	public void Close()
	{
		EventSystem.current.SetSelectedGameObject(null);
		open = false;
		Player.instance.ToggleCursorLock(false, true);
		Cursor.visible = false;
	}

	void Update()
	{
		if(open && Input.GetKeyDown(KeyCode.Escape)
		&& !GameMenuComponents.instance.escapeMenu.activeInHierarchy)
		{
			Close();
		}
	}

	public bool RotateCamera()
	{
		Vector2 mousePos = Input.mousePosition;
		// Reports whether the pointer touches a screen edge: 0 on the left or bottom, one pixel
		// below the width or height on the right or top, e.g. x 1919 on a 1920-wide screen.
		return mousePos.x == 0 || mousePos.y == 0 || Screen.width == mousePos.x+1 || Screen.height == mousePos.y+1;
	}

	public void PlayDoorSound()
	{
		EventSystem.current.SetSelectedGameObject(null);
		myAudioSource.clip = doorClip;
		myAudioSource.Play();
	}

	public void PlaySupplySound()
	{
		EventSystem.current.SetSelectedGameObject(null);
		myAudioSource.clip = supplyClip;
		myAudioSource.Play();
	}

	public void PlayErrorSound()
	{
		EventSystem.current.SetSelectedGameObject(null);
		myAudioSource.clip = errorClip;
		myAudioSource.Play();
	}

	public void UpdateMoneyText(int money)
	{
		moneyText.text = money + " €";
	}

	protected override void PickupPressed()
	{
		if(!GameMenuComponents.instance.escapeMenu.activeInHierarchy)
		{
			Open();
		}
	}

	protected override void PickupRelease() {}
}
