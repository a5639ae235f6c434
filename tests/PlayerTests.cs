/*
 * Drives the player with simulated mouse axes and keys, one engine step at a time, and checks the
 * resulting turn angles, rigidbody velocities and carried-object state. Each test opens a fresh
 * level, and settings such as mouse inversion or run toggling are flipped midway to see how the
 * same input is then handled.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : LevelScene
{
    static Rigidbody PlayerBody => Player.instance.GetComponent<Rigidbody>();

    [Fact]
    public void LookingTurnsPlayerAndCameraWithinLimits()
    {
        OpenLevel();
        Transform camera = GameCamera.instance.myTransform;

        // The saved sensitivity 0.5 turns 5 degrees for each unit of mouse movement.
        Input.SetAxis("Mouse X", 18);
        Input.SetAxis("Mouse Y", 6);
        Engine.Step();
        // 18 × 5 = 90 degrees of yaw; 6 × 5 = 30 degrees of pitch upward, read back as 360 − 30 =
        // 330.
        Assert.Equal(90, Player.Transform.eulerAngles.y, 2);
        Assert.Equal(330, camera.localEulerAngles.x, 2);

        // 11.6 × 5 = 58 more degrees would reach 272, but pitch stops at 275, which is 85 degrees
        // above level.
        Input.SetAxis("Mouse Y", 11.6f);
        Engine.Step();
        Assert.Equal(275, camera.localEulerAngles.x, 2);

        SettingsManager.instance.mouseInvertion = true;
        // With inversion, 2 × 5 = 10 degrees moves the pitch down from 275 to 285.
        Input.SetAxis("Mouse Y", 2);
        Engine.Step();
        Assert.Equal(285, camera.localEulerAngles.x, 2);

        GameCamera.instance.frozen = true;
        // While the camera is frozen, the 9 × 5 = 45 degrees of mouse turn is ignored and yaw
        // stays at 90.
        Input.SetAxis("Mouse X", 9);
        Engine.Step();
        Assert.Equal(90, Player.Transform.eulerAngles.y, 2);
    }

    [Fact]
    public void WalkingSprintingAndJumping()
    {
        OpenLevel();
        Input.Press(KeyCode.W);
        Engine.Step();
        Assert.Equal(new Vector3(0, 0, 12), PlayerBody.velocity);
        Input.Press(KeyCode.LeftShift);
        Engine.Step();
        // Sprinting multiplies the walking speed of 12 by 1.8.
        Assert.Equal(21.6f, PlayerBody.velocity.z, 3);
        Input.Release(KeyCode.LeftShift);
        Input.Release(KeyCode.W);
        Input.Press(KeyCode.D);
        Engine.Step();
        Assert.Equal(new Vector3(12, 0, 0), PlayerBody.velocity);
        Input.Release(KeyCode.D);

        SettingsManager.instance.toggleRun = true;
        // With toggleRun on, a single press of shift keeps sprinting after the key is let go, so
        // walking backward gives −21.6.
        Press(KeyCode.LeftShift);
        Input.Press(KeyCode.S);
        Engine.Step();
        Assert.Equal(-21.6f, PlayerBody.velocity.z, 3);
        Input.Release(KeyCode.S);

        Press(KeyCode.Space);
        Assert.Equal(10, PlayerBody.velocity.y);
        // Lifted to y = 5 with no velocity, the player is in the air, and jumping there adds no
        // upward speed.
        Player.Transform.position = new Vector3(0, 5, 0);
        PlayerBody.velocity = Vector3.zero;
        Press(KeyCode.Space);
        Assert.Equal(0, PlayerBody.velocity.y);
    }

    [Fact]
    public void PickUpCarryRotateAndDrop()
    {
        CarryableItem item = null;
        OpenLevel(() =>
        {
            item = Body("Box", "Small Object").AddComponent<CarryableItem>();
            // The box sits 1.6 in front of the player at a height of 0.7, close enough for the
            // crosshair check to pass.
            item.transform.position = new Vector3(0, 0.7f, 1.6f);
        });
        Engine.Step();
        Assert.True(CrosshairManager.CanInteract());

        Press(KeyCode.Mouse0);
        Rigidbody body = item.myRigidbody;
        Assert.True(PickupManager.IsCarrying(item.gameObject));
        // Carrying moves the box to layer 2, turns its gravity off and raises its angular drag to
        // 10.
        Assert.Equal((2, false, 10f), (item.gameObject.layer, body.useGravity, body.angularDrag));
        Assert.Equal(0, body.velocity.z, 3);
        // Moved 0.1 toward the player, the box is pushed back along +z at 5; in GRAB_POINT mode
        // the same offset gives 10.
        item.transform.position = new Vector3(0, 0.7f, 1.5f);
        Engine.Step();
        Assert.Equal(new Vector3(0, 0, 5), body.velocity);
        item.carryMode = CarryMode.GRAB_POINT;
        item.transform.position = new Vector3(0, 0.7f, 1.5f);
        Engine.Step();
        Assert.Equal(new Vector3(0, 0, 10), body.velocity);

        Input.Press(KeyCode.Mouse1);
        Engine.Step();
        Assert.True(GameCamera.instance.frozen);
        // While the right button is held, the camera is frozen and mouse movement spins the box
        // instead.
        Input.mousePosition = new Vector3(10, 0, 0);
        Engine.Step();
        Assert.NotEqual(Vector3.zero, body.angularVelocity);
        Input.Release(KeyCode.Mouse1);
        Engine.Step();
        Assert.False(GameCamera.instance.frozen);

        // Dropping sets walk speed back to 12 whatever it was, and restores layer 0, gravity and
        // an angular drag of 0.05.
        PlayerMovement.walkSpeed = 3;
        Press(KeyCode.Mouse0);
        Assert.False(PickupManager.IsCarrying());
        Assert.Equal((0, true, 0.05f, 12f), (item.gameObject.layer, body.useGravity, body.angularDrag, PlayerMovement.walkSpeed));

        body.velocity = Vector3.zero;
        item.transform.position = new Vector3(0, 0.7f, 1.6f);
        Engine.Step();
        Press(KeyCode.Mouse0);
        Assert.True(PickupManager.IsCarrying());
        // Pushed out to z = 5, too far from the player, the box is let go.
        item.transform.position = new Vector3(0, 0.7f, 5);
        Engine.Step();
        Assert.False(PickupManager.IsCarrying());
    }
}
