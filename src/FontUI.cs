/*
 * Drives the back button as a small state machine over TimeUpdate.Status, quits on the Android
 * back key, and hides a quit toast two seconds after it is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontUI : MonoBehaviour {

    //判断退出返回
    public Button quit;
    public StartUI startUI;
    public Button btn;
    public GameObject context;
    public GameObject Menu;
    public GameObject quit_toast;
    private bool isShow;
    private float time;
    private long lastClick;

    public HelloARTarget helloARTarget;
    
    // Use this for initialization
    void Start () {
        // Status 1 quits. Status 2 returns to the start screen as 1. Status 3 stops all targets
        // and becomes 2. Status 4 stops targets and returns to the start screen. Each branch only
        // sets a status tested earlier, so one branch runs per click.
        quit.onClick.AddListener(() => {
            if (TimeUpdate.Status == 1)
            {
                Application.Quit();
            }
            if (TimeUpdate.Status == 2)
            {
                TimeUpdate.Status = 1;
                startUI.showAll();
                btn.gameObject.SetActive(true);
                Menu.SetActive(false);
            }
            if (TimeUpdate.Status == 3)
            {
                helloARTarget.stopAll();
                TimeUpdate.Status = 2;
            }
            if (TimeUpdate.Status == 4)
            {
                helloARTarget.stopAll();
                TimeUpdate.Status = 1;
                startUI.showAll();
                btn.gameObject.SetActive(true);
                Menu.SetActive(false);
            }
           });
        quit_toast.gameObject.SetActive(false);
        
    }


    // Update is called once per frame
    void Update () {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }
        }
        // Frame deltas accumulate while the toast shows, and time goes back to 0 when it hides.
        if (isShow) {
            time = time + Time.deltaTime;
            if (time >= 2f) {
                isShow = false;
                quit_toast.gameObject.SetActive(false);
                time = 0f;
            }
        }
	}
}
