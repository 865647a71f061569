using UnityEngine;

/// <summary>
/// The height above the ground that a stickman's body keeps.
/// </summary>
public class MaintainHeight : MonoBehaviour
{
	public float desiredHeight = 4f;
}
