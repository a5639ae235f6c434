/*
 * A waypoint that stops a Zombie and starts its attack animation, then keeps turning it toward the
 * player until it dies or its agent resumes. IsPlayerTarget reports true for this waypoint.
 */
using System.Collections;
using UnityEngine;

public class ZombieAttackWaypoint : Waypoint
{
    public override void OnReach(NPC npc)
    {
        // The cast throws for any NPC that is not a Zombie.
        var zombie = (Zombie) npc;
        // The assignment also stores 0 in animMoveInt, keeping the field and the animator in step.
        zombie.MyMovement.myAnimator.SetInteger("Move", zombie.MyMovement.animMoveInt = 0);
        zombie.MyMovement.myAnimator.SetInteger("Attack", 1);
        // Pausing the agent also keeps the rotation loop running.
        zombie.MyMovement.pauseAgent = true;

        StartCoroutine(Rotate(zombie));
    }

    public override bool IsPlayerTarget()
    {
        return true;
    }

    private IEnumerator Rotate(Zombie zombie)
    {
        while (!zombie.Died && zombie.MyMovement.pauseAgent && zombie != null)
        {
            // Turns only on every third frame.
            if (Time.frameCount % 3 == 0)
            {
                Vector3 dir = (Player.Transform.position - zombie.myTransform.position).normalized;
                // The y part is dropped, so the zombie turns only around the vertical axis.
                Quaternion lookRotation = Quaternion.LookRotation(new Vector3(dir.x, 0, dir.z));
                // At 60 fps the factor is about 0.42, so each turning frame closes about 42% of
                // the remaining angle.
                zombie.myTransform.rotation = Quaternion.Slerp(zombie.myTransform.rotation, lookRotation, 25f * Time.deltaTime);
            }

            yield return null;
        }
    }
}
