using UnityEngine;

/// <summary>
/// Pulses the renderer's alpha between 0 and 1 as (sin(3t)+1)/2, a period of about 2.1 s, while
/// keeping its RGB.
/// </summary>
public class Langduzhe : MonoBehaviour {

    private float tempTime;
	// Use this for initialization
	void Start () {
        tempTime = 0;
    }
	
	// Update is called once per frame
	void Update () {
        tempTime += Time.deltaTime;
        float f = (Mathf.Sin(tempTime * 3) + 1) * 0.5f;
        GetComponent<Renderer>().material.color = new Color(GetComponent<Renderer>().material.color.r, GetComponent<Renderer>().material.color.g, GetComponent<Renderer>().material.color.b, f);
	}
}
