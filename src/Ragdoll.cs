/*
 * Switches a humanoid between Animator-driven animation and a physics ragdoll, then blends back.
 * Awake wraps each rigidbody tagged "Hahmo" or "PassedOut" in a RagdollPart. Setting Ragdolled to
 * true makes every part physical and disables the Animator. Setting it to false, while the NPC is
 * alive, stores each part's pose, re-enables the Animator with a get-up flag and enters
 * blendToAnim. LateUpdate then re-seats and turns the root under the fallen body and fades the
 * stored pose into the animation. The state runs animated, then ragdolled, then blendToAnim, then
 * back to animated.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ragdoll : MonoBehaviour
{
    enum RagdollState
    {
        animated,
        ragdolled,
        blendToAnim
    }

    public bool isRagdollOnStart = false;

    [HideInInspector]
	public Transform myTransform;
	[HideInInspector]
	public List<RagdollPart> ragdollParts;
	[HideInInspector]
	public Animator myAnimator;
    /// <summary>
    /// Unless assigned in the Inspector, this is the first part created in Awake. Zombie polls its
    /// rigidbody for sleep before standing up.
    /// </summary>
    public RagdollPart onePart;
    public virtual NPC myNPC { get; private set; }
	
	RagdollState currentState = RagdollState.animated;
	public float ragdollToMecanimBlendTime = 0.5f;
	float mecanimToGetUpTransitionTime = 0.05f;
	Vector3 ragdolledHipPosition, ragdolledHeadPosition, ragdolledFeetPosition;
	float ragdollingEndTime = -100;
	Transform head, hips, leftFoot, rightFoot;

	public virtual void Awake()
    {
        myAnimator = GetComponent<Animator>();
        myTransform = transform;
		ragdollParts = new List<RagdollPart>();
		head = myAnimator.GetBoneTransform(HumanBodyBones.Head);
		hips = myAnimator.GetBoneTransform(HumanBodyBones.Hips);
		leftFoot = myAnimator.GetBoneTransform(HumanBodyBones.LeftFoot);
		rightFoot = myAnimator.GetBoneTransform(HumanBodyBones.RightFoot);
        myNPC = GetComponent<NPC>();

        foreach (Rigidbody rb in myTransform.GetComponentsInChildren <Rigidbody>())
		{
            // Only "Hahmo" and "PassedOut" rigidbodies become parts. "PassedOut" parts start
            // non-kinematic, so they are limp at once; "Hahmo" parts stay kinematic under
            // animation.
            bool passedOut = rb.tag == "PassedOut";
            if (rb.tag != "Hahmo" && !passedOut)
                continue;

            RagdollPart hitbox = rb.gameObject.AddComponent<RagdollPart>();
            if (onePart == null)
                onePart = hitbox;
            hitbox.myNPC = myNPC;
			hitbox.myRigidbody = rb;
            hitbox.myRigidbody.isKinematic = !passedOut;
            hitbox.myGameObject = rb.gameObject;
			hitbox.myTransform = rb.transform;
			ragdollParts.Add(hitbox);
		}
	}

	public virtual void LateUpdate()
    {
        // Cleared every LateUpdate, so a get-up flag set by the Ragdolled setter is seen by the
        // Animator for a single update.
        myAnimator.SetBool("GetUpFromBack", false);
        myAnimator.SetBool("GetUpFromBelly", false);

        if (currentState == RagdollState.blendToAnim)
		{
			// Only during the first mecanimToGetUpTransitionTime (0.05 s) after standing up is the
			// root re-seated and turned.
			if (Time.time <= ragdollingEndTime + mecanimToGetUpTransitionTime)
			{
				// Shifts the root by the offset from the animated hips to the ragdolled hips. It
				// then drops the root onto the highest raycast hit that is not part of this
				// character, or to y = -20 if nothing is hit.
				Vector3 animatedToRagdolled = ragdolledHipPosition - hips.position;
				Vector3 newRootPosition = myTransform.position + animatedToRagdolled;
				RaycastHit[] hits = Physics.RaycastAll(new Ray(newRootPosition + Vector3.up * 1.2f, Vector3.down));
				newRootPosition.y = -20f;
				foreach (RaycastHit hit in hits)
				{
					if (!hit.transform.IsChildOf(myTransform))
						newRootPosition.y = Mathf.Max(newRootPosition.y, hit.point.y);
				}
                myTransform.position = newRootPosition;

				// Turns the root so the horizontal head-to-feet direction of the animated pose
				// matches that of the ragdolled pose.
				Vector3 ragdolledDirection = ragdolledHeadPosition - ragdolledFeetPosition;
				ragdolledDirection.y = 0;
				Vector3 meanFeetPosition = 0.5f * (leftFoot.position + rightFoot.position);
				Vector3 animatedDirection = head.position - meanFeetPosition;
				animatedDirection.y = 0;

				myTransform.rotation *= Quaternion.FromToRotation(animatedDirection.normalized, ragdolledDirection.normalized);
			}

			// With a 0.5 s blend time, the weight stays 1 for the first 0.05 s. At 0.3 s it is 1 -
			// (0.3 - 0.05) / 0.5 = 0.5, and it reaches 0 at 0.55 s.
			float blendAmount = 1f - (Time.time - ragdollingEndTime - mecanimToGetUpTransitionTime)/ragdollToMecanimBlendTime;
			blendAmount = Mathf.Clamp01(blendAmount);

            foreach (RagdollPart ragdoll in ragdollParts)
			{
				// Overlays the stored ragdoll pose on the animated pose. Only the hips take
				// position; other parts take rotation only.
				if (ragdoll.myTransform != myTransform)
				{
					if (ragdoll.myTransform == hips)
                        ragdoll.myTransform.position = Vector3.Lerp(ragdoll.myTransform.position, ragdoll.storedPosition, blendAmount);
                    ragdoll.myTransform.rotation = Quaternion.Slerp(ragdoll.myTransform.rotation, ragdoll.storedRotation, blendAmount);
				}
			}
			// Clamp01 makes the weight exactly 0 once the blend time has passed, which ends the
			// blend.
			if (blendAmount == 0)
			{
				currentState = RagdollState.animated;
			}
		}
	}

    public void SetKinematic(bool kinematic)
    {
        foreach (RagdollPart ragdoll in ragdollParts)
            ragdoll.myRigidbody.isKinematic = kinematic;
    }

	public virtual bool Ragdolled
    {
		get
        {
            // blendToAnim also counts as ragdolled, so this stays true until the blend has
            // finished.
            return !(currentState == RagdollState.animated);
		}
		set
        {
			if (value)
			{
				// Setting true only acts from the animated state; during blendToAnim it does
				// nothing.
				if (currentState == RagdollState.animated)
				{
                    SetKinematic(false);
					if (myAnimator == null)
						myAnimator = GetComponent<Animator>();
					myAnimator.enabled = false;
					currentState = RagdollState.ragdolled;
				}
			}
			else if (currentState == RagdollState.ragdolled && !myNPC.Died)
			{
                myNPC.OnStandUp();

                ragdollingEndTime = Time.time;
				myAnimator.enabled = true;

                // Parts are made kinematic before their poses are stored, so the stored pose is
                // the final physical one.
                SetKinematic(true);

                foreach (RagdollPart hitbox in ragdollParts)
                    hitbox.StoreNewTransform();

				ragdolledFeetPosition = 0.5f * (leftFoot.position + rightFoot.position);
				ragdolledHeadPosition = head.position;
				ragdolledHipPosition = hips.position;

                Debug.DrawRay(ragdolledHipPosition, Vector3.up, Color.red, 10f);

                // A hips forward axis pointing upward means the body lies on its back, which picks
                // the matching get-up animation.
                if (hips.forward.y > 0)
					myAnimator.SetBool("GetUpFromBack", true);
				else
					myAnimator.SetBool("GetUpFromBelly", true);

				currentState = RagdollState.blendToAnim;
			}
		}
	}
}
