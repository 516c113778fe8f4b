/*
 * On start, posts this device's info with app id and key fields to a time endpoint and stores the
 * returned time in PlayerPrefs under auth_time. It then quits the app if the current Unix time in
 * seconds has reached that value. A failed request still runs the check, using whatever time was
 * stored before.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Auth : MonoBehaviour {

    // Use this for initialization
    void Start () {
        /* AppId */
        string APP_ID = "YOUR_APP_ID";
        /* AppKey */
        string APP_KEY = "YOUR_APP_KEY";
        string url = "http://newsar.example:8080//NewsPaper/Time/time.jsp";
        WWWForm form = new WWWForm();
        ClientInfo clientInfo = new ClientInfo();
        form.AddField("client",clientInfo.getInfo());
        form.AddField("APP_ID", APP_ID);
        form.AddField("APP_KEY", APP_KEY);
        StartCoroutine(SendPost(url, form));
	}

    IEnumerator SendPost(string _url, WWWForm _wForm)
    {
        WWW postData = new WWW(_url, _wForm);
        yield return postData;

        if (postData.error != null)
        {
            Debug.Log(postData.error);
            check();
        }
        else
        {
            AuthInput authInput = JsonUtility.FromJson<AuthInput>(postData.text);
            PlayerPrefs.SetInt("auth_time", authInput.time);
            check();
        }

    }

    /// <summary>
    /// A stored 0, which GetInt also returns when the key was never set, skips the check; with a
    /// limit of 1000, a current time of 999 keeps running and 1000 quits.
    /// </summary>
    void check() {
        int time_limit = PlayerPrefs.GetInt("auth_time");
        Debug.Log("time:" + time_limit);
        if (time_limit == 0) {
            return;
        }
        TimeSpan nowTime = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        long time_now = Convert.ToInt64(nowTime.TotalMilliseconds)/1000;
        Debug.Log("time_now:" + time_now);
        if (time_now >= time_limit)
        {
            Application.Quit();
        }


    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
