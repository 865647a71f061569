using UnityEngine;

namespace HyperbitArsenal{
public class HyperbitLightFade : MonoBehaviour {
	[Header("Seconds to dim the light")]
	//How long to keep the light
	public float life = 0.2f;
	public bool killAfterLife = true;
	//Inital intensity of attatched light
	private float initIntensity;
	//Attatched light to class
	private Light li;
	//Use this for initialization
	void Start () 
	{
		//Only look for light if thing gonna be fading imo is a light
		if (gameObject.GetComponent<Light>())
		{
			//Get attatched object
			li = gameObject.GetComponent<Light>();
			//Get starting intensity
			initIntensity = li.intensity;
			//If attatched game object not found, spit error in console
		} else { print ("No light object found on " + gameObject.name);	}
	}
	
	//Update is called once per frame
	void Update () 
	{
		// Without a Light this does nothing, so the object is never destroyed.
		if (gameObject.GetComponent<Light>())
		{
			//Fade attatched light by initial intensity / amount of life
			li.intensity -= initIntensity * (Time.deltaTime / life);
			if (killAfterLife == true){
				if (li.intensity <= 0){ Destroy (gameObject); }
			}
		}
	}
}
}
