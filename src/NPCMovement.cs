using System.Collections.Generic;
using UnityEngine;

// This script is attached to the NPC

[RequireComponent(typeof(UnityEngine.AI.NavMeshAgent))]
public class NPCMovement : MonoBehaviour {

	[HideInInspector]
	public NPC myNPC;             // Link to the NPC

	[HideInInspector]
	public Animator myAnimator;   // Link to the Animator we use to animate the NPC's movements

	[HideInInspector]
	public UnityEngine.AI.NavMeshAgent myAgent;   // Link to the NPC's NavMeshAgent component, for pathfinding through waypoints

	public WaypointLoopType loopType;   // What should we do with the waypoints, when we reach the end of the list?
	public List<Waypoint> waypoints;    // The NPC will move through each of these

	// The target position
	private Vector3 target;

	// Which waypoint are we currently heading to
	private int index;

	[HideInInspector]
	public int animMoveInt;

	// Value given to the Animator's "Move" parameter while moving
	public int moveAnimation = 1;

	// Do we move forward through the list, or backwards?
	private int direction = 1;


	public bool pauseAgent {
		get;
		set;
	}

	public Waypoint CurrentWaypoint {
		get;
		set;
	}

	// Get references to essential scripts and components
	public void Awake () {
		myNPC = GetComponent<NPC>();
		myAnimator = GetComponent<Animator>();
		myAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
	}

	// Our NPC is moved using the NavMeshAgent
	private void Update () {
		// Movement is paused
		if (pauseAgent) { return; }
		// Fix for NPCs falling off ramps
		if (!myAgent.isOnNavMesh) {
			if (myNPC.myRagdoll != null && myNPC.myRagdoll.Ragdolled) {
				// No NavMesh, and ragdolled! fell of the edge, maybe..
				// Stop checking
				return;
			} else {
				// Just disable and re-enable the agent
				myAgent.enabled = false;
				// Toggling the agent makes it try to attach to the NavMesh again; this repeats
				// each frame until isOnNavMesh is true.
				myAgent.enabled = true;
				return;
			}
		}
		// Disable the Agent when the NPC is down
		bool stopAgent = IsStopped();
		// Set every frame so the agent resumes as soon as IsStopped turns false.
		myAgent.isStopped = stopAgent;
		if (stopAgent) { return; }

		// Normal behaviour
		if (CurrentWaypoint != null) {
			// Do we need to seek the player?
			if (CurrentWaypoint.IsPlayerTarget()) {
				// One unit below the player's transform; the reach distance and the wall check
				// both use this point.
				Vector3 playerPos = Player.Transform.position + Vector3.down;
				// Reached the player?
				if (Vector3.Distance(myNPC.myTransform.position, playerPos) < myAgent.stoppingDistance && !WallBetween(playerPos)) {
					// The player waypoint is kept, so this repeats every frame while the player
					// stays in reach.
					CurrentWaypoint.OnReach(myNPC);
				}
				// Update the way to the player if required
				else {
					myAnimator.SetInteger("Attack", 0);

					myAnimator.SetInteger("Move", animMoveInt = moveAnimation);
					// Wait until the path is computed
					if (myAgent.pathPending) { return; }
					// Only change your desination if the player is at a different position
					if (Vector3.Distance(target, playerPos) > 0.01f) {
						target = playerPos;
						myAgent.SetDestination(target);
					}
				}
			}
			// NPC is headed to a Waypoint
			else {
				// Wait until the path is computed
				if (myAgent.pathPending) { return; }
				// Is the NPC close to a Waypoint? then they performs the action they are programmed to do
				if (myAgent.remainingDistance < myAgent.stoppingDistance) {
					// Disable automatic rotation
					myAgent.updateRotation = false;

					if (myAnimator != null) {
						myAnimator.SetInteger("Move", animMoveInt = 0);
					}

					// What action should this Waypoint perform?
					CurrentWaypoint.OnReach(myNPC);
					// No longer targeting this Waypoint
					CurrentWaypoint = null;

					// Loop through the waypoints
					if (loopType == WaypointLoopType.LOOP) {
						// Move on to the next index in the wavepoints list
						index += direction;
						// Are we back at the beginning of the list?
						if (index == waypoints.Count) {
							// NPC will start heading for the first Waypoint again, on the next loop
							index = 0;
						}
					}
					// Move through the waypoints to the end, then reverse
					else if (loopType == WaypointLoopType.LOOP_AND_REVERSE) {
						// Heading towards the end of the list?
						if (direction == 1) {
							// Have we reached the end of the list?
							if (index + 1 == waypoints.Count) {
								// NPC will start heading towards the beginning of the list on the next loop
								direction *= -1;
							}
							// Move on to the next index in the wavepoints list; a single waypoint stays at 0
							index = Mathf.Clamp(index + direction, 0, waypoints.Count - 1);
						}
						// Heading backwards towards the start of the list?
						else {
							// Have we reached the start of the list?
							if (index == 0) {
								// NPC will start heading towards the end of the list on the next loop
								direction *= -1;
							}
							// Move on to the next index in the wavepoints list; a single waypoint stays at 0
							index = Mathf.Clamp(index + direction, 0, waypoints.Count - 1);
						}

					}
					// Move through waypoints then teleport back to the first position in the list
					else if (loopType == WaypointLoopType.LOOP_AND_TELEPORT) {
						index += direction;
						// Reached the end of the list
						if (index == waypoints.Count) {
							// Teleport back to first waypoint
							index = 0;
							// After the last waypoint the NPC jumps straight to the first one
							// instead of walking back.
							Transform firstWay = waypoints[index].myTransform;
							myNPC.myTransform.position = firstWay.position;
							myNPC.myTransform.rotation = firstWay.rotation;
						}
					}
				}
			}
		} else if (waypoints.Count > 0) {
			CurrentWaypoint = waypoints[index];

			// NavMeshAgent is null on death
			if (myAgent != null && CurrentWaypoint != null) {
				target = CurrentWaypoint.myTransform.position;
				// Rotation was turned off on arrival at the previous waypoint.
				myAgent.updateRotation = true;
				myAgent.SetDestination(target);


			}
			// SINGLE consumes the list: removing at index shifts the next waypoint into this slot,
			// and once the list is empty the NPC stays idle.
			if (loopType == WaypointLoopType.SINGLE) {
				waypoints.RemoveAt(index);
			}

			if (myAnimator != null) {
				myAnimator.SetInteger("Move", animMoveInt = moveAnimation);
			}
		}
	}
	/// <summary>
	/// Only arcade levels check walls. The ray starts half a unit above the NPC, but dir is taken
	/// from the unraised NPC position, so the ray ends one unit above playerPos, at the player's
	/// own position.
	/// </summary>
	private bool WallBetween (Vector3 playerPos) {
		if (ArcadeLevel.instance == null) { return false; }
		Vector3 dir = playerPos + Vector3.up * 0.5f - myNPC.myTransform.position;
		return Physics.Raycast(myNPC.myTransform.position + Vector3.up * 0.5f, dir, dir.magnitude, ArcadeLevel.instance.wallCheckMask);
	}

	// Returns True if the NPC is Stopped (in any way)
	public virtual bool IsStopped () {
		// Stopped if ragdolled
		if (myNPC && myNPC.myRagdoll != null && myNPC.myRagdoll.Ragdolled) { return true; }

		// With no move animation requested the agent is not held stopped; the Animator state
		// only matters once Move was set non-zero.
		if (animMoveInt == 0) { return false; }

		// Stopped if idle
		return !myAnimator.GetCurrentAnimatorStateInfo(0).IsTag("Move");
	}
}
