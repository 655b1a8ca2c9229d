/*
 * Checks the menu, ad-test, rating, scene-switching, resizing and show/hide components by
 * attaching each one to bare game objects, wiring its fields with chained Set calls and stepping
 * the simulated engine frame by frame. Results are read from active flags, UI text, the active
 * scene, or console output captured while an address is opened.
 */
using System;
using System.IO;
using System.Linq;
using Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static CityScene;

public class MenuTests
{
    /// <summary>
    /// Loading is the text left on a screen whose data never arrives; NoCloud adds the
    /// unreachable-cloud line, and the sheet results are appended after that.
    /// </summary>
    const string Loading = "Загрузка данных..\nНе загружены данные по Crosspromo и Youtube\n";
    const string NoCloud = Loading + "<color=red>Облако недоступно</color>\n";
    const string Amazon = "http://www.amazon.com/gp/mas/dl/android?p=com.city";

    public MenuTests()
    {
        Engine.Reset();
    }

    /// <summary>
    /// Fires the action through a new Button's onClick, so it runs synchronously, as a UI click
    /// would.
    /// </summary>
    static void Click(UnityAction action)
    {
        var button = Make("Button").AddComponent<Button>();
        button.onClick.AddListener(action);
        button.onClick.Invoke();
    }

    /// <summary>
    /// Swaps Console.Out around the action and returns its trimmed output, which the rating tests
    /// expect to be a single 'OpenURL address' line.
    /// </summary>
    static string Opened(Action action)
    {
        var old = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        action();
        Console.SetOut(old);
        return output.ToString().Trim();
    }

    static TestAds MakeScreen(string book, out GameObject panel, out Text text)
    {
        panel = Make("LoadingPanel");
        text = Make("Text").AddComponent<Text>();
        return Make("TestAds").AddComponent<TestAds>().Set("loadingPanel", panel).Set("charText", text).Set("bookId", book);
    }

    /// <summary>
    /// Sets the company, product and bundle id that the rating addresses are built from, and gives
    /// the panel five lit and five unlit stars.
    /// </summary>
    static RateAs MakeRating(string company)
    {
        Application.companyName = company;
        Application.productName = "City";
        Application.bundleIdentifier = "com.city";
        var rate = Make("RatePanel").AddComponent<RateAs>();
        rate.starsOn = Enumerable.Range(0, 5).Select(i => new GameObject("On")).ToArray();
        rate.starsOff = Enumerable.Range(0, 5).Select(i => new GameObject("Off")).ToArray();
        Engine.Frame();
        return rate;
    }

    [Fact]
    public void MenuWaitsForAdsAndPlaysMusic()
    {
        // The first frame shows the panel and starts the Menu clip; the second frame hides the
        // panel again.
        var panel = Make("LoadingPanel");
        panel.SetActive(false);
        Make("Menu").AddComponent<MenuManager>().Set("loadingPanel", panel);
        Engine.Frame();
        Assert.True(panel.activeSelf);
        var music = GameObject.Find("AudioManager").GetComponent<AudioSource>();
        Assert.Equal("Menu", music.clip.name);
        Assert.True(music.isPlaying);
        Engine.Frame();
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void TestScreenListsSheetRewardsAndRestarts()
    {
        // Index 1 is the Test scene, so the Restart check below can see a return to index 0.
        SceneManager.SetBuildScenes("Menu", "Test");
        SceneManager.LoadScene(1);
        Engine.Frame();
        var screen = MakeScreen("test-book", out var panel, out var text);
        Engine.Frame();
        Assert.Equal("Загрузка данных..\n", text.text);
        Assert.True(panel.activeSelf);
        // The second frame fills the list. The middle score is concatenated from a float, so the
        // expected text uses the runtime's own float formatting.
        Engine.Frame();
        Assert.Equal(NoCloud + "Загружены данные из <b>файла</b>\n" +
            "0 - Alice (25) <color=red>100</color>\n1 - Bob (31) <color=red>" + 75.5f + "</color>\n2 - Carol (19) <color=red>60</color>\n", text.text);
        Assert.False(panel.activeSelf);

        Click(screen.Reward);
        Assert.Equal("Reward\n", text.text);
        // Restart shows the panel at once and loads index 0 on the next frame.
        Click(screen.Restart);
        Assert.True(panel.activeSelf);
        Engine.Frame();
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void ForeignBookAndMissingSheet()
    {
        // An empty sheet folder for no-sheet yields the last line expected for text2. The finally
        // block removes the folder, and Directory.Delete throws if the folder is no longer empty.
        string dir = Path.Combine(AppContext.BaseDirectory, "Resources", "Sheets", "no-sheet");
        Directory.CreateDirectory(dir);
        try
        {
            MakeScreen("other-book", out var panel1, out var text1);
            MakeScreen("no-sheet", out var panel2, out var text2);
            // After 0.06 s the other book is still on the bare loading text, with its panel still
            // up.
            Engine.Run(0.06f);
            Assert.Equal(Loading, text1.text);
            Assert.True(panel1.activeSelf);
            Assert.Equal(NoCloud + "Данных в файле нет\n", text2.text);
            Assert.False(panel2.activeSelf);
        }
        finally
        {
            Directory.Delete(dir);
        }
    }

    [Fact]
    public void RatingLightsStarsMailsAndResets()
    {
        var rate = MakeRating("Lanridor");
        Assert.Equal("OpenURL mailto:feedback07@mail.example?subject=City&body=I%20rate%20this%20game%20at%203", Opened(() => Click(() => rate.RateAsButton(3))));
        Assert.Equal(new[] { true, true, true, false, false }, rate.starsOn.Select(s => s.activeSelf));
        rate.gameObject.SetActive(false);
        Assert.DoesNotContain(rate.starsOn, s => s.activeSelf);
    }

    /// <summary>
    /// The company picks the address. The first name gives the market page for the bundle id, and
    /// both spellings of the second give the store constant. Any other name gives a mail link with
    /// no recipient that carries the star count.
    /// </summary>
    [Theory]
    [InlineData("Lanridor", 4, "market://details?id=com.city")]
    [InlineData("Amazing Games", 2, Amazon)]
    [InlineData("AmazingGames", 5, Amazon)]
    [InlineData("Nobody", 1, "mailto:?subject=City&body=I%20rate%20this%20game%20at%201")]
    public void RatingAddressByCompanyAndStars(string company, int stars, string expected)
    {
        var rate = MakeRating(company);
        Assert.Equal("OpenURL " + expected, Opened(() => rate.RateAsButton(stars)));
    }

    [Fact]
    public void NextSceneWrapsAndLoadByName()
    {
        // From index 0, NextScene goes to 1; from Race, the last index (2), it wraps back to 0.
        SceneManager.SetBuildScenes("Menu", "City", "Race");
        var swaper = Make("Swaper").AddComponent<SceneSwaper>();
        Engine.Frame();
        Click(swaper.NextScene);
        Engine.Frame();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

        var panel = Make("LoadingPanel");
        panel.SetActive(false);
        Make("Loading").AddComponent<LoadingManager>().Set("loadingPanel", panel);
        Engine.Frame();
        // The panel shows at once, and the named scene becomes active one frame later.
        Click(() => LoadingManager.Instance.LoadSceneAsync("Race"));
        Assert.True(panel.activeSelf);
        Engine.Frame();
        Assert.Equal("Race", SceneManager.GetActiveScene().name);
        swaper = Make("Swaper").AddComponent<SceneSwaper>();
        Engine.Frame();
        Click(swaper.NextScene);
        Engine.Frame();
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void ResizerShiftsByAspectAndOnU()
    {
        // At the starting screen size the button moves from 300 to 400. After switching to 800 by
        // 600 and pressing U, it returns to 300.
        var button = Make("Button", null, new Vector3(300, 50, 0));
        Make("Resizer").AddComponent<Resizer>().btn = new[] { button };
        Engine.Frame();
        Assert.Equal(400, button.transform.position.x, 2);
        Screen.width = 800;
        Screen.height = 600;
        Input.PressKey(KeyCode.U);
        Engine.Frame();
        Screen.width = 1920;
        Screen.height = 1080;
        Assert.Equal(300, button.transform.position.x, 2);
    }

    [Fact]
    public void ShowHideFollowsMenus()
    {
        var menus = new[] { Make("Shop"), Make("Settings") };
        var buttons = new[] { Make("Back"), Make("Close") };
        // The buttons are shown while any menu is active; once every menu is off, every button
        // hides.
        menus[0].SetActive(false);
        buttons[0].SetActive(false);
        Make("ShowHide").AddComponent<ShowHide>().Set("menu", menus).Set("btns", buttons);
        Engine.Frame();
        Assert.All(buttons, b => Assert.True(b.activeSelf));
        menus[1].SetActive(false);
        Engine.Frame();
        Assert.All(buttons, b => Assert.False(b.activeSelf));
    }
}
