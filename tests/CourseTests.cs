/*
 * Plays lessons in scene 2, which the loopback listener serves as a 2 s clip, a 200 s clip and a
 * 404, and checks labels, sprites, player state and saved percentages. All commands run in one
 * Run, so each Shown index follows the order of the shows that printed that path.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CourseTests : SceneTest
{
    [Fact]
    public void ALessonStreamsPausesSeeksStopsAndResumes()
    {
        // Length comes from both show Icons dumps and the last show: 200 s as 3:20, 0:00 once the
        // second tap stops lesson 2, then lesson 1. Time: time[1] is 100 s as 1:40 after the drag,
        // time[2] the stopped 0:00, and time[3] is near 1:40 after the third tap resumes.
        string printed = Run(2, $"tap {Lessons}/Lesson2", "wait 2", $"show {Lessons}/Lesson2", $"show {Icons}",
            $"call {Progress} play", "wait 0.5", $"show {Progress}", $"call {Progress} play",
            $"drag {Progress} 3000", "wait 0.5", $"show {Icons}/Time",
            $"tap {Lessons}/Lesson2", $"show {Icons}", $"show {Lessons}/Lesson2/PlayColor/Play",
            $"tap {Lessons}/Lesson2", "wait 2", $"show {Icons}/Time", $"tap {Lessons}/Lesson1", "wait 2", $"show {Lessons}", $"show {Icons}/Length");
        Assert.Equal(new[] { "text \"3:20\"", "text \"0:00\"", "text \"0:2\"" }, Shown(printed, Icons + "/Length"));
        Assert.Equal("sprite UiElements_Pause, color 255,255,255,255, fill 1", Shown(printed, Icons + "/Play")[0]);
        Assert.StartsWith("sprite none, color 173,201,13,255", Shown(printed, Lessons + "/Lesson2/PlayColor")[0]);
        Assert.StartsWith("sprite pause02", Shown(printed, Lessons + "/Lesson2/PlayColor/Play")[0]);
        // The first play call pauses the streaming lesson, so Progress reads playing in the show
        // Icons dump and paused in the next show.
        Assert.Contains("; playing at ", Shown(printed, Progress)[0]);
        Assert.Contains("; paused at ", Shown(printed, Progress)[1]);
        var time = Shown(printed, Icons + "/Time");
        Assert.Equal("text \"1:40\"", time[1]);
        Assert.Equal("text \"0:00\"", time[2]);
        Assert.Equal("sprite UiElements_Play, color 255,255,255,255, fill 1", Shown(printed, Icons + "/Play")[1]);
        Assert.StartsWith("sprite UiElements_Play02", Shown(printed, Lessons + "/Lesson2/PlayColor/Play")[1]);
        Assert.StartsWith("text \"1:4", time[3]);
        // Tapping lesson 1 leaves only its toggle on.
        Assert.Equal(new[] { "isOn True", "isOn False" }, new[] { 1, 2 }.Select(n => Shown(printed, $"{Lessons}/Lesson{n}").Last()));
    }

    [Fact]
    public void PercentOnlyRisesAndNinetyNineCountsAsAHundredInTheCourseTotal()
    {
        // Drag 5945 puts lesson 2 at 198 s (3:18), 99% of 200 s, which is saved as 100%; dragging
        // back to 0 does not lower it. Drawing then totals 200 of 300 (100 per lesson), shown as
        // 66%, so the fraction is cut down, not rounded.
        string printed = Run(2, $"tap {Lessons}/Lesson1", "wait 5", $"show {Lessons}/Lesson1",
            $"tap {Lessons}/Lesson2", "wait 2", $"drag {Progress} 5945", "wait 0.2", $"call {Progress} play",
            $"show {Lessons}/Lesson2/Percent", $"show {Icons}/Time", $"call {Progress} play", $"drag {Progress} 0", "wait 0.3",
            $"show {Lessons}/Lesson2/Percent", "show Canvas/Body/MenuContainer/MenuContainer02/Menu");
        Assert.Equal("text \"100%\"", Shown(printed, Lessons + "/Lesson1/Percent").Single());
        Assert.StartsWith("sprite UiElements_seen, color 173,201,13,255", Shown(printed, Lessons + "/Lesson1/Seen").Single());
        Assert.Equal("text \"3:18\"", Shown(printed, Icons + "/Time").Single());
        Assert.Equal(new[] { "text \"100%\"", "text \"100%\"" }, Shown(printed, Lessons + "/Lesson2/Percent"));
        const string menu = "Canvas/Body/MenuContainer/MenuContainer02/Menu/";
        Assert.Equal("value 200 of 300", Shown(printed, menu + "Drawing/Progress").Single());
        Assert.Equal("text \"66%\"", Shown(printed, menu + "Drawing/Percent").Single());
        Assert.Equal("text \"0%\"", Shown(printed, menu + "Design/Percent").Single());
    }

    [Fact]
    public void ALessonTheServerLacksIsLoggedAndTheSceneGoesOn()
    {
        string printed = Run(2, $"tap {Lessons}/Lesson3", "wait 2", $"show {Progress}", $"tap {Lessons}/Lesson1", "wait 1", $"show {Progress}");
        // Lesson 3 gets the listener's 404: the error is printed, Progress stays at 0 of 0 s, and
        // lesson 1 still plays afterwards.
        Assert.Contains("/videos/drawing/drawing3.mp4: Response status code does not indicate success: 404", printed);
        Assert.EndsWith("; stopped at 0.0 of 0.0 s", Shown(printed, Progress)[0]);
        Assert.Contains("; playing at ", Shown(printed, Progress)[1]);
    }

    [Fact]
    public void FullScreenStretchesThePlayerAndPanelsAreNeverBothShown()
    {
        string printed = Run(2, "call Manager FullScreen", "show Canvas/Body", "call Manager FullScreen", "show Canvas/Body",
            "call Manager ShowMenu", "call Manager ShowInfoPanal", "show Canvas/Body", "call Manager ShowMenu", "call Manager SceneLoading 1");
        // The first dump is in full screen, where the player stretches over the body; toggling
        // back restores the top-anchored 607.5 height.
        Assert.Equal(new[] { "anchors 0,0 to 1,1, size 0,100", "anchors 0,1 to 1,1, size 0,607.5", "anchors 0,1 to 1,1, size 0,607.5" },
            Shown(printed, "Canvas/Body/VideoPlayer"));
        Assert.Equal(2, Shown(printed, "Canvas/Body/Header").Length);
        Assert.Equal(2, Shown(printed, "Canvas/Body/VideoProgressVertical").Length);
        // ShowInfoPanal after ShowMenu leaves only Info active; SceneLoading 1 then loads the Menu
        // scene.
        Assert.Single(Shown(printed, "Canvas/Body/Info"));
        Assert.Empty(Shown(printed, "Canvas/Body/MenuContainer"));
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }
}
