/*
 * Builds NPC walkers and cars on short waypoint routes inside a level, runs the engine, and checks
 * the order in which waypoints are reached and the speeds the cars take. Walkers share one static
 * list that each Mark waypoint appends to when reached, so routes are read back out of that list
 * after the run. The car test samples the rigidbody's speed at set points to check a velocity
 * waypoint, a timed brake and the removal of the car at the end of its route.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class MovementTests : LevelScene
{
    /// <summary>A waypoint whose action notes who reached it.</summary>
    class Mark : Waypoint
    {
        /// <summary>
        /// Static, so it outlives each run and is shared by every walker; the walker test clears it
        /// before building its level.
        /// </summary>
        public static List<string> reached = new List<string>();
        /// <summary>
        /// Each entry is the NPC's name followed directly by the waypoint's one-letter name, such
        /// as LOOPA, which is how Route and Second split entries apart.
        /// </summary>
        public override void OnReach(NPC npc) => reached.Add(npc.name + name);
    }

    static NPCMovement Walker(WaypointLoopType loop, float x)
    {
        NPCMovement walker = Npc<NPCTarget>(loop.ToString(), new Vector3(x, 0, 0)).gameObject.AddComponent<NPCMovement>();
        walker.GetComponent<Animator>().stateTag = "Move";
        NavMeshAgent agent = walker.gameObject.AddComponent<NavMeshAgent>();
        (agent.speed, agent.stoppingDistance) = (20, 0.5f);
        walker.loopType = loop;
        // Waypoints named A, B and C sit under a parent named after x, so each walker gets its own
        // route; with x = 0 they lie at (0,0,10), (5,0,15) and (0,0,20), with B jutting sideways.
        walker.waypoints = "ABC".Select((c, i) => Child(c.ToString(), Child("Route" + x)).AddComponent<Mark>()).Cast<Waypoint>().ToList();
        for (int i = 0; i < 3; i++)
            walker.waypoints[i].transform.position = new Vector3(x + (i == 1 ? 5 : 0), 0, 10 + 5 * i);
        return walker;
    }

    [Fact]
    public void NpcsFollowTheirWaypointsInEachLoopType()
    {
        Mark.reached.Clear();
        OpenLevel(() =>
        {
            foreach (WaypointLoopType loop in new[] { WaypointLoopType.SINGLE, WaypointLoopType.LOOP, WaypointLoopType.LOOP_AND_REVERSE, WaypointLoopType.LOOP_AND_TELEPORT })
                Walker(loop, 20 * (int)loop);
            // Reverse looping over a single waypoint; only reaching A is checked. It is renamed
            // inside the build callback, before any run, so its entries read LoneA and stay out of
            // the LOOP_AND_REVERSE route.
            NPCMovement lone = Walker(WaypointLoopType.LOOP_AND_REVERSE, 100);
            (lone.name, lone.waypoints) = ("Lone", lone.waypoints.Take(1).ToList());
        });
        Engine.Run(6);
        // Keeps entries whose text minus the final letter equals the loop name and joins their
        // final letters, so LOOPA then LOOPB gives AB.
        string Route(WaypointLoopType loop) => string.Concat(Mark.reached.Where(r => r[..^1] == loop.ToString()).Select(r => r.Last()));
        Assert.Equal("ABC", Route(WaypointLoopType.SINGLE));
        Assert.StartsWith("ABCABC", Route(WaypointLoopType.LOOP));
        // After C the reversing walker heads back through B instead of starting again at A.
        Assert.StartsWith("ABCBAB", Route(WaypointLoopType.LOOP_AND_REVERSE));
        Assert.StartsWith("ABCABC", Route(WaypointLoopType.LOOP_AND_TELEPORT));
        Assert.Contains("LoneA", Mark.reached);
        // Teleported back to A rather than walking there.
        int Second(string reach) => Mark.reached.Select((r, i) => (r, i)).Where(p => p.r == reach).ElementAt(1).i;
        // Second finds the list position of the second time an entry appears; both walkers have
        // the same speed and route shape, so the teleporting one reaching A again earlier shows it
        // skipped the walk from C.
        Assert.True(Second("LOOP_AND_TELEPORTA") < Second("LOOPA"));
    }

    [Fact]
    public void CarsFollowTheirWaypoints()
    {
        CarMovement car = null;
        MovingCar escaping = null;
        OpenLevel(() =>
        {
            car = Body("Car", "Untagged", 17).AddComponent<CarMovement>();
            car.transform.position = new Vector3(20, 0, 0);
            VelocityWaypoint speed = Add<VelocityWaypoint>("Speed");
            speed.velocity = 10;
            BrakeWaypoint brake = Add<BrakeWaypoint>("Brake");
            (brake.amount, brake.time) = (5, 1);
            car.waypoints = new List<Waypoint> { speed, brake, Add<DestroyWaypoint>("Scrapyard") };
            // Speed, brake and scrapyard waypoints lie 20 apart along z, starting at the car's own
            // position (20,0,0).
            for (int i = 0; i < 3; i++)
                car.waypoints[i].transform.position = new Vector3(20, 0, 20 * i);
            escaping = Body("Getaway").AddComponent<MovingCar>();
            escaping.waypoints = new List<Waypoint> { Add<VelocityWaypoint>("Go"), Add<EscapeWaypoint>("Border") };
            ((VelocityWaypoint)escaping.waypoints[0]).velocity = 10;
            ((EscapeWaypoint)escaping.waypoints[1]).reachKey = "";
            escaping.waypoints[1].transform.position = new Vector3(0, 0, 40);
        });
        Rigidbody body = car.myRigidbody;
        // z above 19 means the car has reached the brake waypoint, moving at the velocity
        // waypoint's 10.
        Assert.True(Engine.RunUntil(() => body.transform.position.z > 19));
        Assert.Equal(10, body.velocity.magnitude, 1);
        Engine.Run(0.5f);
        // Brake amount 5 over time 1: half a second in, 10 − 5 × 0.5 = 7.5.
        Assert.Equal(7.5f, body.velocity.magnitude, 0);
        Engine.Run(1);
        // By now the one-second brake has run out, so the speed must hold steady over the next
        // second.
        float released = body.velocity.magnitude;
        Engine.Run(1);
        Assert.Equal(released, body.velocity.magnitude, 1);
        // Unity's overloaded equality makes a destroyed component compare equal to null, so this
        // waits until the car has been removed.
        Assert.True(Engine.RunUntil(() => car == null));
        // Once the car is gone, player input must be off and no end score set.
        Assert.False(Player.UserInput);
        Assert.True(GameMenuComponents.instance.endScore == null);
    }
}
