/*
 * Controls global game time: Awake sets the physics step from fixedDeltaTime, FreezeTime and
 * NormalTime set the time scale directly, and SlowTime slows both time scale and physics step by
 * slowTimeFactor for a while before restoring them.
 */
using UnityEngine;
using System.Collections;

public class GameTimeManager: MonoBehaviour {
	public static GameTimeManager instance;
	[SerializeField] float fixedDeltaTime;
	[SerializeField] float slowTimeFactor;
	public float slowTimeDuration;
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		Time.fixedDeltaTime = fixedDeltaTime;
	}

	public void FreezeTime()
	{
		Time.timeScale = 0f;
	}

	public void SlowTime()
	{
		// Stopping the running coroutine first means a repeated call restarts the slow period
		// instead of running two overlapping ones.
		StopCoroutine ("coroSlowTime");
		StartCoroutine ("coroSlowTime");
	}

	public void NormalTime()
	{
		Time.timeScale = 1f;
	}

	IEnumerator coroSlowTime()
	{
		Time.fixedDeltaTime = fixedDeltaTime * slowTimeFactor;
		Time.timeScale = slowTimeFactor;
		// WaitForSeconds counts scaled time, so with slowTimeFactor 0.5 and slowTimeDuration 1 the
		// slow period lasts about 2 real seconds.
		yield return new WaitForSeconds (slowTimeDuration);
		Time.fixedDeltaTime = fixedDeltaTime;
		Time.timeScale = 1f;
	}
}
