using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using EasyAR;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the app as the start does, through one server stand-in for the whole run. The scripts'
/// static state is shared, so each test opens a fresh scene and data folder.
/// </summary>
static class App
{
    // The server's data: a copy of stubs/data, so a test may take a picture away.
    public static readonly string Data = Directory.CreateTempSubdirectory().FullName;
    static readonly WebProxy proxy;
    static readonly Uri server;

    static App()
    {
        string repo = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(repo, "stubs", "server.py")))
            repo = Path.GetDirectoryName(repo.TrimEnd('/'));
        foreach (string file in Directory.GetFiles(Path.Combine(repo, "stubs", "data"), "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(Data, Path.GetRelativePath(Path.Combine(repo, "stubs", "data"), file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        Process process = Process.Start(new ProcessStartInfo("python3") { ArgumentList = { Path.Combine(repo, "stubs", "server.py"), "0", Data }, RedirectStandardOutput = true, RedirectStandardError = true });
        process.BeginErrorReadLine();
        AppDomain.CurrentDomain.ProcessExit += (sender, e) => process.Kill();
        server = new Uri("http://127.0.0.1:" + process.StandardOutput.ReadLine());
        // What http_proxy does for the program; an address nothing listens on takes it offline.
        proxy = new WebProxy(server);
        HttpClient.DefaultProxy = proxy;
        // A test holds its pool thread while frames run; the program's main thread is its own, so
        // the downloads' callbacks get the threads they would have there.
        System.Threading.ThreadPool.SetMinThreads(16, 16);
    }

    public static string Open(string scene, bool online = true, string folder = null)
    {
        proxy.Address = online ? server : new Uri("http://127.0.0.1:9");
        Application.persistentDataPath = folder ?? Directory.CreateTempSubdirectory().FullName;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Program.Open(scene);
        Engine.quit = false;
        TimeUpdate.Status = 1;
        VALUES.IS_SHOW_FULL_VIDEO = false;
        EasyImageTargetBehaviour.targetList.Clear();
        EasyImageTargetBehaviour.loadedCount = 0;
        VideoTarget.playedList.Clear();
        return Application.persistentDataPath;
    }

    // Opens the Book scene and its newest issue, and lets the pictures arrive.
    public static string OpenIssue()
    {
        string folder = Open("Book");
        Run("wait 0.1", "click /Canvas/Start", "wait 1");
        return folder;
    }

    public static void Run(params string[] commands)
    {
        foreach (string command in commands)
            Program.Run(command);
    }

    public static string Picture(string name)
    {
        return Path.Combine(Data, "images", name);
    }
}
