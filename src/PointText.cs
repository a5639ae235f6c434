/*
 * A pooled floating score label: each enable restarts it at a fixed height (65 in arcade levels,
 * else 5). It then rises 110 units per second, and from a height of 200 it fades over one second
 * and deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointText : Text
{
	[HideInInspector] public AudioSource myAudioSource;
	[HideInInspector] public bool bigEnough;
	[HideInInspector] public CanvasGroup group;
	[HideInInspector] public GameObject myGameObject;
	[HideInInspector] public Vector3 targetPosition;
	[HideInInspector] public RectTransform myTransform;

	void Awake()
	{
		base.Awake();

		myGameObject = gameObject;
		myTransform = rectTransform;
		group = GetComponent<CanvasGroup>();
		myAudioSource = GetComponent<AudioSource>();
	}

	void OnEnable()
	{
		base.OnEnable();

		myTransform.localPosition = Vector3.up * (ArcadeLevel.instance != null ? 65f : 5f);
		group.alpha = 1;
	}

	void Update()
	{
		myTransform.localPosition += Vector3.up * 110f * Time.deltaTime;
		
		if(myTransform.localPosition.y >= 200f)
		{
			group.alpha -= Time.deltaTime;

			if(group.alpha <= 0)
			{
				myGameObject.SetActive(false);
				// Restores sound for the next reuse, because the manager may have switched it off.
				myAudioSource.playOnAwake = true;
			}
		}
	}
}
