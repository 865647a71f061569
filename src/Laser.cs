using UnityEngine;

/// <summary>
/// The visible beam of a laser gun.
/// </summary>
public class Laser : MonoBehaviour
{
	public GameObject beam;

	GameObject Beam {
		get {
			return beam != null ? beam : gameObject;
		}
	}

	public void ShowLaser ()
	{
		Beam.SetActive (true);
	}

	public void HideLaser ()
	{
		Beam.SetActive (false);
	}
}
