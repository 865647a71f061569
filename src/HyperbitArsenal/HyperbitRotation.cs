using UnityEngine;

namespace HyperbitArsenal{
public class HyperbitRotation : MonoBehaviour {
	//Enum to decide space
	public enum spaceEnum{
		Local,
		World
	};
	public spaceEnum rotateSpace;
	//Vector to rotate by
	[Header("Rotate axises by degrees per second")]
	public Vector3 rotateVector = Vector3.zero;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		//If local space rotate in local space
		if (rotateSpace == spaceEnum.Local){
			// Degrees per second scaled by frame time: (0,90,0) makes a quarter turn each second
			// around local Y.
			transform.Rotate (rotateVector * Time.deltaTime);
		}
		//If world space rotate in world space
		if (rotateSpace == spaceEnum.World){
			transform.Rotate (rotateVector * Time.deltaTime, Space.World);
		}
	}
}
}
