using UnityEngine;

public class WaterUpDown : MonoBehaviour {
	public Renderer rend;
	public float scrollSpeed = 0.5f;

	// Use this for initialization
	void Start () {
		rend = GetComponent<Renderer>();
	}
	
	// Update is called once per frame
	void Update () {
		// Scrolls horizontally only. For example, speed 0.5 at 10 s gives an offset of 5.
		float offset = Time.time * scrollSpeed;
		rend.material.SetTextureOffset ("_MainTex", new Vector2(offset, 0));
	}
}
