// Stand-in for the UniWebView web-view plug-in: there is no screen to show a page on, so Show
// logs the address it shows.
using System;
using UnityEngine;

public enum UniWebViewTransitionEdge { None }

public class UniWebView : MonoBehaviour
{
    public bool toolBarShow;
    public string url;

    public void Load() { }

    public void Show(bool fade, UniWebViewTransitionEdge direction, float duration, Action finishAction)
    {
        Debug.Log("UniWebView shows " + url);
    }
}
