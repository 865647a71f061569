/*
 * Creates particle objects from prefabs at given spots and destroys each one after
 * particleLifeTime, unless particles are off.
 */
using UnityEngine;

/// <summary>
/// Spawns short-lived dust and hit effects when particles are switched on.
/// </summary>
public class GameParticlesManager : MonoBehaviour
{
	public static GameParticlesManager instance;

	public GameObject runParticlePrefab;
	public GameObject hitParticlePrefab;
	public float particleLifeTime = 1f;

	void Awake ()
	{
		// The most recent Awake becomes the instance.
		instance = this;
	}

	public void ShowRunParticle (Vector3 pos)
	{
		Spawn (runParticlePrefab, pos, Quaternion.identity);
	}

	public void ShowHitParticle (Vector3 pos, float angle, Color color)
	{
		GameObject p = Spawn (hitParticlePrefab, pos, Quaternion.Euler (0f, 0f, angle));
		if (p == null)
			return;
		SpriteRenderer r = p.GetComponent<SpriteRenderer> ();
		if (r != null)
			r.color = color;
	}

	GameObject Spawn (GameObject prefab, Vector3 pos, Quaternion rot)
	{
		if (prefab == null || !GameConfig.instance.Particles)
			return null;
		GameObject p = Instantiate (prefab, pos, rot);
		Destroy (p, particleLifeTime);
		return p;
	}
}
