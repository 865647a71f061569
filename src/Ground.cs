/*
 * When a stickman body part collides with this ground, it spawns a run particle at the first
 * contact point and plays that stickman's step sound.
 */
using UnityEngine;

public class Ground : MonoBehaviour {
	void OnCollisionEnter(Collision collision)
	{
		ShowDust(collision.contacts[0].point,collision);
		StickmanPart sp= collision.gameObject.GetComponent<StickmanPart>();
		if(sp!=null)
		{
			sp.stickman.PlayStepSound();
		}
	}
	public void ShowDust(Vector3 position,Collision collision)
	{
		if(collision.gameObject.GetComponent<StickmanPart>())
			GameParticlesManager.instance.ShowRunParticle (position);
	}
}
