using UnityEngine;

/// <summary>
/// Keeps the camera over the controlled stickman's torso while following is allowed.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    public bool allowFollow;

    void LateUpdate()
    {
        if (!allowFollow || GameplayController.instance == null)
        {
            return;
        }
        Stickman s = GameplayController.instance.controlStickman;
        if (s == null || !s.isAlive)
        {
            return;
        }
        Vector3 target = s.torso.position;
        transform.position = new Vector3(target.x, target.y, transform.position.z);
    }
}
