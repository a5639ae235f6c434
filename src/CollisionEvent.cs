/*
 * Holds a point value paired with a collision type string.
 */
using UnityEngine;

public class CollisionEvent{

	public int points;
	public string collisionType;

	public CollisionEvent(int points, string collisionType){
		this.points = points;
		this.collisionType = collisionType;
	}

}
