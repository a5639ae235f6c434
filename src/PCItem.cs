/*
 * A shop entry that becomes clickable only if all achievements are unlocked (when required) or
 * enough levels are unlocked; otherwise its button is left as it is. Buying plays the error sound
 * when money is short, else deducts the price and spawns the prefab.
 */
using ArabicSupport;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.U2D;

public class PCItem : MonoBehaviour
{
	public bool requiresAchievements;
	public GameObject itemPrefab;
	public SpriteAtlas atlas;
	public Image image;
	public int price;
	public int level;
	protected Color unlockedColor;

	public virtual void Start()
	{
		if(requiresAchievements ? Steam.instance.allAchievementsUnlocked : Steam.instance.levelsUnlocked >= level)
		{
			unlockedColor = image.color = new Color(0.65f, 0.65f, 0.65f, 1);

			Button button = GetComponent<Button>();
			button.interactable = true;
			button.onClick.AddListener(Buy);
			Transform tr = transform.Find("Alaosa");
			button.targetGraphic = tr.GetComponent<Image>();
			tr.Find("Hinta").GetComponent<Text>().text = price + " €";

			image.sprite = atlas.GetSprite(name);
		}
	}

	public virtual void Buy()
	{
		if(ArcadeLevel.instance.Money < price) {
			PC.instance.PlayErrorSound();
			return;
		}

		ArcadeLevel.instance.Money -= price;

		PC.instance.PlayDoorSound();
		Instantiate(itemPrefab);
	}
}
