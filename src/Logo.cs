using UnityEngine;

public class Logo : MonoBehaviour {

	private float t = 0;

	// Use this for initialization
	void Start () {
		Screen.orientation = ScreenOrientation.Portrait;
	}
	
	// Update is called once per frame
	void Update () {
		t += Time.deltaTime;
		// Switches scene once at least two seconds have passed, counted in frame time.
		if (t>=2) {
			Application.LoadLevel("Book");
		}
	}
}
