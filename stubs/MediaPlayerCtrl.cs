// Stand-in for the MediaPlayerCtrl video plug-in: it decodes nothing. Load takes a frame, then
// Play turns it PLAYING at the next frame; it logs what it loads and plays.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_STATE { NOT_READY, READY, PLAYING, STOPPED }

    private MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;
    private string file;
    private bool play;

    public void Load(string strFileName)
    {
        file = strFileName;
        state = MEDIAPLAYER_STATE.NOT_READY;
        play = false;
        Debug.Log("MediaPlayerCtrl load: " + file);
    }

    public void Play()
    {
        play = true;
        Debug.Log("MediaPlayerCtrl play: " + file);
    }

    public void Stop()
    {
        play = false;
        if (state == MEDIAPLAYER_STATE.PLAYING)
            state = MEDIAPLAYER_STATE.STOPPED;
    }

    public MEDIAPLAYER_STATE GetCurrentState()
    {
        return state;
    }

    void Update()
    {
        if (file == null)
            return;
        if (state == MEDIAPLAYER_STATE.NOT_READY)
            state = MEDIAPLAYER_STATE.READY;
        else if (play)
            state = MEDIAPLAYER_STATE.PLAYING;
    }
}
