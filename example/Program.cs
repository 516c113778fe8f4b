// The start: it does the engine's part on the stand-in engine. It builds the scene it is told
// (Logo, the default, or Book), wiring the scripts' public fields, then runs frames and reads
// commands, one a line, from standard input until the input ends or the app quits:
//   click PATH     taps the Button of the active object at PATH (a number picks a child by index)
//   see FILE | see the tracker's camera sees that picture / nothing
//   wait SECONDS   frames run for that long
//   show           prints each active object's path with what it shows
// Usage: NewsAR [Logo|Book] [folder for persistentDataPath, default ./persistent]
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using EasyAR;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // Set before Open because Open creates this folder, and Debug.Log and PlayerPrefs write
        // their files under it. Awake already runs while the scene is being built, so the folder
        // must exist by then.
        Application.persistentDataPath = args.Length > 1 ? args[1] : "persistent";
        Open(args.Length > 0 ? args[0] : "Logo");
        // Console.ReadLine blocks, so a second thread feeds lines into this queue. The frame loop
        // then never waits on the console for longer than one frame.
        BlockingCollection<string> lines = new BlockingCollection<string>();
        // IsBackground lets the process end on quit even while this thread is still blocked in
        // ReadLine.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                lines.Add(line);
            // Marks the end of input. IsCompleted turns true only after every queued line has been
            // taken, so each command still runs before the loop stops.
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        while (!Engine.quit && !lines.IsCompleted)
        {
            Engine.Frame();
            // Waits at most one frame's time (0.05 s gives 50 ms), so with no input the frames run
            // about twenty a second. A command that arrives ends the wait early.
            if (lines.TryTake(out string command, (int)(Time.deltaTime * 1000)))
                Run(command);
        }
        if (Engine.quit)
            Console.WriteLine("The app quit.");
    }

    public static void Open(string scene)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        // Set before LoadScene, which calls it. It is kept for the later scene changes that
        // Application.LoadLevel starts inside Engine.Frame.
        Engine.buildScene = Build;
        Engine.LoadScene(scene);
    }

    public static void Run(string command)
    {
        // Splits at the first space only, so an argument may contain spaces. A bare word gives a
        // null argument; for see, that means the camera sees nothing.
        string[] words = command.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1].Trim() : null;
        switch (words[0])
        {
            case "click":
                // Resolve returns null for a path through any inactive object, so only a button
                // that shows can be clicked. Engine.Run logs what a click handler throws instead
                // of ending the program.
                Button button = Resolve(argument)?.GetComponent<Button>();
                if (button == null)
                    Console.WriteLine("No active button at " + argument);
                else
                    Engine.Run(button.onClick.Invoke);
                break;
            case "see":
                // FindObjectOfType looks at active objects only. In the Logo scene, which has no
                // ImageTrackerBehaviour, this branch prints the message.
                ImageTrackerBehaviour tracker = UnityEngine.Object.FindObjectOfType<ImageTrackerBehaviour>();
                if (tracker == null)
                    Console.WriteLine("No tracker in this scene");
                else
                    tracker.See(argument);
                break;
            case "wait":
                // Turns seconds into whole frames of Time.deltaTime: 1.5 s over 0.05 s gives 30
                // frames, and 0.12 s gives 2.4, rounded to 2. The invariant culture keeps the dot
                // as the decimal mark.
                int frames = (int)Math.Round(float.Parse(argument, CultureInfo.InvariantCulture) / Time.deltaTime);
                for (int i = 0; i < frames && !Engine.quit; i++)
                {
                    Engine.Frame();
                    Thread.Sleep((int)(Time.deltaTime * 1000));
                }
                break;
            case "show":
                foreach (GameObject go in Engine.Active())
                {
                    string path = string.Empty;
                    // Walks from the object up to its root, putting each name in front, so the
                    // hint text prints as /Canvas/Menu/Plane/Hint.
                    for (Transform t = go.transform; t != null; t = t.parent)
                        path = "/" + t.gameObject.name + path;
                    Text text = go.GetComponent<Text>();
                    MediaPlayerCtrl player = go.GetComponent<MediaPlayerCtrl>();
                    UniWebView webView = go.GetComponent<UniWebView>();
                    // One line per object: the path, then the Text after a colon, the player state
                    // in brackets and the web view's address, each only when present.
                    Console.WriteLine(path + (text != null ? ": " + text.text : string.Empty)
                        + (player != null ? " [" + player.GetCurrentState() + "]" : string.Empty)
                        + (webView != null ? " " + webView.url : string.Empty));
                }
                break;
            default:
                Console.WriteLine("Commands: click PATH, see FILE, see, wait SECONDS, show");
                break;
        }
    }

    // Like GameObject.Find from a root, but a number as a part picks that child by index.
    static GameObject Resolve(string path)
    {
        Transform found = null;
        // Outer slashes are dropped, so "/Canvas/Start" and "Canvas/Start" match alike. A null or
        // empty path leaves one empty part, which matches none of the names built here.
        foreach (string part in (path ?? string.Empty).Trim('/').Split('/'))
        {
            // The first part is matched among active roots; later parts are matched among all
            // children, inactive ones included, so indexes count those too. As built, "Canvas/0"
            // is Start and "Canvas/8" is Player.
            Transform[] level = found == null
                ? Engine.Active().Where(go => go.transform.parent == null).Select(go => go.transform).ToArray()
                : Enumerable.Range(0, found.childCount).Select(found.GetChild).ToArray();
            // ElementAtOrDefault gives null for an index out of range, negative ones included. A
            // name takes the first child that has it.
            found = int.TryParse(part, out int index) ? level.ElementAtOrDefault(index) : level.FirstOrDefault(t => t.gameObject.name == part);
            if (found == null || !found.gameObject.activeSelf)
                return null;
        }
        return found.gameObject;
    }

    static void Build(string scene)
    {
        // Any name other than Logo, Book included, builds the newspaper scene below.
        if (scene == "Logo")
        {
            GameObject logo = new GameObject("Logo");
            logo.AddComponent<Logo>();
            logo.AddComponent<Auth>();
            return;
        }

        // The prefabs stay under an inactive root, out of the scene's play.
        GameObject prefabs = new GameObject("Prefabs");
        // Copies made by Instantiate take the object's own active flag, which is true for these
        // children, and start at the root. They therefore join the scene at once.
        prefabs.SetActive(false);
        GameObject zi = Child(prefabs, "zi");
        zi.AddComponent<Renderer>();
        zi.AddComponent<Langduzhe>();
        GameObject video = Child(prefabs, "video");
        video.AddComponent<MediaPlayerCtrl>();
        Child(Child(video, "Canvas"), "Button", "全屏").AddComponent<Button>();
        GameObject wait = Child(prefabs, "wait", "加载中");
        GameObject item = Child(prefabs, "item");
        // An empty text still adds a Text component for the scripts to fill; leaving the text out
        // adds none.
        Child(item, "Name", string.Empty);
        Child(item, "Load", "加载").AddComponent<Button>();
        Child(item, "Loaded", "已加载");

        GameObject arCamera = new GameObject("ARCamera");
        Camera camera = arCamera.AddComponent<Camera>();
        arCamera.AddComponent<ImageTrackerBehaviour>();
        GameObject context = new GameObject("Context");
        GameObject canvas = new GameObject("Canvas");
        Button start = Child(canvas, "Start", "开始").AddComponent<Button>();
        StartUI startUI = Child(canvas, "StartUI").AddComponent<StartUI>();
        Child(startUI.gameObject, "Cover", "AR 报纸");
        Text title = Child(canvas, "Title", string.Empty).GetComponent<Text>();
        Text loading = Child(canvas, "Loading", string.Empty).GetComponent<Text>();
        Button quit = Child(canvas, "Quit", "返回").AddComponent<Button>();
        GameObject quitToast = Child(canvas, "QuitToast", "再按一次退出");
        GameObject menu = Child(canvas, "Menu");
        Button history = Child(menu, "History", "往期").AddComponent<Button>();
        Button menuButton = Child(menu, "MenuButton", "菜单").AddComponent<Button>();
        GameObject plane = Child(menu, "Plane");
        plane.AddComponent<Image>();
        Text hint = Child(plane, "Hint", "再按一次打开网页").GetComponent<Text>();
        GameObject historyList = Child(canvas, "HistoryList");
        GameObject historyContent = Child(historyList, "Content");
        GameObject uiPlayer = Child(canvas, "Player");
        MediaPlayerCtrl playerCtrl = uiPlayer.AddComponent<MediaPlayerCtrl>();
        Child(uiPlayer, "Wait", "加载中");
        uiPlayer.SetActive(false);

        // The fields below are set after AddComponent has already run Awake. They are therefore
        // null in Awake and set by Start, which runs at the first frame.
        HelloARTarget helloAR = arCamera.AddComponent<HelloARTarget>();
        helloAR.zi = zi;
        helloAR.VTarget = video;
        helloAR.Wait = wait;
        helloAR.musk2 = new Texture();
        helloAR.uiPlayer = uiPlayer;
        helloAR.playerCtrl = playerCtrl;
        helloAR.waitShow = loading;
        helloAR.context = context;
        helloAR.show_title = title;
        helloAR.mainCamera = camera;
        helloAR.btn_click = start;
        helloAR.checkNetWork = arCamera.AddComponent<CheckNetWork>();
        helloAR.startUI = startUI;
        helloAR.Menu = menu;

        // These scripts share objects with HelloARTarget, such as context, Menu and startUI, so a
        // change made through one shows in the others.
        FontUI fontUI = canvas.AddComponent<FontUI>();
        fontUI.quit = quit;
        fontUI.startUI = startUI;
        fontUI.btn = start;
        fontUI.context = context;
        fontUI.Menu = menu;
        fontUI.quit_toast = quitToast;
        fontUI.helloARTarget = helloAR;

        LoadHistory loadHistory = canvas.AddComponent<LoadHistory>();
        loadHistory.btnLoadHistory = history;
        loadHistory.historyListContent = historyContent;
        loadHistory.historyList = historyList;
        loadHistory.itemUI = item;
        loadHistory.helloARTarget = helloAR;
        loadHistory.context = context;

        Menu menuScript = canvas.AddComponent<Menu>();
        menuScript.menuButton = menuButton;
        menuScript.showWait = hint;
        menuScript.plane = plane;
    }

    static GameObject Child(GameObject parent, string name, string text = null)
    {
        GameObject child = new GameObject(name);
        // The new object starts as a root. SetParent removes it from the roots and adds it to the
        // parent's children, which keep creation order.
        child.transform.SetParent(parent.transform);
        if (text != null)
            child.AddComponent<Text>().text = text;
        return child;
    }
}
