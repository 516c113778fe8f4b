using UnityEngine;

/// <summary>
/// Component whose lifecycle methods are empty, so attaching it has no effect.
/// </summary>
public class Close : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
