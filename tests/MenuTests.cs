/*
 * Exercises the menu scene (scene 1) and a video scene: course entries showing saved totals, the
 * menu and info panel swapping, animator flags set by the menu buttons, timed hiding of video
 * icons, and the link and quit handlers. Flags are read both from show dumps during the run and
 * from the Animator components left in the scene afterwards.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
    const string Menu = "Canvas/Body/MenuContainer/MenuContainer02/Menu/";

    [Fact]
    public void EachCourseEntryShowsTheTotalItsCourseSaved()
    {
        // Lesson 1 of scene 2 runs for 5 s, past its 2 s length, so it counts 100 of 300 and the
        // Drawing entry reads 33%.
        string printed = Run(1, "call MenuManager SceneLoading 2", $"tap {Lessons}/Lesson1", "wait 5", "call Manager SceneLoading 1",
            "show Canvas/Body/MenuContainer", "call MenuManager SceneLoading 3", "show Manager");
        Assert.Equal("text \"33%\"", Shown(printed, Menu + "Drawing/Percent").Single());
        Assert.Equal("value 100 of 300", Shown(printed, Menu + "Drawing/Progress").Single());
        Assert.Equal(new[] { "text \"0%\"", "text \"0%\"" }, new[] { "Design", "Culture" }.Select(c => Shown(printed, Menu + c + "/Percent").Single()));
        Assert.Equal("Design", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void InfoPanelAndMenuAreNeverBothShown()
    {
        // Each panel hides the other: the dump after ShowMenu holds only the menu, and the last
        // ShowInfoPanal swaps them back.
        string printed = Run(1, "call MenuManager ShowInfoPanal", "call MenuManager ShowMenu", "show Canvas/Body", "call MenuManager ShowInfoPanal");
        Assert.Empty(Shown(printed, "Canvas/Body/Info"));
        Assert.Single(Shown(printed, "Canvas/Body/MenuContainer"));
        Assert.NotNull(GameObject.Find("Canvas/Body/Info"));
        Assert.Null(GameObject.Find("Canvas/Body/MenuContainer"));
    }

    [Fact]
    public void MenuAnimationsSetTheirFlags()
    {
        // Open02 sets all three flags on Button02, Open03 clears its Show and opens Button03, and
        // Open01 opens Button01 while clearing the other two; SettingMenuPlay turns Switch on and
        // then off, and tapping the info background closes the info panel.
        string printed = Run(1, "show", "call Canvas/Body/Courses/Design ShowCourse", "call MenuManager Open02", "show Canvas/Body/Buttons",
            "call MenuManager Open03", "show Canvas/Body/Buttons", "call MenuManager Open01",
            "call MenuManager SettingMenuPlay", "show CanvasGallary/SettingMenu", "call MenuManager SettingMenuPlay", "tap Canvas/Body/Info/Background");
        Assert.Equal(new[] { false, true, false }, new[] { "Drawing", "Design", "Culture" }.Select(c => GameObject.Find("Canvas/Body/Courses/" + c).GetComponent<Animator>().GetBool("Show")));
        Assert.Equal(new[] { "no flags", "Move=True Open=True Show=True", "Move=True Open=True Show=False" }, Shown(printed, "Canvas/Body/Buttons/Button02"));
        Assert.Equal("Open=True", Shown(printed, "Canvas/Body/Buttons/Button03").Last());
        var buttons = new[] { "Button01", "Button02", "Button03" }.Select(b => GameObject.Find("Canvas/Body/Buttons/" + b).GetComponent<Animator>()).ToArray();
        Assert.True(buttons[0].GetBool("Open"));
        Assert.False(buttons[2].GetBool("Open"));
        Assert.All(new[] { "Open", "Show", "Move" }, flag => Assert.False(buttons[1].GetBool(flag)));
        Assert.Single(Shown(printed, "CanvasGallary"));
        Assert.Empty(Shown(printed, "Loading"));
        Assert.Equal("Switch=True", Shown(printed, "CanvasGallary/SettingMenu").Last());
        Assert.False(GameObject.Find("CanvasGallary/SettingMenu").GetComponent<Animator>().GetBool("Switch"));
        Assert.Null(GameObject.Find("Canvas/Body/Info"));
    }

    [Fact]
    public void VideoIconsHideTenSecondsAfterATapUnlessTappedAgain()
    {
        string video = "Canvas/Body/VideoPlayer/Video";
        // The first tap shows the icons and a tap 5 s later hides them; the third tap restarts the
        // count, so they are still shown 5.5 s later and hidden after 10.5 s.
        string printed = Run(4, $"tap {video}", $"show {Icons}", "wait 5", $"tap {video}", $"show {Icons}", $"tap {video}",
            "wait 5.5", $"show {Icons}", "wait 5", $"show {Icons}");
        Assert.Equal(new[] { "Show=True", "Show=False", "Show=True", "Show=False" }, Shown(printed, Icons));
    }

    [Fact]
    public void OpenPrintsTheLinkAndQuitGameEndsTheProgram()
    {
        // Open is expected to print the link it is given.
        string printed = Run(1, "call MenuManager Open https://example.com/", "call MenuManager QuitGame", "call MenuManager ShowMenu");
        Assert.Contains("OpenURL https://example.com/", printed);
        Assert.NotNull(GameObject.Find("Canvas/Body/MenuContainer"));
    }
}
