using UnityEngine;

/// <summary>
/// The on-screen movement stick; RawValue is the stick's offset (the move buttons write it too).
/// </summary>
public class Joystick : MonoBehaviour
{
    public Vector2 RawValue;
}
