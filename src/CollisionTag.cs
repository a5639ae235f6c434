/*
 * Pairs an inspector-editable tag with a multiplier that EntityCollision applies to impacts from
 * objects with that tag.
 */
using UnityEngine;

[System.Serializable]
public class CollisionTag{
	public string tag;
	public float multiplier;
}
