/*
 * Makes the menu button work on a double tap. A tap within 2000 ms of the previous tap opens a web
 * page in a UniWebView. Any other tap shows a hint panel, which Update fades out over two seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu : MonoBehaviour {

	public Button menuButton;
	public Text  showWait;
	public GameObject plane;
	private long time = 0;
	private bool isShow = false;
	private float showTime = 0;
	private Color planeColor;
	private Color textColor;

	// Use this for initialization
	void Start () {
		planeColor = plane.GetComponent<Image> ().color;
		textColor = showWait.GetComponent<Text> ().color;
		plane.SetActive (false);
		menuButton.onClick.AddListener(() => {
			// Current time in milliseconds since the Unix epoch.
			long curr = System.Convert.ToInt64((System.DateTime.UtcNow - new System.DateTime(1970,1,1,0,0,0,0)).TotalMilliseconds);
			// time starts at 0, so the very first tap always shows the hint.
			if((curr-time) <= 2000){
			// Reuses the existing WebView object and component, so repeated double taps do not
			// create duplicates.
			GameObject webView = GameObject.Find("WebView");
			if (webView == null)
			{
				webView = new GameObject("WebView");
			}
			UniWebView mWebView = webView.GetComponent<UniWebView>();
			if (mWebView == null)
			{
				mWebView = webView.AddComponent<UniWebView>();
			}
			mWebView.toolBarShow = true;
			mWebView.url = "http://www.newsar.example/NewsPaperAR.html";
			mWebView.Load ();
			mWebView.Show (false,UniWebViewTransitionEdge.None,0.4f,null);
		}else{
			plane.SetActive(true);
			isShow = true;
		}
			// Updated on every tap, so the gap is measured from the latest tap.
			time = curr;
		});
	}
	
	// Update is called once per frame
	void Update () {
		if (isShow) {
			showTime += Time.deltaTime;
			// Alpha falls linearly from 1 to 0. For example, at showTime 1 the alpha is 0.5.
			float change = (2 - showTime)*0.5f;
			planeColor.a = change;
			textColor.a = change;
			plane.GetComponent<Image> ().color = planeColor;
			showWait.GetComponent<Text> ().color = textColor;
			if(showTime >= 2){
				showTime = 0;
				plane.SetActive(false);
				isShow = false;
			}
		}
	}
}
