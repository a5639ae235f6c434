/*
 * Collects point awards into one accumulator per category. At most every 0.75 seconds it turns
 * each nonzero sum into a floating text taken from a pool of PointText objects. The morality combo
 * count of each window can unlock the double or triple achievement, and outside arcade levels
 * morality sums are also added to the score. Start must run before any DispatchText call, since it
 * creates the accumulators.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PointTextManager : MonoBehaviour
{
	public static PointTextManager instance;
	public static RectTransform myTransform;
	public PointText killTextPrefab;

	public AudioClip positiveHitSound, negativeHitSound;
	
	List<PointText> killTexts;
	public int reservedAmount = 5;
	public bool allowGrowth;

	public const int POINTS = 0;
	public const int MORALITY_POITNS = 1;
	public const int OBJECT_POITNS = 2;

	void Start()
	{
		instance = this;
		myTransform = GetComponent<RectTransform>();
		localizedPointTexts = new string[]{
			LocalizationManager.instance.GetLocalizedValue("points"),
			LocalizationManager.instance.GetLocalizedValue("morality_points"),
			LocalizationManager.instance.GetLocalizedValue("object_points")
		};

		events = new PointTextEvent[] {
			new PointTextEvent(POINTS),
			new PointTextEvent(MORALITY_POITNS),
			new PointTextEvent(OBJECT_POITNS)
		};
		killTexts = new List<PointText>();
		for (int i = 0; i < reservedAmount; i++)
		{
			PointText killText = Instantiate(killTextPrefab, myTransform);
			// Pooled texts start inactive, and GetAvailableKillText treats an inactive text as
			// free.
			killText.myGameObject.SetActive(false);
			killTexts.Add(killText);
		}
	}

	string[] localizedPointTexts;

	float lastDispatch;

	PointTextEvent[] events;

	float nextSumIteration;

	void Update()
	{
		if(Time.time < nextSumIteration)
		{
			return;
		}
		nextSumIteration = Time.time + .75f;

		for (int i = 0; i < events.Length; i++)
		{
			// PointTextEvent is a struct, so this copy is changed and then written back to the
			// array at the end of the loop.
			PointTextEvent ev = events[i];
			if(i == MORALITY_POITNS)
			{
				// Example: three positive morality awards in one window give comboKill 3 and the
				// triple achievement; exactly two give the double.
				if(ev.comboKill > 2)
				{
					Steam.instance.UnlockAchievement(Steam.Achievement.ACH_TRIPLE);
				}
				else if(ev.comboKill == 2)
				{
					Steam.instance.UnlockAchievement(Steam.Achievement.ACH_DOUBLE);
				}
			}

			if(ev.Points != 0)
			{
				if(ArcadeLevel.instance == null && i == MORALITY_POITNS)
				{
					Score.MoralityPoints += ev.Points;
				}

				New(ev.Points, ev.Key, ev.PlaySound);
			}
			ev.Clear();
			events[i] = ev;
		}
	}

	void New(int points, int key, bool playSound)
	{
		PointText killText = GetAvailableKillText();
		// With no free text and growth turned off, the award is not shown.
		if(killText != null)
		{
			bool isPositive = points >= 0;

			if(SettingsManager.instance.pointSounds)
			{
				if(!playSound)
				{
					killText.myAudioSource.playOnAwake = false;
				}
				else
				{
					killText.myAudioSource.clip = isPositive ? positiveHitSound : negativeHitSound;
					killText.myAudioSource.pitch = Random.Range(.8f, 1.2f);
				}
			}
			else
			{
				killText.myAudioSource.playOnAwake = false;
			}

			if(SettingsManager.instance.displayPoints)
			{
				killText.color = isPositive ? Color.green : Color.red;
				// Example: -3 morality points give a red label of -3 followed by the localized
				// morality text; positive values get a leading plus.
				killText.text = (isPositive ? "+" : string.Empty) + points + " " + localizedPointTexts[key];
				
				killText.myGameObject.SetActive(true);
			}
		}
	}

	internal PointText GetAvailableKillText()
	{
		foreach (PointText killText in killTexts)
		{
			if(killText.myGameObject != null && !killText.myGameObject.activeInHierarchy)
			{
				return killText;
			}
		}

		if(allowGrowth)
		{
			PointText killText = Instantiate(killTextPrefab, transform);
			killText.myGameObject = killText.gameObject;
			killTexts.Add(killText);
			return killText;
		}

		return null;
	}

	public void DispatchText(int points, int key)
	{
		DispatchText(points, key, true);
	}

	public void DispatchText(int points, int key, bool playSound)
	{
		if(points == 0 || (GameMenuComponents.instance.endScore != null && GameMenuComponents.instance.endScore.activeInHierarchy))
		{
			return;
		}

		// key indexes the array directly, so it must be POINTS, MORALITY_POITNS or OBJECT_POITNS.
		events[key].Add(points, playSound);
	}
}
