using UnityEngine;

// Targetable NPC
public class NPCTarget : NPC {

	public const int SOFT_KILL_ACHIEVEMENT = 7;
	/// <summary>
	/// Set by a hard hit from a Soft Object; if still set when the NPC dies, the soft-kill
	/// achievement unlocks.
	/// </summary>
	private bool softKill;
	public int type;         // Which type of target this NPC is
	public Material material;
	[HideInInspector]
	public TargetImage myTargetImage;                    // When this NPC dies, the associated TargetImage script stores that data, and the image for future use

	protected override void Start () {
		base.Start();
		TargetManager.instance.CreateNewTarget(this);
	}
	// They only die if the player or another NPC rams into them
	public override void CheckCollision (Collision col) {
		if (Died) { return; }

		GameObject go = col.gameObject;
		if (PickupManager.IsCarrying(go)) { return; }

		if (go.CompareTag("Player")) { return; }

		// Impact was powerful enough
		if (col.relativeVelocity.sqrMagnitude > killThreshold * killThreshold) {
			bool killed = go.layer == 17;
			if (killed || NPC.TagDamage(go) > 0) {
				// override the bonus that could be awarded
				if (!killed) { softKill = false; }
				// This will award points to the player:
				Die();
			} else {
				if (!killed && go.CompareTag("Soft Object")) { softKill = true; }
				// Bounced away:
				standUpAt = Time.time + 5f;
				Ragdoll();
			}
		}
	}

	public override bool Die (bool grantPoints=true) {
		// Already dead
		if (!base.Die(grantPoints)) { return false; }
		// Hide the Target Icon:
		myTargetImage.FadeOut();
		if (softKill) {
			Steam.instance.UnlockAchievement(Steam.Achievement.ACH_SOFT);
		}
		return true;
	}
	public override void OnStandUp () {
		base.OnStandUp();
		softKill = false;
	}
}
