/*
 * A HUD marker for one NPC target. Assigning NPC tints its icon with the NPC's material color and
 * links the NPC back to this marker. While fully opaque it slides sideways toward targetX at 100
 * units per second. FadeOut starts its animator, and Hide tells the manager, deactivates the
 * marker and resets its animator, alpha and NPC.
 */
using UnityEngine;
using UnityEngine.UI;

public class TargetImage : MonoBehaviour
{
	public GameObject myGameObject { get; private set; }
	public int ImageType
	{
		get { return imageType; }
		set { imageType = value; }
	}

	public RectTransform myTransform;
	public CanvasGroup myGroup { get; private set; }
	public float targetX;
	public int imageType;
	public NPCTarget myNPC;
	[HideInInspector] public Image npcIcon;
	[HideInInspector] public Animator myAnimator;
	float localY;

	void Awake()
	{
		myGameObject = gameObject;
		myAnimator = GetComponent<Animator>();
		myTransform = GetComponent<RectTransform>();
		npcIcon = transform.Find("Icon").GetComponent<Image>();
		myGroup = GetComponent<CanvasGroup>();
		localY = myTransform.localPosition.y;
	}

	public NPCTarget NPC
	{
		get { return myNPC; }
		set { myNPC = value;
			if(value != null)
			{
				npcIcon.color = value.material.color;
				value.myTargetImage = this;
			}
		}
	}

	void Update()
	{
		if(myGroup.alpha == 1.0f)
		{
			Vector3 pos = myTransform.localPosition;
			pos.x = Mathf.MoveTowards(pos.x, targetX, Time.deltaTime * 100f);
			myTransform.localPosition = pos;
		}
	}

	public void FadeOut()
	{
		myAnimator.enabled = true;
	}

	public void Hide()
	{
		TargetManager.instance.HideTarget(this);
		myGameObject.SetActive(false);
		myAnimator.enabled = false;
		myGroup.alpha = 1.0f;
		NPC = null;
	}

	public void OnDisable()
	{
		Vector3 pos = myTransform.localPosition;
		// Restores the height cached in Awake each time the marker is disabled.
		pos.y = localY;
		myTransform.localPosition = pos;
	}
}
