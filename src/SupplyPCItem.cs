using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop item that can be greyed out and refused while locked.
/// </summary>
public class SupplyPCItem : PCItem
{
	protected Color lockedColor;
	protected Sprite lockedSprite;
	protected bool locked;
	public int cooldown;

	public override void Start()
	{
		lockedColor = new Color(0.74f, 0.74f, 0.74f, 1);
		// Captured before base.Start swaps in the atlas sprite.
		lockedSprite = image.sprite;

		base.Start();
	}

	/// <summary>
	/// Refused while locked or short of money. Otherwise the price is paid, every supply locks for
	/// cooldown seconds and the helicopter drops the item.
	/// </summary>
	public override void Buy()
	{
		if(locked || ArcadeLevel.instance.Money < price)
		{
			PC.instance.PlayErrorSound();
			return;
		}

		ArcadeLevel.instance.Money -= price;

		PC.instance.PlaySupplySound();
		PC.instance.SupplyPurchased(cooldown);
		AirStrike.instance.StartSupplying(itemPrefab);
	}

	public void Lock()
	{
		locked = true;
		image.sprite = lockedSprite;
		image.color = lockedColor;
	}

	public void Unlock()
	{
		locked = false;
		image.sprite = atlas.GetSprite(name);
		image.color = unlockedColor;
	}
}
