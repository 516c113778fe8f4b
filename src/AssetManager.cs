/*
 * Keeps two folders under the app's persistent data directory, one for downloaded images and one
 * for issue text, and creates both on construction. Issue text is read and written by file name,
 * and image paths are built through the same check that the resolved path stays inside its folder.
 * Callers each build their own instance, so every construction repeats the directory checks.
 */
using System;
using System.IO;
using UnityEngine;
using System.Text;

public class AssetManager
{
    private string ImagePath = string.Empty;
    private string IssueConfigPath = string.Empty;

    public AssetManager()
    {
        Debug.Log(Application.persistentDataPath);
        ImagePath = Application.persistentDataPath + "/image";
        if (!System.IO.Directory.Exists(ImagePath))
            System.IO.Directory.CreateDirectory(ImagePath);

        IssueConfigPath = Application.persistentDataPath + "/issue";
        if (!System.IO.Directory.Exists(IssueConfigPath))
            System.IO.Directory.CreateDirectory(IssueConfigPath);
    }

    public string getBaseImagePath()
    {
        return ImagePath;
    }

    public string getBaseIssueConfigPath()
    {
        return IssueConfigPath;
    }

    /// <summary>
    /// Joins name onto baseDir and throws ArgumentException when the full path does not start with
    /// the full baseDir plus a trailing separator, so a name like ../x is rejected; the joined,
    /// unnormalized path is what is returned.
    /// </summary>
    private static string pathInside(string baseDir, string name)
    {
        string path = baseDir + "/" + name;
        string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        if (!Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal))
            throw new ArgumentException("Invalid file name: " + name);
        return path;
    }

    public string readIssue(string name)
    {
        string pathLocation = pathInside(getBaseIssueConfigPath(), name);

        // Lines are appended with no separator, so line breaks in the file are dropped from the
        // returned text.
        StreamReader sr = new StreamReader(pathLocation, Encoding.Default);
        string line;
        string text=string.Empty;
        while ((line = sr.ReadLine()) != null)
        {
            text += line;
        }
        sr.Close();

        return text;
    }

    public void writeIssue(string name, string content) {
        string pathLocation = pathInside(getBaseIssueConfigPath(), name);
        // FileMode.Create truncates an existing file of the same name, so writing an issue again
        // replaces it.
        FileStream fs = new FileStream(pathLocation, FileMode.Create, FileAccess.ReadWrite);
        //获取指定路径下面的文件
        {
            StreamWriter sw = new StreamWriter(fs);
            sw.Write(content);
            sw.Close();
        }
    }

    public string getImagePath(string image_name)
    {
        return pathInside(ImagePath, image_name);
    }

    public bool checkImage(string image_name) {
        if (!System.IO.File.Exists(ImagePath + "/" + image_name))
        {
            return false;
        }
        return true;
    }
}
