/*
 * Accumulates the points of one category until they are shown: Add sums points and latches the
 * sound flag, and counts each positive morality addition as a combo kill. Clear resets everything
 * except the key.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public struct PointTextEvent
{
	public int Points { get; set; }
	public int comboKill;
	public int Key { get; set; }
	public bool PlaySound { get; set; }
	public bool moralityPoints;

	public PointTextEvent(int key)
	{
		Key = key;
		// Only the morality key counts toward the combo.
		moralityPoints = key == PointTextManager.MORALITY_POITNS;
		PlaySound = false;
		Points = 0;
		comboKill = 0;
	}

	public PointTextEvent(int points, int key, bool playSound)
	{
		Points = points;
		Key = key;
		PlaySound = playSound;
		moralityPoints = key == PointTextManager.MORALITY_POITNS;
		comboKill = 0;
	}

	public void Add(int points, bool playSound)
	{
		if(moralityPoints && points > 0)
		{
			comboKill++;
		}

		Points += points;
		if(playSound)
		{
			PlaySound = true;
		}
	}

	public void Clear()
	{
		Points = 0;
		PlaySound = false;
		comboKill = 0;
	}
}
