/*
 * Each frame moves the assigned StickmanMovement by the joystick's horizontal sign and repeats its
 * attack while the pad is held. ChangeControl shows only the control group the player chose.
 */
using UnityEngine;

/// <summary>
/// Drives the player's stickman from the joystick and the attack pad, and shows the chosen control scheme.
/// </summary>
public class Controller : MonoBehaviour
{
    public StickmanMovement currentStickmanMovement;
    public Joystick movementJoystick;
    public GameObject[] controlGroups;

    bool attackPressed;

    public void ChangeControl()
    {
        // Without this guard the clamp's upper bound would be −1.
        if (controlGroups.Length == 0)
        {
            return;
        }
        // An out-of-range setting is clamped; Control 5 with three groups shows group 2.
        int control = Mathf.Clamp(GameConfig.instance.Control, 0, controlGroups.Length - 1);
        for (int i = 0; i < controlGroups.Length; i++)
        {
            controlGroups[i].SetActive(i == control);
        }
    }

    public void Attack(bool pressed)
    {
        attackPressed = pressed;
        if (!pressed && currentStickmanMovement != null)
        {
            currentStickmanMovement.StopAttack();
        }
    }

    void Update()
    {
        if (currentStickmanMovement == null)
        {
            return;
        }
        float x = movementJoystick.RawValue.x;
        if (x != 0)
        {
            // Only the sign is used, so any stick tilt moves at the same rate.
            currentStickmanMovement.Move(Mathf.Sign(x));
        }
        if (attackPressed)
        {
            // The attack points along the side the stickman faces and repeats every frame while
            // held.
            currentStickmanMovement.Attack(new Vector3(currentStickmanMovement.lookSide, 0, 0));
        }
    }
}
