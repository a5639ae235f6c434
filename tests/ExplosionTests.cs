/*
 * Builds a level full of things a blast can reach, sets off one Explosion at (0, 0, 5) whose mask
 * covers every layer, and checks each reaction. The target dies, both breakables break, the car
 * loses its door and is pushed away, the mine's own blast is switched on, the crate is pushed
 * forward, and the player loses health by distance. Engine time is then run to bracket how long
 * the blast object lasts and how long a looping fire lasts.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ExplosionTests : LevelScene
{
    [Fact]
    public void ExplosionHitsEverythingAround()
    {
        // These locals are filled inside callbacks that run when the scene loads, so they stay
        // null until OpenLevel returns.
        NPCTarget npc = null;
        BreakableObjectParent vase = null, window = null;
        CarMovement car = null;
        CarPart door = null;
        Mine mine = null;
        GameObject crate = null, blast = null, fire = null;
        OpenLevel(() =>
        {
            npc = Npc<NPCTarget>("Target", new Vector3(0, 0, 8));
            vase = Breakable("Vase", 26, new Vector3(3, 0, 5));
            window = Breakable("Window", 24, new Vector3(-3, 0, 5));
            car = Body("Car", "Untagged", 17).AddComponent<CarMovement>();
            car.waypoints = new List<Waypoint>();
            car.transform.position = new Vector3(6, 0, 6);
            // The door is a separate child with its own collider on the car's layer; the blast is
            // expected to unparent it and give it a Rigidbody.
            door = Child("Door", car.gameObject).AddComponent<CarPart>();
            door.gameObject.AddComponent<BoxCollider>();
            door.gameObject.layer = 17;
            // The Mine sits two levels below the root body, so transform.root is moved to place
            // the whole mine 12 units out; its blast child starts inactive and must be active
            // afterwards.
            mine = Child("Charge", Child("Body", Body("Mine", "Untagged", 25))).AddComponent<Mine>();
            mine.transform.root.position = new Vector3(0, 0, 12);
            mine.osat = Child("Casing");
            mine.explosion = Child("MineBlast", mine.gameObject);
            mine.explosion.AddComponent<ParticleSystem>();
            mine.explosion.AddComponent<Explosion>();
            mine.explosion.SetActive(false);
            crate = Body("Crate");
            crate.transform.position = new Vector3(0, 0, 10);
            fire = Child("Fire");
            // A looping particle system is handed to Incendiary, so the fire's end is set by
            // Incendiary and not by the particles.
            fire.AddComponent<ParticleSystem>().loop = true;
            fire.AddComponent<Incendiary>().particles = fire.GetComponent<ParticleSystem>();
        });
        // The blast is built after the level is open so that every object above already exists; ~0
        // sets every bit of the layer mask.
        Engine.Build(() =>
        {
            blast = Child("Blast");
            blast.transform.position = new Vector3(0, 0, 5);
            blast.AddComponent<ParticleSystem>();
            blast.AddComponent<Explosion>().layerMask = ~0;
        });

        Assert.True(npc.Died);
        Assert.True(vase.broken && window.broken);
        // BuildLevel starts the level with 10 objects, and the two broken objects account for the
        // drop to 8.
        Assert.Equal(8, Level.instance.objectsLeft);
        Assert.True(door.transform.parent == null && door.GetComponent<Rigidbody>() != null);
        Assert.True(mine.explosion.activeSelf);
        Assert.True(crate.GetComponent<Rigidbody>().velocity.z > 0);
        // The player stands at the origin, 5 units from the blast; the expected value is 100 − 100
        // × (1 − 5/30) ≈ 16.67, checked to 2 decimals.
        Assert.Equal(100 - 100 * (1 - 5 / 30f), Player.Health, 2);
        // One more step has to pass before the casing is gone and the car's velocity is read.
        Engine.Step();
        Assert.True(mine.osat == null);
        // A positive dot product means the car moves away from the blast centre.
        Assert.True(Vector3.Dot(car.myRigidbody.velocity, car.transform.position - blast.transform.position) > 0);
        // Alive after 1.9 s and gone by 2.1 s, so the blast lasts about two seconds.
        Engine.Run(1.9f);
        Assert.True(blast != null);
        Engine.Run(0.2f);
        Assert.True(blast == null);

        // The fire's particles still play 12 s later; the object survives 1.5 s more and is gone
        // within the next second.
        Engine.Run(12);
        Assert.True(fire.GetComponent<ParticleSystem>().IsAlive());
        Engine.Run(1.5f);
        Assert.True(fire != null);
        Engine.Run(1);
        Assert.True(fire == null);
    }
}
