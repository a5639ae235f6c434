/*
 * Spawns its item without checking or taking money, then stays locked until the spawned object is
 * destroyed or broken and a further 15 seconds pass. Its setup repeats the base unlocked setup
 * without the level or achievement check.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;

public class FreePCItem : SupplyPCItem
{
	public BreakableObjectParent currentFreeItem;

	public override void Start()
	{
		lockedColor = new Color(0.74f, 0.74f, 0.74f, 1);
		// Captured before the atlas sprite is assigned below, so Lock restores the original image.
		lockedSprite = image.sprite;
		unlockedColor = image.color = new Color(0.65f, 0.65f, 0.65f, 1);

		Button button = GetComponent<Button>();
		button.interactable = true;
		button.onClick.AddListener(Buy);
		Transform tr = transform.Find("Alaosa");
		button.targetGraphic = tr.GetComponent<Image>();
		tr.Find("Hinta").GetComponent<Text>().text = price + " €";

		image.sprite = atlas.GetSprite(name);
	}

	public override void Buy()
	{
		if(locked)
		{
			PC.instance.PlayErrorSound();
			return;
		}
		Lock();

		PC.instance.PlayDoorSound();
		currentFreeItem = Instantiate(itemPrefab).GetComponent<BreakableObjectParent>();
		StartCoroutine(Track());
	}

	IEnumerator Track()
	{
		while(currentFreeItem != null && !currentFreeItem.broken)
		{
			yield return new WaitForSeconds(.2f);
		}
		yield return new WaitForSeconds(15f);
		Unlock();
	}
}
