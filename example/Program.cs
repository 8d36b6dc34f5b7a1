// The example: Unity's part for the scripts in src/. It opens a scene of the build, runs the frames
// and carries out the typed input, one command a line, at the start of a frame.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public static partial class Program
{
    static double resumeAt;

    public static void Main() => Run(0, Console.In);

    /// <summary>Opens the scene of that build index and runs the frames until the program quits or the input ends.</summary>
    public static void Run(int scene, TextReader input)
    {
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            for (string line; (line = input.ReadLine()) != null;) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        RegisterScenes();
        resumeAt = 0;
        Player.Start(scene);
        while (Player.Running)
            Player.Frame(() =>
            {
                if (Player.Time < resumeAt) return;
                if (lines.TryTake(out string line)) Command(line);
                else if (lines.IsCompleted) Application.Quit();
            });
    }

    static void Command(string line)
    {
        var words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string rest = words.Length > 2 ? words[2] : null;
        switch (words[0])
        {
            case "wait": resumeAt = Player.Time + double.Parse(words[1], CultureInfo.InvariantCulture); return;
            case "focus": Player.Send("OnApplicationFocus", words[1] == "on"); return;
            case "quit": Application.Quit(); return;
            case "show" when words.Length == 1:
                foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects().Where(r => r.activeSelf)) Show(root, root.name);
                return;
        }
        var target = GameObject.Find(words[1]);
        if (target == null)
        {
            Console.WriteLine($"no active object: {line}");
            return;
        }
        switch (words[0])
        {
            case "show": Show(target, words[1]); break;
            case "type": target.GetComponent<Text>().text = rest ?? ""; break;
            case "tap": Press(target, null); break;
            case "drag": Press(target, float.Parse(rest, CultureInfo.InvariantCulture)); break;
            case "call": Call(target, rest.Split(new[] { ' ' }, 2)); break;
            default: Console.WriteLine($"unknown command: {line}"); break;
        }
    }

    /// <summary>Pointer down and up on the object's scripts; with a value, the slider is dragged to it
    /// in between, else a toggle flips and a button is clicked.</summary>
    static void Press(GameObject target, float? value)
    {
        var pointer = new PointerEventData();
        foreach (var handler in target.GetComponents<IPointerDownHandler>()) Player.Call(() => handler.OnPointerDown(pointer));
        if (value != null) target.GetComponent<Slider>().value = value.Value;
        foreach (var handler in target.GetComponents<IPointerUpHandler>()) Player.Call(() => handler.OnPointerUp(pointer));
        if (value != null) return;
        var toggle = target.GetComponent<Toggle>();
        if (toggle != null && toggle.interactable) Player.Call(() => toggle.isOn = !toggle.isOn);
        var button = target.GetComponent<Button>();
        if (button != null && button.interactable) Player.Call(button.onClick.Invoke);
    }

    /// <summary>What a UI event does: a public method of a script on the object, with an int or a text argument.</summary>
    static void Call(GameObject target, string[] words)
    {
        foreach (var script in target.GetComponents<MonoBehaviour>())
        {
            var method = script.GetType().GetMethod(words[0]);
            if (method == null) continue;
            var parameters = method.GetParameters();
            object[] args = parameters.Length == 0 ? null
                : new[] { parameters[0].ParameterType == typeof(int) ? int.Parse(words[1]) : (object)words[1] };
            Player.Call(() => method.Invoke(script, args));
            return;
        }
        Console.WriteLine($"no public method {words[0]} on {target.name}");
    }

    static readonly string NoLayout = Layout(new RectTransform());

    static string Layout(RectTransform rect) => $"anchors {rect.anchorMin} to {rect.anchorMax}, size {rect.sizeDelta}";

    /// <summary>Prints the object and each active object under it, a line each.</summary>
    static void Show(GameObject shown, string path)
    {
        var parts = new List<string>();
        foreach (var component in shown.GetComponents<Component>())
            switch (component)
            {
                case Text text: parts.Add($"text \"{text.text}\""); break;
                case Image image: parts.Add($"sprite {image.sprite?.name ?? "none"}, color {image.color}, fill {image.fillAmount}"); break;
                case RawImage raw: parts.Add($"texture {raw.texture?.name ?? "none"}, color {raw.color}"); break;
                case Slider slider: parts.Add($"value {slider.value} of {slider.maxValue}"); break;
                case VideoPlayer video: parts.Add($"{(video.isPlaying ? "playing" : video.isPaused ? "paused" : "stopped")} at {video.time:0.0} of {video.length:0.0} s"); break;
                case Toggle toggle: parts.Add($"isOn {toggle.isOn}"); break;
                case Animator animator: parts.Add(string.Join(" ", animator.flags.Select(f => $"{f.Key}={f.Value}").DefaultIfEmpty("no flags")));  break;
                case RectTransform rect when Layout(rect) != NoLayout: parts.Add(Layout(rect)); break;
            }
        Console.WriteLine(parts.Count == 0 ? path : $"{path}: {string.Join("; ", parts)}");
        for (int i = 0; i < shown.transform.childCount; i++)
        {
            var child = shown.transform.GetChild(i).gameObject;
            if (child.activeSelf) Show(child, $"{path}/{child.name}");
        }
    }
}
