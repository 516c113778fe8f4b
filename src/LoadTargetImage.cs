/*
 * Tracks whether a Target's image is available. The constructor checks local storage through
 * AssetManager and starts a DownLoadSession only if the image is missing. getStatus moves the
 * state from 0 to 1 once the download reports DONE, and LoadOK sets 2, which then sticks. Video
 * calls are forwarded to a VideoTarget that must be attached first.
 */
using UnityEngine;
using Wellerix;

public class LoadTargetImage{

	public class APP_STATUS
	{
		public static readonly int DOWNLOADING = 0;//下载中
		public static readonly int TOLOAD = 1;//图片已在本地
		public static readonly int LOADED = 2;//已加载
	}

	private Target target;
	private AssetManager assetManager;
	/// <summary>
	/// Holds 0, 1 or 2, matching the APP_STATUS values.
	/// </summary>
	private int ready;
	private DownLoadSession down;
	private VideoTarget videoTarget;//是视频目标

	public LoadTargetImage (Target target)
	{
		this.target = target;
		assetManager = new AssetManager();
		bool checkImage = assetManager.checkImage(target.target_image);
		// The session is created in both cases so getStatus can always query it, but it is started
		// only when the image is missing.
		down = new DownLoadSession(target.target_image);
		if (checkImage) {
			//if image is exist,it is ok needn't download
			ready = 1;
		}
		else {
			Debug.Log("--------------------StartDownLoad------------------");
			down.start();
			ready = 0;
		}
	}

	/**
	 * 设置视频目标
	 */
	public void setVideoTarget(VideoTarget videoTarget){
		this.videoTarget = videoTarget;
	}

	/**
	 * 获取视频目标
	 */
	public VideoTarget getVideoTarget(){
		return this.videoTarget;
	}

	public void stop(){
		// Throws if setVideoTarget was never called, as does getNewOri.
		getVideoTarget().stop();
	}

	public int getNewOri(){
		return getVideoTarget().getNewOri (new Vector3 (getTarget ().target_offset_x, getTarget ().target_offset_y, getTarget ().target_offset_z));
	}

	/**
	 * 获取拉伸系数
	 */
	public Vector3 getLocalScale(){
		return new Vector3 (getTarget ().target_scale_x,getTarget ().target_scale_y,getTarget ().target_scale_z);
	}

	/**
	 * 加载ok
	 */
	public void LoadOK(){
		ready = 2;
	}

	public Target getTarget(){
		return target;
	}

	public int getStatus(){
		if (ready == 2) {
			//if old ready is true ,no need to check and direct use
			return ready;
		}
		// A state of 1 stays 1 on later calls. Only LoadOK raises it further.
		if (down.getStatus () == DOWN_STATUS.DONE)
		{
			ready = 1;
		}
		return ready;
	}
}
