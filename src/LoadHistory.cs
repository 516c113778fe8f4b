/*
 * Toggles a history panel and fills it with one row per issue, taken from the server list or, when
 * that request fails, from issue files saved in AssetManager's issue folder. Each row's Load
 * button unloads the current targets and asks HelloARTarget to load that issue. It reads the saved
 * file in the offline case and fetches by id otherwise. Rows show Load or Loaded by comparing
 * their id with helloARTarget.loadedIssueId.
 */
using Wellerix;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;

public class LoadHistory : MonoBehaviour {
    public Button btnLoadHistory;
    public GameObject historyListContent;
    public GameObject historyList;
    public GameObject itemUI;
    public HelloARTarget helloARTarget;
    public GameObject context;
	// Use this for initialization
	void Start () {
        btnLoadHistory.onClick.AddListener(()=> {
            loadHistory();
        });
        historyList.SetActive(false);
    }

    /// <summary>
    /// loadedIssueId is set here as well because the server path only sets it when its coroutine
    /// returns, and rows are marked from it right away.
    /// </summary>
    void loadIssue(int issue_id,string issue_name) {
        helloARTarget.loadIssueById(issue_id, issue_name);
        helloARTarget.loadedIssueId = issue_id;
    }

    /// <summary>
    /// Resets every row to Load, destroys every object under context, and drops list entries whose
    /// video_target_&lt;image&gt;_0 name matches a destroyed object, so the next issue's targets
    /// start from those that remain.
    /// </summary>
    void unloadAll() {
        for (int i = 0; i < historyListContent.transform.childCount; i++)
        {
            Transform child = historyListContent.transform.GetChild(i);
            child.FindChild("Load").gameObject.SetActive(true);
            child.FindChild("Loaded").gameObject.SetActive(false);
        }
        for (int i = 0; i < context.transform.childCount; i++)
        {
            GameObject target = context.transform.GetChild(i).gameObject;
            DestroyObject(target);
            for (int j = 0; j < helloARTarget.LoadTargetImageList.Count; j++) {
                string target_image_name = helloARTarget.LoadTargetImageList[j].getTarget().target_image;
                Debug.Log(target_image_name);
                if (("video_target_" + target_image_name + "_0").Equals(target.name))
                {
                    helloARTarget.LoadTargetImageList.RemoveAt(j);
                }
            }
        }

    }

    
    /// <summary>
    /// Opening the panel requests the first 10 issues (start 0, count 10), and each opening sends a
    /// new request; clicking while the panel is open closes it.
    /// </summary>
    void loadHistory() {
        if (!historyList.active)
        {
            historyList.SetActive(true);
            string url = "http://newsar.example:8080//NewsPaper/mInterface/GetAllIssue";
            WWWForm form = new WWWForm();
            ClientInfo clientInfo = new ClientInfo();
            form.AddField("client", clientInfo.getInfo());
            form.AddField("APP_ID", "YOUR_APP_ID");
            form.AddField("APP_KEY", "YOUR_APP_KEY");
            form.AddField("start", 0);
            form.AddField("count", 10);
            StartCoroutine(SendPost(url, form));
        }
        else
        {
            historyList.SetActive(false);
        }
    }
    
    /// <summary>
    /// True when the row's issue is not the one currently loaded, meaning its Load button should
    /// show.
    /// </summary>
    bool isShowBtn(int issue_id) {
        if (issue_id == helloARTarget.loadedIssueId)
        {
            return false;
        }
        return true;
    }
    
    IEnumerator SendPost(string _url, WWWForm _wForm)
    {
        WWW postData = new WWW(_url, _wForm);
        yield return postData;

        if (postData.error != null)
        {
            // Old rows are destroyed before rebuilding, so repeated openings do not stack
            // duplicate rows.
            for (int i = 0; i < historyListContent.transform.childCount; i++)
            {
                DestroyObject(historyListContent.transform.GetChild(i).gameObject);
            }
            AssetManager assetManager = new AssetManager();
            DirectoryInfo dir = new DirectoryInfo(assetManager.getBaseIssueConfigPath());
            FileInfo[] files = dir.GetFiles();
            for (int i = 0; i < files.Length; i++)
            {
                // HelloARTarget names saved files id@name, and names without '@' are skipped;
                // 7@News gives id 7 and name News. int.Parse throws if the part before '@' is not
                // a number.
                string[] nameParts = files[i].Name.Split('@');
                if (nameParts.Length < 2)
                {
                    continue;
                }
                Debug.Log(nameParts[0]);
                Debug.Log(nameParts[1]);
                string issue_name = nameParts[1];
                int issue_id = int.Parse(nameParts[0]);
                GameObject item = Instantiate(itemUI);
                item.transform.FindChild("Name").GetComponent<Text>().text = issue_name;
                if (!isShowBtn(issue_id))
                {
                    item.transform.FindChild("Load").gameObject.SetActive(false);
                    item.transform.FindChild("Loaded").gameObject.SetActive(true);
                }
                else
                {
                    item.transform.FindChild("Load").gameObject.SetActive(true);
                    item.transform.FindChild("Loaded").gameObject.SetActive(false);
                }
                // issue_id and issue_name are loop locals, so each listener keeps its own row's
                // values; the name makes loadIssueById read the saved file.
                item.transform.FindChild("Load").GetComponent<Button>().onClick.AddListener(() =>
                {
                    unloadAll();
                    loadIssue(issue_id, issue_name);
                    item.transform.FindChild("Load").gameObject.SetActive(false);
                    item.transform.FindChild("Loaded").gameObject.SetActive(true);
                });
                item.transform.SetParent(historyListContent.transform);
            }
        }
        else
        {
            HistoryIssueInput input = JsonUtility.FromJson<HistoryIssueInput>(postData.text);
            Debug.Log(input.model.Count);
            for (int i = 0; i < historyListContent.transform.childCount; i++)
            {
                DestroyObject(historyListContent.transform.GetChild(i).gameObject);
            }
            for (int i = 0; i < input.model.Count; i++)
            {

                GameObject item = Instantiate(itemUI);
                item.transform.FindChild("Name").GetComponent<Text>().text = input.model[i].issue_name;
                int issue_id = input.model[i].issue_id;
                if (!isShowBtn(issue_id))
                {
                    item.transform.FindChild("Load").gameObject.SetActive(false);
                    item.transform.FindChild("Loaded").gameObject.SetActive(true);
                }
                else
                {
                    item.transform.FindChild("Load").gameObject.SetActive(true);
                    item.transform.FindChild("Loaded").gameObject.SetActive(false);
                }
                // Server rows pass a null name, so HelloARTarget fetches that issue from the
                // server by id.
                item.transform.FindChild("Load").GetComponent<Button>().onClick.AddListener(()=> {
                    unloadAll();
                    loadIssue(issue_id,null);
                    item.transform.FindChild("Load").gameObject.SetActive(false);
                    item.transform.FindChild("Loaded").gameObject.SetActive(true);
                });
                item.transform.SetParent(historyListContent.transform);
            }
        }

    }

    // Update is called once per frame
    void Update () {
	    
	}
}
