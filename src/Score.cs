/*
 * Runs the end-of-level tally. Each score is counted up on its label one category at a time, and
 * each finished category is added into the last slot, the total. Stars light and then the victory
 * or lose buttons appear. OnVisible starts the count, while Skip jumps straight to the final
 * values and the result. Object points come from the share of objects remaining, capped at 100.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class Score : MonoBehaviour
{
	public static Score instance;
	bool increment;
	public int[] scores;
	public int speed;
	public int skip;
	public AudioClip victorySound, loseSound;

	Animator myAnimator;
	AudioSource myAudioSource;
	List<Text> scoreTexts;
	int index;
	int receivedStars;

	/// <summary>
	/// Index 0 is morality, 1 object points and 2 the total, which the tally treats as the last
	/// slot; all of them need instance set by Start.
	/// </summary>
	public static int MoralityPoints
	{
		get {
			return instance.scores[0];
		}
		set {
			instance.scores[0] = value;
		}
	}

	public static int ObjectPoints
	{
		get {
			return instance.scores[1];
		}
		set {
			instance.scores[1] = value;
		}
	}

	public static int TotalScore
	{
		get {
			return instance.scores[2];
		}
		set {
			instance.scores[2] = value;
		}
	}

	void Start()
	{
		receivedStars = 0;
		instance = this;
		myAnimator = GetComponent<Animator>();
		myAudioSource = GetComponent<AudioSource>();
		scoreTexts = new List<Text>() {
			GameMenuComponents.instance.moralityPoints,
			GameMenuComponents.instance.objectPoints,
			GameMenuComponents.instance.total
		};
		gameObject.SetActive(false);
	}

	public void PlaySound(AudioClip clip)
	{
		myAudioSource.pitch = 1f;
		myAudioSource.clip = clip;
		myAudioSource.Play();
	}

	bool skipped;

	void FixedUpdate()
	{
		if(increment && !skipped)
		{
			int count = scoreTexts.Count;
			if(count > 0)
			{
				Text text = scoreTexts[index];

				if(text == null)
				{
					return;
				}

				// The label text is the running counter, so it must parse as an integer.
				int shown = int.Parse(text.text);
				if(shown == scores[index])
				{
					if(index < scores.Length-1)
					{
						// Adding each finished category into the total slot means the total's own
						// count-up starts only after all others are included.
						scores[scores.Length-1] += shown;
					}
					else
					{
						Destroy(GetComponent<Button>());
					}

					index++;
					// A zero category moves on at the next tick. Nonzero ones, and the last, pause 0.5 s.
					if(shown != 0 || index == scores.Length)
					{
						increment = false;
						StartCoroutine(WaitGap());
					}
				}
				else
				{
					// Moves at most speed points per physics tick; e.g. speed 5 takes a label from
					// 0 to a target of 12 as 5, 10, 12.
					shown = (int)Mathf.MoveTowards(shown, scores[index], speed);

					// Ticks sound only on frames divisible by skip, so skip must not be zero.
					if(Time.frameCount % skip == 0)
					{
						myAudioSource.pitch = Random.Range(.8f, 1.2f);
						myAudioSource.Play();
					}

					int points = scores[index];
					text.color = points < 0 ? Color.red : points > 0 ? Color.green : Color.white;
					text.text = string.Empty + shown;


					if(index == scores.Length - 1)
					{
						// Each requirement is compared for equality with the value as shown, and a
						// later match overwrites receivedStars with its higher count.
						if(shown == Level.instance.firstStarReq)
						{
							receivedStars = 1;
							GameMenuComponents.instance.firstStar.enabled = true;
						}
						else if(shown == Level.instance.secondStarReq)
						{
							receivedStars = 2;
							GameMenuComponents.instance.secondStar.enabled = true;
						}
						else if(shown == Level.instance.thirdStarReq)
						{
							receivedStars = 3;
							GameMenuComponents.instance.thirdStar.enabled = true;
						}
					}
				}
			}
		}
	}

	IEnumerator WaitGap()
	{
		yield return new WaitForSeconds(.5f);
		if(index < scores.Length)
		{
			increment = true;
		}
		else if(receivedStars > 0)
		{
			// The part after the first underscore of the scene name is the level number; e.g. a
			// scene named Level_4 gives 4.
			int levelIndex = int.Parse(SceneManager.GetActiveScene().name.Split('_')[1]);
			Steam.instance.SetStar(levelIndex, receivedStars);

			PlaySound(victorySound);
			GameMenuComponents.instance.victoryButtons.SetActive(true);
			CanvasGroup group = GameMenuComponents.instance.victoryButtons.GetComponent<CanvasGroup>();
			group.interactable = true;
			group.blocksRaycasts = true;
		}
		else
		{
			PlaySound(loseSound);
			GameMenuComponents.instance.loseButtons.SetActive(true);
			CanvasGroup group = GameMenuComponents.instance.loseButtons.GetComponent<CanvasGroup>();
			group.interactable = true;
			group.blocksRaycasts = true;
		}
	}

	public void Skip()
	{
		if(skipped)
		{
			return;
		}
		// Recomputed here so that skipping before OnVisible still has object points.
		CalculateObjectPoints();

		skipped = true;

		myAnimator.enabled = false;
		GetComponent<CanvasGroup>().alpha = 1f;

		Destroy(GetComponent<Button>());
		StopCoroutine(WaitGap());

		increment = false;

		// The total is rebuilt from zero as the sum of the other categories, so any value it held
		// before is dropped.
		scores[scores.Length - 1] = 0;

		for (int i = 0; i < scores.Length; i++)
		{
			int points = scores[i];

			if(i != scores.Length - 1)
			{
				scores[scores.Length - 1] += points;
			}

			Text text = scoreTexts[i];
			text.color = points < 0 ? Color.red : points > 0 ? Color.green : Color.white;
			text.text = string.Empty + points;
		}

		int combined = scores[scores.Length - 1];

		Image icon = null;
		// The checks use >= and run in order, so a combined 50 with requirements 10, 30 and 60
		// lights the first two stars and sets receivedStars to 2.
		if(combined >= Level.instance.firstStarReq)
		{
			receivedStars = 1;

			icon = GameMenuComponents.instance.firstStar.transform.GetChild(0).GetComponent<Image>();
			Color c = icon.color;
			c.a = 1;
			icon.color = c;
		}

		if(combined >= Level.instance.secondStarReq)
		{
			receivedStars = 2;

			icon = GameMenuComponents.instance.secondStar.transform.GetChild(0).GetComponent<Image>();
			Color c = icon.color;
			c.a = 1;
			icon.color = c;
		}

		if(combined >= Level.instance.thirdStarReq)
		{
			receivedStars = 3;

			icon = GameMenuComponents.instance.thirdStar.transform.GetChild(0).GetComponent<Image>();
			Color c = icon.color;
			c.a = 1;
			icon.color = c;
		}

		myAudioSource.pitch = 1f;
		// icon is set only when some star was reached, so it decides victory or loss.
		if(icon)
		{
			int levelIndex = int.Parse(SceneManager.GetActiveScene().name.Split('_')[1]);
			Steam.instance.SetStar(levelIndex, receivedStars);

			PlaySound(victorySound);
			GameMenuComponents.instance.victoryButtons.SetActive(true);
			CanvasGroup group = GameMenuComponents.instance.victoryButtons.GetComponent<CanvasGroup>();
			group.interactable = true;
			group.blocksRaycasts = true;
		}
		else
		{
			PlaySound(loseSound);
			GameMenuComponents.instance.loseButtons.SetActive(true);
			CanvasGroup group = GameMenuComponents.instance.loseButtons.GetComponent<CanvasGroup>();
			group.interactable = true;
			group.blocksRaycasts = true;
		}
	}

	void CalculateObjectPoints()
	{
		// Example: 6 objects left plus a limit of 2, out of 10 initial objects, gives 80. The
		// result is capped at 100 and truncated.
		float objectAmount = Level.instance.objectsLeft + Level.instance.objectLimit;
		float percentage = (objectAmount / Level.instance.initialObjectAmount) * 100f;

		ObjectPoints = (int)Mathf.Min(percentage, 100.0f);
	}

	public void OnVisible()
	{
		CalculateObjectPoints();
		increment = true;
	}

	public static void ShowVictory()
	{
		// Does nothing when no end score object is assigned.
		if(GameMenuComponents.instance.endScore)
		{
			GameCamera.instance.frozen = false;
			Cursor.visible = true;
			Player.instance.ToggleCursorLock(true, 1f, false);
			GameMenuComponents.instance.targetImages.SetActive(false);
			GameMenuComponents.instance.endScore.SetActive(true);
		}
	}
}
