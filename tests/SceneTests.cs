/*
 * Checks the scenes and helpers around the Book flow: the Logo scene's orientation, timed hand-off
 * and authorization limit, the menu hint and web page, a pulsing alpha and AssetManager's path
 * checks. Each test starts from App.Open and steps time with Run.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneTests
{
    [Fact]
    public void LogoTurnsThePhoneUprightThenOpensTheBookAfterTwoSeconds()
    {
        // Unknown is set first so Portrait can only come from the Logo scene; at 1.9 seconds the
        // logo is still shown, and by 2.1 the Book scene has replaced it.
        Screen.orientation = ScreenOrientation.Unknown;
        App.Open("Logo", online: false);
        App.Run("wait 1.9");
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        Assert.NotNull(GameObject.Find("/Logo"));
        App.Run("wait 0.2");
        Assert.Null(GameObject.Find("/Logo"));
        Assert.NotNull(GameObject.Find("/Canvas/Start"));
        Assert.False(Engine.quit);
    }

    [Fact]
    public void AuthStoresTheRefusedLimitAndQuitsAndOfflineGoesByTheStoredOne()
    {
        // Online, the server refuses and the limit is stored in PlayerPrefs as Unix seconds
        // between 1 and now; offline on the same folder the stored limit still quits, while a
        // fresh folder has none and stays open.
        string folder = App.Open("Logo");
        App.Run("wait 0.1");
        Assert.InRange(PlayerPrefs.GetInt("auth_time"), 1, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        Assert.True(Engine.quit);

        App.Open("Logo", online: false, folder);
        App.Run("wait 0.1");
        Assert.True(Engine.quit);

        App.Open("Logo", online: false);
        App.Run("wait 0.1");
        Assert.False(Engine.quit);
    }

    [Fact]
    public void MenuShowsAFadingHintAndASecondPressOpensThePage()
    {
        string folder = App.OpenIssue();
        // The first press only shows a fading hint, near 0.5 alpha after one second and gone after
        // about two; two quick presses open the page and log it.
        App.Run("click /Canvas/Menu/MenuButton", "wait 1");
        Assert.InRange(GameObject.Find("/Canvas/Menu/Plane").GetComponent<Image>().color.a, 0.45f, 0.55f);
        App.Run("wait 1.05");
        Assert.Null(GameObject.Find("/Canvas/Menu/Plane"));
        Assert.Null(GameObject.Find("WebView"));

        App.Run("click /Canvas/Menu/MenuButton", "click /Canvas/Menu/MenuButton");
        Assert.Equal("http://www.newsar.example/NewsPaperAR.html", GameObject.Find("WebView").GetComponent<UniWebView>().url);
        Assert.Contains("UniWebView shows http://www.newsar.example/NewsPaperAR.html", File.ReadAllText(folder + "/Player.log"));
    }

    [Fact]
    public void LangduzhePulsesItsAlpha()
    {
        App.Open("Book");
        GameObject zi = UnityEngine.Object.Instantiate(UnityEngine.Object.FindObjectOfType<HelloARTarget>().zi);
        App.Run("wait 1");
        // sin(3) is about 0.141, so the alpha after one second should be about 0.571, checked to
        // three decimals.
        Assert.Equal((Math.Sin(3) + 1) / 2, zi.GetComponent<Renderer>().material.color.a, 3);
    }

    [Fact]
    public void AssetManagerRefusesANameOutsideItsFolder()
    {
        App.Open("Book");
        AssetManager assetManager = new AssetManager();
        // Names climbing out with .. must throw ArgumentException for both issues and images.
        Assert.Throws<ArgumentException>(() => assetManager.writeIssue("../1@escape", "{}"));
        Assert.Throws<ArgumentException>(() => assetManager.getImagePath("../../escape.png"));
    }
}
