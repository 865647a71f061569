using UnityEngine;
using System.Collections;

namespace HyperbitArsenal{
public class HyperbitLoopScript : MonoBehaviour {

	//Effect to put in script
	public GameObject chosenEffect;
	//How long to play effect in seconds
	public float loopTimeLimit = 2.0f;
	// Use this for initialization
	void Start () {
		//Run loop when first iniated
		PlayEffect ();
	}
	public void PlayEffect(){
		StartCoroutine ("EffectLoop");
	}
	/// <summary>
	/// Each pass spawns a new instance, destroys it after loopTimeLimit, then starts again for as
	/// long as this component runs.
	/// </summary>
	IEnumerator EffectLoop(){
		//Instantiate effect
		GameObject effectPlayer = Instantiate(chosenEffect,transform.position,transform.rotation);
		//Wait for x seconds
		yield return new WaitForSeconds(loopTimeLimit);
		//Destroy effect created
		Destroy(effectPlayer);
		//Play again if desired
		PlayEffect ();
	}
}
}
