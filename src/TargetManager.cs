/*
 * Counts live targets and lays out their images as a centered row. Each new NPC target adds an
 * image, and each hidden one lowers the count. Hidden images stay in the list but are skipped in
 * layout while inactive or faded. Reaching zero drops any held object and shows the end score.
 */
using UnityEngine;
using System.Collections.Generic;

public class TargetManager : MonoBehaviour
{
	public static TargetManager instance;
	[HideInInspector] public List<TargetImage> targetImages;
	[HideInInspector] public Transform myTransform;
	public GameObject prefab;

	public int targetsLeft { get; protected set; }

	public const int COLLAPSE_TRESHOLD = 10;

	public virtual void Awake()
	{
		instance = this;
		myTransform = transform;
		targetImages = new List<TargetImage>();
	}

	public virtual void CreateNewTarget(NPCTarget npc)
	{
		targetsLeft++;
		TargetImage image = Instantiate(instance.prefab, instance.myTransform).GetComponent<TargetImage>();
		image.NPC = npc;

		instance.targetImages.Add(image);

		Rearrange();
	}

	public virtual void HideTarget(NPCTarget npc)
	{
		HideTarget(npc.myTargetImage);
	}

	public virtual void HideTarget(TargetImage targetImage)
	{
		targetsLeft--;
		Rearrange();
	}

	public void Rearrange()
	{
		if(targetsLeft > 0)
		{
			// Above 10 targets the spacing halves. Example: 4 targets give offset 75 and a start
			// of 37.5 - 150 = -112.5, so x is -112.5, -37.5, 37.5 and 112.5.
			float width = targetsLeft <= COLLAPSE_TRESHOLD ? 37.5f : 18.75f;
			float offset = width == 37.5f ? 75f : 37.5f;
			width -= targetsLeft * offset / 2;
			int index = 0;
			for (int i = 0; i < instance.targetImages.Count; i++)
			{
				if(instance.targetImages[i].myGameObject.activeInHierarchy && instance.targetImages[i].myGroup.alpha == 1.0f)
				{
					instance.targetImages[i].targetX = width + offset * index;
					index++;
				}
			}
		}
		else
		{
			TargetsKilled();
		}
	}

	public virtual void TargetsKilled()
	{
		PickupManager.DropObject();
		Score.ShowVictory();
	}
}
