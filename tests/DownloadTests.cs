/*
 * Checks downloads in scene 3: lessons are saved encrypted under Videos, named by course and
 * lesson, played from a decrypted copy in Videos/cache, and that cache is removed when focus or
 * the scene is left. SceneTest's constructor deletes Videos before each test, so each file read
 * here was written during that test, unless the test wrote it itself.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using Xunit;

public class DownloadTests : SceneTest
{
    /// <summary>
    /// Folder where decrypted copies are written for playback.
    /// </summary>
    static readonly string Cache = Path.Combine(Videos, "cache");

    [Fact]
    public void LessonsAreQueuedOnceDownloadedInTurnAndPlayedFromTheirDecryptedCopy()
    {
        string printed = Run(3, $"tap {Lessons}/Lesson1", "wait 2", $"call {Progress} DownloadVideoButton", "wait 2.5",
            $"tap {Lessons}/Lesson2", "wait 0.5", $"show {Icons}/DownloadWaiting", $"call {Progress} DownloadVideoButton", $"call {Progress} DownloadVideoButton",
            $"show {Icons}/DownloadWaiting", "wait 3.5", $"tap {Lessons}/Lesson2", $"tap {Lessons}/Lesson2", "wait 3", $"show {Icons}");
        // Before its download, lesson 2 streams from the loopback listener, whose address
        // SceneTest puts in VIDEOS_URL.
        Assert.Contains("video url = http://127.0.0.1:", printed.Substring(printed.IndexOf("getVideoName Lesson2")));
        Assert.Single(Shown(printed, Icons + "/DownloadWaiting"));
        // Lesson 2's two button presses queue it once: the queue reaches two entries a single
        // time, and the repeat is reported as already present.
        Assert.Single(Regex.Matches(printed, "urlList.Count = 2"));
        Assert.Contains("urlList url = already exist", printed);
        // Saved files must differ from the served bytes yet decrypt back to them; the write times
        // show lesson 1's file was written before lesson 2's.
        byte[] first = File.ReadAllBytes(Path.Combine(Videos, "DesignLesson1")), second = File.ReadAllBytes(Path.Combine(Videos, "DesignLesson2"));
        Assert.NotEqual(Short, first);
        Assert.Equal(Short, Helper.Decrypt(first));
        Assert.Equal(Long, Helper.Decrypt(second));
        Assert.True(File.GetLastWriteTimeUtc(Path.Combine(Videos, "DesignLesson1")) < File.GetLastWriteTimeUtc(Path.Combine(Videos, "DesignLesson2")));
        Assert.EndsWith("/Videos/cache/DesignLesson2.mp4", Get<VideoPlayer>(Progress).url);
        Assert.Contains("; playing at ", Shown(printed, Progress).Single());
        Assert.EndsWith(" of 200.0 s", Shown(printed, Progress).Single());
        Assert.Single(Shown(printed, Icons + "/DownloadCompleted"));
    }

    [Fact]
    public void AFailedDownloadLeavesTheQueueAndALessonOpenedMeanwhileIsQueuedUnderItsOwnUrl()
    {
        // Lesson 3's 404 is reported as file error and leaves the queue; lesson 1, opened during
        // that attempt, is then downloaded under its own url.
        string printed = Run(3, $"tap {Lessons}/Lesson3", $"call {Progress} DownloadVideoButton", $"tap {Lessons}/Lesson1", "wait 2.5",
            $"call {Progress} DownloadVideoButton", "wait 4");
        Assert.Contains("file error", printed);
        Assert.Equal(Short, Helper.Decrypt(File.ReadAllBytes(Path.Combine(Videos, "DesignLesson1"))));
    }

    [Fact]
    public void LosingFocusAndLeavingTheCourseDeleteTheDecryptedCache()
    {
        Directory.CreateDirectory(Videos);
        // A pre-encrypted lesson 1 makes the taps play a decrypted copy instead of streaming.
        File.WriteAllBytes(Path.Combine(Videos, "DesignLesson1"), Helper.Encrypt(Short));
        string printed = Run(3, $"tap {Lessons}/Lesson1", "wait 2.5", $"show {Progress}", "focus off", $"show {Progress}",
            $"tap {Lessons}/Lesson1", $"tap {Lessons}/Lesson1", "wait 2.5", "call Canvas/Body/MenuContainer SceneLoading 1");
        Assert.Contains("; playing at ", Shown(printed, Progress)[0]);
        Assert.Contains("; stopped at ", Shown(printed, Progress)[1]);
        Assert.Equal(2, Regex.Matches(printed, "clicked video encrypted").Count);
        // Leaving for the Menu scene removes the cache folder itself.
        Assert.False(Directory.Exists(Cache));
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void QuittingTheActivationScreenDeletesTheDecryptedCache()
    {
        Directory.CreateDirectory(Cache);
        File.WriteAllBytes(Path.Combine(Cache, "DesignLesson1.mp4"), Short);
        // With no commands, opening scene 0 alone empties the cache folder.
        Run(0);
        Assert.Empty(Directory.GetFiles(Cache));
    }

    [Fact]
    public void TheSingleVideoIsDownloadedOnceDecryptedAndPlayedAtTheNextStart()
    {
        string printed = Run(3, "call DownloadVideos ReadVideo", "wait 1", "call DownloadVideos DownloadVideoButton", "call DownloadVideos ReadVideo",
            "call Canvas/Body/MenuContainer SceneLoading 3", "wait 0.5", $"show {Progress}");
        // The name video01.mp4 ends in 1.mp4, so the listener sends the 2 s clip; it is kept
        // encrypted beside a plain video01Decrypt.mp4, which the reloaded scene plays.
        byte[] saved = File.ReadAllBytes(Path.Combine(Videos, "video01.mp4"));
        Assert.NotEqual(Short, saved);
        Assert.Equal(Short, Helper.Decrypt(saved));
        Assert.Contains("video01.mp4 is exist", printed);
        Assert.Equal(Short, File.ReadAllBytes(Path.Combine(Videos, "video01Decrypt.mp4")));
        Assert.Matches("; playing at [0-9.]+ of 2.0 s$", Shown(printed, Progress).Single());
    }

    [Fact]
    public void HelperDecryptsWhatItEncrypts()
    {
        Assert.Equal(Long, Helper.Decrypt(Helper.Encrypt(Long)));
        Assert.NotEqual("lesson 1", Helper.EncryptText("lesson 1"));
        Assert.Equal("lesson 1", Helper.DecryptText(Helper.EncryptText("lesson 1")));
    }
}
