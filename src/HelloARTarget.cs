/*
 * Loads an issue, either from the server or from a saved file, and turns each of its targets into
 * a LoadTargetImage. Each frame, it builds video and wait objects and a tracked image target for
 * targets that reach TOLOAD. Update also sums the loaded targets' orientation values into
 * TimeUpdate.Status, which FontUI's back button reads, and fills the loading percentage label from
 * EasyImageTargetBehaviour.loadedCount. Fetched issue text is written through AssetManager, so
 * LoadHistory can reopen it by id and name when its own request fails.
 */
using System.Collections.Generic;
using UnityEngine;
using Wellerix;
using EasyAR;
using System.Collections;
using UnityEngine.UI;

public class HelloARTarget : MonoBehaviour
{

    public GameObject zi;
    public GameObject VTarget;
    public GameObject Wait;
    public Texture musk1;
    public Texture musk2;
    public GameObject uiPlayer;   //播放器对象
    public MediaPlayerCtrl playerCtrl;
    private Player player;
    public Text t;
    public Text waitShow;
    public GameObject context;
    private bool isLoad = false;
    public Text show_title;
    /// <summary>
    /// Holds the instantiated show objects parented under each created image target.
    /// </summary>
    private List<GameObject> TargetList = new List<GameObject>();
    /// <summary>
    /// Gets one entry per target on every load; LoadHistory removes entries whose image targets it
    /// destroys.
    /// </summary>
    public List<LoadTargetImage> LoadTargetImageList = new List<LoadTargetImage>();
    /// <summary>
    /// Stays -1 until an issue loads; LoadHistory compares it with row ids to mark the current
    /// issue as loaded.
    /// </summary>
    public int loadedIssueId = -1;
    public Camera mainCamera;
    public Button btn_click;

    public CheckNetWork checkNetWork;

    public StartUI startUI;
    public GameObject Menu;

    /// <summary>
    /// Wait objects are scaled to 5% of their target's local scale.
    /// </summary>
    float wait_scale = 0.05f;
    void Start()
    {
        player = new Player(uiPlayer, playerCtrl);
        checkNetWork.checkNetWork();
        Menu.SetActive(false);
        // The click only proceeds when checkNetWork returns true; StartLoad keeps a second click
        // from fetching again.
        btn_click.onClick.AddListener(()=>
        {
            if (checkNetWork.checkNetWork())
            {
                
                StartLoad();
                TimeUpdate.Status = 2;
                startUI.hideAll();
                btn_click.gameObject.SetActive(false);
                TimeUpdate.Status = 2;
                Menu.SetActive(true);
            }
        });
    }

    /********开始加载资源***************/
    public void StartLoad()
    {
        // StartCoroutine runs SendPost up to its yield before isLoad is set, and a later request
        // error clears isLoad, which lets the next click retry.
        if (!isLoad)
        {
            loadIssueById(-1);
            isLoad = true;
        }
    }

    /*加载数据*/
    IEnumerator SendPost(string _url, WWWForm _wForm)
    {
        WWW postData = new WWW(_url, _wForm);
        yield return postData;

        if (postData.error != null)
        {
            Debug.Log(postData.error);
            isLoad = false;
        }
        else
        {
            
            AssetManager assetManager = new AssetManager();
            Debug.Log(postData.text);
            IssueInput input = JsonUtility.FromJson<IssueInput>(postData.text);
            Issue issue = input.obj;
            show_title.text = issue.issue_name;
            // The file is named issue_id@issue_name, the form LoadHistory splits on '@'; for
            // example, id 12 named Spring is stored as 12@Spring.
            assetManager.writeIssue(input.obj.issue_id+"@"+input.obj.issue_name, postData.text);
            loadedIssueId = issue.issue_id;
            List<Target> targets = issue.target_list;
            for (int i = 0; i < targets.Count; i++)
            {
                Target target = targets[i];
                //加载目标图片
                LoadTargetImageList.Add(new LoadTargetImage(target));
            }
            Debug.Log(targets.Count);
        }
    }

    /// <summary>
    /// With a fileName, reads the saved issue at once and builds targets from it. Without one,
    /// posts to the server, adding issue_id only when Id is not -1, and builds targets when the
    /// coroutine returns.
    /// </summary>
    public void loadIssueById(int Id, string fileName = null)
    {
        
        if (fileName != null) {
            AssetManager assetManager = new AssetManager();
            string text = assetManager.readIssue(Id + "@" + fileName);
            IssueInput input = JsonUtility.FromJson<IssueInput>(text);
            Issue issue = input.obj;
            show_title.text = issue.issue_name;
            loadedIssueId = issue.issue_id;
            List<Target> targets = issue.target_list;
            for (int i = 0; i < targets.Count; i++)
            {
                Target target = targets[i];
                //加载目标图片
                LoadTargetImageList.Add(new LoadTargetImage(target));
            }
            
        }
        else {
            string url = "http://newsar.example:8080//NewsPaper/mInterface/GetLastIssue";
            WWWForm form = new WWWForm();
            ClientInfo clientInfo = new ClientInfo();
            form.AddField("client", clientInfo.getInfo());
            form.AddField("APP_ID", "YOUR_APP_ID");
            form.AddField("APP_KEY", "YOUR_APP_KEY");
            if (Id != -1)
            {
                form.AddField("issue_id", Id);
            }
            StartCoroutine(SendPost(url, form));
        }
    }

    public void stopAll()
    {
        for (int i = 0; i < LoadTargetImageList.Count; i++)
        {
            LoadTargetImage targetImage = LoadTargetImageList[i];
            targetImage.stop();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Counts are rebuilt each frame; getNewOri values 1, 2 and 3 of loaded targets are tallied
        // as scaned, disappear and floatVideo.
        int downloading = 0, floatVideo = 0, disappear = 0, scaned = 0;
        
        for (int i = 0; i < LoadTargetImageList.Count; i++)
        {
            LoadTargetImage targetImage = LoadTargetImageList[i];
            if (targetImage.getStatus() == LoadTargetImage.APP_STATUS.DOWNLOADING)
            {
                downloading++;
            }
            if (targetImage.getStatus() == LoadTargetImage.APP_STATUS.LOADED)
            {
                int ori = targetImage.getNewOri();
                if (ori == 1)
                    scaned++;
                if (ori == 2)
                    disappear++;
                if (ori == 3)
                    floatVideo++;
            }
            // A TOLOAD target gets a hidden video object named video_<image>, the name
            // EasyImageTargetBehaviour looks up under /Context, and a hidden wait object under
            // context. It also gets an image target named video_target_<image>_0, the name
            // LoadHistory matches on unload. LoadOK is called after this setup.
            if (targetImage.getStatus() == LoadTargetImage.APP_STATUS.TOLOAD)
            {
                string target_image_name = targetImage.getTarget().target_image;
                string VideoPath = targetImage.getTarget().target_video;
                
                GameObject vTarget = Instantiate(VTarget);
                GameObject wait = Instantiate(Wait);
                vTarget.transform.SetParent(context.transform);
                wait.transform.SetParent(context.transform);
                wait.transform.localScale = targetImage.getLocalScale() * wait_scale;
                wait.name = "video_wait_" + target_image_name;
                wait.SetActive(false);
                vTarget.transform.localScale = targetImage.getLocalScale();
                vTarget.name = "video_" + target_image_name;
                vTarget.SetActive(false);
                AssetManager assetManager = new AssetManager();
                VideoTarget videoTarget = new VideoTarget(mainCamera, target_image_name, assetManager.getBaseImagePath(), vTarget, wait, VideoPath, musk2);
                LoadTarget("video_target_" + target_image_name+"_0", videoTarget.image_0, string.Empty,musk2, zi);
                targetImage.setVideoTarget(videoTarget);


                // The lambda captures this target's VideoPath and videoTarget, so each button
                // plays its own video with the full video flag set.
                vTarget.transform.FindChild("Canvas/Button").gameObject.GetComponent<Button>().onClick.AddListener(() => {
                    onclick(VideoPath, videoTarget);
                });
                targetImage.LoadOK();
            }
        }

        // The label is blank before any target loads and once all have; otherwise it shows the
        // integer percentage, so 3 of 8 loaded gives 37.
        if (EasyImageTargetBehaviour.loadedCount == 0)
        {
            waitShow.text = string.Empty;
        }else if(EasyImageTargetBehaviour.loadedCount == LoadTargetImageList.Count)
        {
            waitShow.text = string.Empty;
        }
        else
        {
            waitShow.text = "正在加载：" + (int)(EasyImageTargetBehaviour.loadedCount / (LoadTargetImageList.Count * 1f) * 100f) + " %";
        }
        player.IsShowWait();
        Debug.Log("floatVideo:" + floatVideo +"     disappear:" + disappear+"      scaned:" + scaned);
        // Outside status 1, scanned targets take precedence: any scaned gives 4, otherwise any
        // floatVideo gives 3, otherwise 2.
        if (TimeUpdate.Status != 1)
        {
            if (floatVideo == 0 && scaned == 0)
            {
                TimeUpdate.Status = 2;
            }
            else if (scaned != 0)
            {
                TimeUpdate.Status = 4;
            }
            else if (floatVideo != 0)
            {
                TimeUpdate.Status = 3;
            }
        }
        Debug.Log(TimeUpdate.Status);
    }

    void onclick(string VideoPath, VideoTarget videoTarget) {
        videoTarget.isChange = true;
        player.Load(VideoPath);
        player.Play();
        VALUES.IS_SHOW_FULL_VIDEO = true;
    }

    void CreateTarget(string targetName, out EasyImageTargetBehaviour targetBehaviour)
    {
        GameObject gameObject = new GameObject(targetName);
        gameObject.transform.SetParent(context.transform);
        gameObject.transform.localPosition = Vector3.zero;
        targetBehaviour = gameObject.AddComponent<EasyImageTargetBehaviour>();
    }

    /// <summary>
    /// Binds the new target to the first ImageTrackerBehaviour found in the scene and loads ImgPath
    /// as an absolute path. A copy of Show is parented under the target, so
    /// EasyImageTargetBehaviour hides and shows it with tracking.
    /// </summary>
    void LoadTarget(string TargetName, string ImgPath, string VideoPath,Texture MuskTexture, GameObject Show)
    {
        ImageTrackerBehaviour tracker = FindObjectOfType<ImageTrackerBehaviour>();
        EasyImageTargetBehaviour Target;
        CreateTarget(TargetName, out Target);
        Target.Bind(tracker);
        Debug.Log(ImgPath);
        Target.SetupWithImage(ImgPath, StorageType.Absolute, ImgPath,Vector2.zero);
        GameObject HideObj = Instantiate(Show);
        TargetList.Add(HideObj);
        HideObj.transform.parent = Target.gameObject.transform;
    }
}
