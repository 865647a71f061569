using UnityEngine;

/// <summary>
/// The visible beam of a laser gun.
/// </summary>
public class Laser : MonoBehaviour
{
	public GameObject beam;

	public void ShowLaser ()
	{
		beam.SetActive (true);
	}

	public void HideLaser ()
	{
		beam.SetActive (false);
	}
}
