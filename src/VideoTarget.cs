/*
 * Keeps one picture's video in step with tracking, one getNewOri call at a time. The picture
 * counts as tracked when the active object at /Context/video_target_{name}_0 has its Target Id in
 * EasyImageTargetBehaviour.targetList. A tracked picture gets the video placed on it at the offset
 * (return 1). A lost picture leaves a playing video floating before the camera (return 3).
 * Anything else hides the video (return 2). stop hides it and sets isStop, which keeps it off
 * while the picture stays tracked; the flag clears once the picture is lost.
 */
using System.Collections.Generic;
using UnityEngine;
using EasyAR;

/// <summary>
/// The video of one target picture: it plays on the picture while the picture is tracked, floats
/// in front of the camera once the picture is lost, and is hidden otherwise.
/// </summary>
public class VideoTarget {

    //播放过视频的图片
    public static List<string> playedList = new List<string>();
    public string image_0;
    //视频已转到全屏播放器
    public bool isChange = false;
    private Camera camera;
    private string name;
    private GameObject video;
    private GameObject wait;
    private string videoPath;
    private MediaPlayerCtrl player;
    private bool isStop = false;

    public VideoTarget(Camera camera, string name, string imagePath, GameObject video, GameObject wait, string videoPath, Texture musk)
    {
        this.camera = camera;
        this.name = name;
        this.image_0 = imagePath + "/" + name;
        this.video = video;
        this.wait = wait;
        this.videoPath = videoPath;
        this.player = video.GetComponent<MediaPlayerCtrl>();
    }

    /**
     * 1 在图片上播放，2 隐藏，3 浮动播放
     */
    public int getNewOri(Vector3 offset)
    {
        // isChange is set from outside; the next call consumes it and stops the video once.
        if (isChange)
        {
            isChange = false;
            stop();
        }
        GameObject target = GameObject.Find("/Context/video_target_" + name + "_0");
        bool tracked = target != null && EasyImageTargetBehaviour.targetList.Contains(target.GetComponent<EasyImageTargetBehaviour>().Target.Id);
        if (tracked && !isStop)
        {
            // Load and Play run only when the video turns on, so a picture tracked frame after
            // frame does not restart it.
            if (!video.activeSelf)
            {
                video.SetActive(true);
                player.Load(videoPath);
                player.Play();
                if (!playedList.Contains(name))
                {
                    playedList.Add(name);
                }
            }
            video.transform.localPosition = target.transform.localPosition + offset;
            wait.SetActive(player.GetCurrentState() != MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING);
            return 1;
        }
        if (!tracked)
        {
            isStop = false;
            if (video.activeSelf && player.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING)
            {
                video.transform.localPosition = camera.transform.localPosition + Vector3.forward;
                return 3;
            }
        }
        hide();
        return 2;
    }

    public void stop()
    {
        hide();
        isStop = true;
    }

    private void hide()
    {
        player.Stop();
        video.SetActive(false);
        wait.SetActive(false);
    }
}
