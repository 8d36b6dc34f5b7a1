// Runs the example's scenes as a user does, with the lesson videos served on loopback by the tests'
// own listener, which is also the http_proxy that points DownloadVideos' host at this machine.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest
{
    protected const string Icons = "Canvas/Body/VideoPlayer/VideoIcons", Progress = Icons + "/VideoProgress", Lessons = "Canvas/Body/ItemsMenu/Content";
    protected static readonly string Videos = Path.Combine(Application.persistentDataPath, "Videos");
    static readonly string Data = Path.Combine(Path.GetDirectoryName(new Uri(typeof(SceneTest).Assembly.CodeBase).LocalPath), "data");
    protected static readonly byte[] Short = File.ReadAllBytes(Path.Combine(Data, "short.mp4")), Long = File.ReadAllBytes(Path.Combine(Data, "long.mp4"));

    static SceneTest()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        Environment.SetEnvironmentVariable("VIDEOS_URL", url);
        Environment.SetEnvironmentVariable("http_proxy", url);
        new Thread(() =>
        {
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();
    }

    /// <summary>Each course's lesson 1 is a 2 s video, lesson 2 a 200 s one; lesson 3 is missing.</summary>
    static void Serve(TcpClient client)
    {
        using (client)
        using (var stream = client.GetStream())
        {
            var reader = new StreamReader(stream);
            string target = reader.ReadLine().Split(' ')[1];
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            byte[] body = target.EndsWith("1.mp4") ? Short : target.EndsWith("2.mp4") ? Long : null;
            byte[] head = Encoding.ASCII.GetBytes($"HTTP/1.1 {(body == null ? "404 Not Found" : "200 OK")}\r\nContent-Length: {body?.Length ?? 0}\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            if (body != null) stream.Write(body, 0, body.Length);
        }
    }

    protected SceneTest()
    {
        if (Directory.Exists(Videos)) Directory.Delete(Videos, true);
    }

    /// <summary>Opens the scene, types the commands and returns what the program printed.</summary>
    protected static string Run(int scene, params string[] commands)
    {
        var printed = new StringWriter();
        var console = Console.Out;
        Console.SetOut(TextWriter.Synchronized(printed));
        try
        {
            Program.Run(scene, new StringReader(string.Join("\n", commands)));
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
    }

    /// <summary>What each show printed of the object at that path, in order.</summary>
    protected static string[] Shown(string printed, string path) => printed.Split('\n').Select(l => l.TrimEnd('\r'))
        .Where(l => l == path || l.StartsWith(path + ": ")).Select(l => l.Substring(Math.Min(l.Length, path.Length + 2))).ToArray();

    protected static T Get<T>(string path) => GameObject.Find(path).GetComponent<T>();
}
