/*
 * Moves the player each frame while input is on. The bound keys give a direction from the player's
 * forward and right, which is scaled to walkSpeed and, while running, by the sprint modifier. A
 * jump sets the upward speed, but only when a short downward ray hits something.
 */
using UnityEngine;

/// <summary>
/// Walks the player with the bound keys at walkSpeed, faster while sprinting, and jumps from the
/// ground.
/// </summary>
public class PlayerMovement : MonoBehaviour
{
    public static float walkSpeed;

    private Rigidbody myRigidbody;
    private Transform myTransform;
    private bool running;

    private void Start()
    {
        // walkSpeed is static, and it is reset to WALK_FORCE whenever a player starts.
        walkSpeed = SettingsManager.WALK_FORCE;
        myRigidbody = GetComponent<Rigidbody>();
        myTransform = transform;
    }

    private void Update()
    {
        if (!Player.UserInput)
            return;

        Keybindings keys = SettingsManager.instance.keybindings;
        // With toggle run the sprint key switches running on and off; otherwise it is held.
        if (SettingsManager.instance.toggleRun)
        {
            if (Input.GetKeyDown(keys.sprint))
                running = !running;
        }
        else
        {
            running = Input.GetKey(keys.sprint);
        }

        Vector3 direction = Vector3.zero;
        if (Input.GetKey(keys.forward))
            direction += myTransform.forward;
        if (Input.GetKey(keys.backward))
            direction -= myTransform.forward;
        if (Input.GetKey(keys.right))
            direction += myTransform.right;
        if (Input.GetKey(keys.left))
            direction -= myTransform.right;

        // Normalising keeps diagonals at the same speed: forward plus right has length about 1.41
        // before and 1 after. Opposite keys cancel to zero.
        Vector3 velocity = direction.normalized * walkSpeed * (running ? SettingsManager.SPRINT_SPEED_MODIFIER : 1f);
        // Keeping the body's vertical speed lets gravity, and a jump already under way, carry on.
        velocity.y = myRigidbody.velocity.y;
        if (Input.GetKeyDown(keys.jump) && OnGround())
            velocity.y = SettingsManager.JUMP_FORCE;
        myRigidbody.velocity = velocity;
    }

    private bool OnGround()
    {
        float reach = SettingsManager.PLAYER_HEIGHT_STANDING / 2 + SettingsManager.DISTANCE_TO_GROUND;
        return Physics.Raycast(myTransform.position, Vector3.down, reach, Physics.DefaultRaycastLayers);
    }
}
