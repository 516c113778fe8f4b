using UnityEngine;

/// <summary>
/// The full-screen player: uiPlayer is shown when it plays, its child Wait while the video loads.
/// </summary>
public class Player {

    private GameObject uiPlayer;
    private MediaPlayerCtrl playerCtrl;

    public Player(GameObject uiPlayer, MediaPlayerCtrl playerCtrl)
    {
        this.uiPlayer = uiPlayer;
        this.playerCtrl = playerCtrl;
    }

    public void Load(string path)
    {
        playerCtrl.Load(path);
    }

    public void Play()
    {
        uiPlayer.SetActive(true);
        playerCtrl.Play();
    }

    public void IsShowWait()
    {
        bool loading = playerCtrl.GetCurrentState() != MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING;
        uiPlayer.transform.FindChild("Wait").gameObject.SetActive(VALUES.IS_SHOW_FULL_VIDEO && loading);
    }
}
