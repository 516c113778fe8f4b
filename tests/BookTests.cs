/*
 * Drives the Book scene through App's command runner and checks what the scripts leave in the
 * scene graph, the data folder and their static fields. Each test opens a fresh scene and folder
 * with App.Open or App.OpenIssue, then alternates Run steps (wait, click, see) with assertions, so
 * every later assertion depends on the state the earlier steps built. The recognition state is
 * read from TimeUpdate.Status, which the tests move between 1 and 4.
 */
using System.IO;
using System.Linq;
using EasyAR;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BookTests
{
    /// <summary>
    /// Transform lookups under Context also reach inactive children, unlike GameObject.Find, which
    /// these tests use when a node must be active.
    /// </summary>
    static Transform Context => GameObject.Find("/Context").transform;

    static MediaPlayerCtrl.MEDIAPLAYER_STATE StateOf(string path)
    {
        return GameObject.Find(path).GetComponent<MediaPlayerCtrl>().GetCurrentState();
    }

    [Fact]
    public void StartOpensTheNewestIssueWhenThereIsANetwork()
    {
        string folder = App.Open("Book");
        // Open sets reachability to a local network, so it is cleared only after Open; the first
        // Start press then finds no network and must leave the cover in place.
        Application.internetReachability = NetworkReachability.NotReachable;
        App.Run("wait 0.1", "click /Canvas/Start", "wait 0.1");
        Assert.NotNull(GameObject.Find("/Canvas/StartUI/Cover"));
        Assert.Null(GameObject.Find("/Canvas/Menu"));
        Assert.Equal(string.Empty, GameObject.Find("/Canvas/Title").GetComponent<Text>().text);

        // With the network back, the same Start press fetches and opens the newest issue; its JSON
        // is stored under issue/ as id@title, and spaces are stripped before the check so the
        // formatting does not matter.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        App.Run("click /Canvas/Start", "wait 0.1");
        Assert.Equal("第二期", GameObject.Find("/Canvas/Title").GetComponent<Text>().text);
        Assert.Contains("\"issue_id\":2", File.ReadAllText(folder + "/issue/2@第二期").Replace(" ", ""));
        Assert.Null(GameObject.Find("/Canvas/Start"));
        Assert.Null(GameObject.Find("/Canvas/StartUI/Cover"));
        Assert.NotNull(GameObject.Find("/Canvas/Menu"));
        Assert.Equal(2, TimeUpdate.Status);
    }

    [Fact]
    public void PicturesAreDownloadedAndLoadedAsTargetsAndAMissingOneStaysDownloading()
    {
        string folder = App.OpenIssue();
        // Each downloaded picture gets three nodes under Context: its video, its waiting
        // placeholder and its target, whose zi clone exists but stays inactive until the picture
        // is seen.
        foreach (string image in new[] { "2-front.png", "2-city.png" })
        {
            Assert.True(File.Exists(folder + "/image/" + image));
            Assert.NotNull(Context.FindChild("video_" + image));
            Assert.NotNull(Context.FindChild("video_wait_" + image));
            Assert.NotNull(Context.FindChild("video_target_" + image + "_0/zi(Clone)"));
        }
        Assert.Equal(2, EasyImageTargetBehaviour.loadedCount);
        Assert.Equal(string.Empty, GameObject.Find("/Canvas/Loading").GetComponent<Text>().text);

        // The server serves from App.Data, which every test shares, so the picture is renamed
        // there and restored in finally even if opening fails; the second open uses a fresh
        // folder, so no cached copy hides the gap.
        File.Move(App.Picture("2-city.png"), App.Picture("2-city.bak"));
        try
        {
            App.OpenIssue();
        }
        finally
        {
            File.Move(App.Picture("2-city.bak"), App.Picture("2-city.png"));
        }
        // With one of two pictures unavailable, no target is built for it, its loader stays
        // DOWNLOADING and the loading text shows 1 of 2, that is 50 %.
        Assert.Null(Context.FindChild("video_target_2-city.png_0"));
        LoadTargetImage missing = UnityEngine.Object.FindObjectOfType<HelloARTarget>().LoadTargetImageList.Single(t => t.getTarget().target_image == "2-city.png");
        Assert.Equal(LoadTargetImage.APP_STATUS.DOWNLOADING, missing.getStatus());
        Assert.Equal("正在加载：50 %", GameObject.Find("/Canvas/Loading").GetComponent<Text>().text);
    }

    [Fact]
    public void ScanningPlaysTheVideoOnThePictureAndFloatsItUntilAnotherIsFound()
    {
        App.OpenIssue();
        GameObject target = GameObject.Find("/Context/video_target_2-front.png_0");
        Assert.NotNull(target);
        // GameObject.Find returns only active objects, so this shows the zi clone is hidden before
        // the picture is seen.
        Assert.Null(GameObject.Find("/Context/video_target_2-front.png_0/zi(Clone)"));
        App.Run("see " + App.Picture("2-front.png"), "wait 0.2");
        Assert.Contains(target.GetComponent<EasyImageTargetBehaviour>().Target.Id, EasyImageTargetBehaviour.targetList);
        Assert.NotNull(GameObject.Find("/Context/video_target_2-front.png_0/zi(Clone)"));
        Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, StateOf("/Context/video_2-front.png"));
        Assert.Equal(0.1f, GameObject.Find("/Context/video_2-front.png").transform.localPosition.y);
        Assert.Null(GameObject.Find("/Context/video_wait_2-front.png"));
        Assert.Equal(4, TimeUpdate.Status);

        // A see command with no picture loses the target: the recognized list empties, yet the
        // target stays active and its video keeps playing, floating at Status 3 until another
        // picture is found.
        App.Run("see", "wait 0.1");
        Assert.Empty(EasyImageTargetBehaviour.targetList);
        Assert.True(target.activeSelf);
        Assert.Null(GameObject.Find("/Context/video_target_2-front.png_0/zi(Clone)"));
        Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, StateOf("/Context/video_2-front.png"));
        Assert.Equal(3, TimeUpdate.Status);

        // Finding a second picture replaces the floating video: the first one is no longer found
        // and Status returns to 4.
        App.Run("see " + App.Picture("2-city.png"), "wait 0.2");
        Assert.Null(GameObject.Find("/Context/video_2-front.png"));
        Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, StateOf("/Context/video_2-city.png"));
        Assert.Equal(4, TimeUpdate.Status);
    }

    [Fact]
    public void TheButtonOnAShownVideoPlaysItFullScreen()
    {
        string folder = App.OpenIssue();
        App.Run("see " + App.Picture("2-front.png"), "wait 0.2");
        // The button on the AR video's own canvas switches to the full-screen player, whose Wait
        // node shows until playback starts.
        App.Run("click /Context/video_2-front.png/Canvas/Button", "wait 0.05");
        Assert.True(VALUES.IS_SHOW_FULL_VIDEO);
        Assert.NotNull(GameObject.Find("/Canvas/Player/Wait"));
        Assert.Null(GameObject.Find("/Context/video_2-front.png"));

        App.Run("wait 0.2");
        Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, StateOf("/Canvas/Player"));
        Assert.Null(GameObject.Find("/Canvas/Player/Wait"));
        // The same address is logged once by the AR player and once by the full-screen player, so
        // a count of 2 shows the full-screen one played that same file.
        string video = "MediaPlayerCtrl play: http://newsar.example:8080//NewsPaper/Upload/2-front.mp4";
        Assert.Equal(2, File.ReadLines(folder + "/Player.log").Count(line => line == video));
    }

    [Fact]
    public void BackButtonActsOnTheStatus()
    {
        App.OpenIssue();
        // Traced below: Quit from Status 3 goes to 2, from 4 to 1 and back to the cover, from 2 to
        // 1, and only from 1 does it set Engine.quit.
        App.Run("see " + App.Picture("2-front.png"), "wait 0.2", "see", "wait 0.1");
        Assert.Equal(3, TimeUpdate.Status);
        App.Run("click /Canvas/Quit", "wait 0.1");
        Assert.Equal(2, TimeUpdate.Status);
        Assert.Null(GameObject.Find("/Context/video_2-front.png"));
        Assert.Null(GameObject.Find("/Canvas/Start"));

        App.Run("see " + App.Picture("2-front.png"), "wait 0.2");
        Assert.Equal(4, TimeUpdate.Status);
        App.Run("click /Canvas/Quit", "wait 0.2");
        Assert.Equal(1, TimeUpdate.Status);
        Assert.Null(GameObject.Find("/Context/video_2-front.png"));
        Assert.NotNull(GameObject.Find("/Canvas/Start"));
        Assert.NotNull(GameObject.Find("/Canvas/StartUI/Cover"));
        Assert.Null(GameObject.Find("/Canvas/Menu"));

        // Start reopens the issue at Status 2, whose Quit returns to 1 without quitting; the next
        // press, with no wait, quits at once.
        App.Run("click /Canvas/Start", "wait 0.1", "click /Canvas/Quit", "wait 0.1");
        Assert.Equal(1, TimeUpdate.Status);
        Assert.NotNull(GameObject.Find("/Canvas/Start"));
        Assert.False(Engine.quit);
        App.Run("click /Canvas/Quit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void HistoryListsTheIssuesAndOpensAnotherOnlineOrFromDisk()
    {
        string folder = App.OpenIssue();
        App.Run("click /Canvas/Menu/History", "wait 0.1");
        Transform content = GameObject.Find("/Canvas/HistoryList/Content").transform;
        // Titles are listed newest first, and only the open issue shows its Loaded mark.
        Assert.Equal(new[] { "第二期", "第一期" }, Names(content));
        Assert.True(content.GetChild(0).FindChild("Loaded").gameObject.activeSelf);
        Assert.False(content.GetChild(1).FindChild("Loaded").gameObject.activeSelf);

        // Loading entry 1 online replaces every target and the loader list with the older issue's
        // two pictures, and loadedCount is 2 again rather than added to the earlier count.
        App.Run("click /Canvas/HistoryList/Content/1/Load", "wait 1");
        Assert.Equal("第一期", GameObject.Find("/Canvas/Title").GetComponent<Text>().text);
        Assert.Null(Context.FindChild("video_target_2-front.png_0"));
        Assert.NotNull(Context.FindChild("video_target_1-front.png_0"));
        Assert.Equal(new[] { "1-front.png", "1-sport.png" }, UnityEngine.Object.FindObjectOfType<HelloARTarget>().LoadTargetImageList.Select(t => t.getTarget().target_image));
        Assert.Equal(2, EasyImageTargetBehaviour.loadedCount);

        // Reopening offline on the same folder lists the issues stored on disk; their order is not
        // assumed, so the older one is found by title, and it loads from disk within 0.2 seconds.
        App.Open("Book", online: false, folder);
        App.Run("wait 0.1", "click /Canvas/Start", "click /Canvas/Menu/History", "wait 0.1");
        content = GameObject.Find("/Canvas/HistoryList/Content").transform;
        int older = Names(content).ToList().IndexOf("第一期");
        Assert.Equal(2, content.childCount);
        App.Run("click /Canvas/HistoryList/Content/" + older + "/Load", "wait 0.2");
        Assert.Equal("第一期", GameObject.Find("/Canvas/Title").GetComponent<Text>().text);
        Assert.NotNull(Context.FindChild("video_target_1-sport.png_0"));
        Assert.True(content.GetChild(older).FindChild("Loaded").gameObject.activeSelf);
    }

    /// <summary>
    /// Reads each row's Name text in child order, so comparing the arrays also checks the order.
    /// </summary>
    static string[] Names(Transform content)
    {
        return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).FindChild("Name").GetComponent<Text>().text).ToArray();
    }
}
