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

	public override void Start()
	{
		lockedColor = new Color(0.74f, 0.74f, 0.74f, 1);
		// Captured before base.Start swaps in the atlas sprite.
		lockedSprite = image.sprite;

		base.Start();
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
