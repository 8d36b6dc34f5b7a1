// Stand-in for Unity's video player (UnityEngine.Video). A renderer and a device can't be had: it
// shows no picture. It reads the source, a file or an http(s) URL, takes its length and picture size
// with TagLibSharp, and keeps the playing time with the frames, at 30 frames a second.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Video
{
    public class VideoClip : Object { }

    public class VideoPlayer : Behaviour
    {
        /// <summary>
        /// Every clip counts as 30 frames a second for frame and frameCount, whereas Unity uses the
        /// clip's own frame rate.
        /// </summary>
        const double FrameRate = 30;
        string source;
        Task<TagLib.Properties> reading;
        bool failed, playWanted, seeking;

        public bool skipOnDrop;
        public bool sendFrameReadyEvents;
        public event Action<VideoPlayer> prepareCompleted;
        public event Action<VideoPlayer> seekCompleted;
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public double time { get; private set; }
        public double length { get; private set; }
        public Texture texture { get; private set; }
        public ulong frameCount => (ulong)(length * FrameRate);

        /// <summary>Setting it seeks: seekCompleted follows on a later frame.</summary>
        public long frame
        {
            get => (long)(time * FrameRate);
            set
            {
                time = value / FrameRate;
                seeking = true;
            }
        }

        /// <summary>A file path, a file:// URL or an http(s) URL; a new one unprepares the player.</summary>
        public string url
        {
            get => source;
            set
            {
                if (value == source) return;
                Stop();
                source = value;
            }
        }

        public void Prepare()
        {
            if (reading != null || source == null) return;
            string from = source;
            reading = Task.Run(() => Read(from));
        }

        public void Play()
        {
            if (isPrepared)
            {
                isPlaying = true;
                isPaused = false;
            }
            else
            {
                playWanted = true;
                Prepare();
            }
        }

        public void Pause()
        {
            if (!isPrepared) return;
            isPlaying = false;
            isPaused = true;
        }

        public void Stop()
        {
            reading = null;
            failed = isPrepared = isPlaying = isPaused = playWanted = seeking = false;
            time = length = 0;
            texture = null;
        }

        internal override void Tick()
        {
            if (isPlaying)
            {
                // At the end, playback simply stops; this stub has no isLooping and raises no
                // loopPointReached event as Unity does.
                if (time >= length) isPlaying = false;
                else time = Math.Min(length, time + Player.DeltaTime);
            }
            if (seeking && isPrepared)
            {
                seeking = false;
                seekCompleted?.Invoke(this);
            }
            if (reading == null || !reading.IsCompleted || isPrepared || failed) return;
            if (reading.IsFaulted)
            {
                failed = true;
                Debug.Log($"VideoPlayer cannot read {source}: {reading.Exception.GetBaseException().Message}");
                return;
            }
            length = reading.Result.Duration.TotalSeconds;
            // The texture carries only the clip's width and height and holds no picture, unlike
            // Unity, which renders frames into it.
            texture = new Texture { width = reading.Result.VideoWidth, height = reading.Result.VideoHeight };
            isPrepared = true;
            if (playWanted) isPlaying = true;
            playWanted = false;
            prepareCompleted?.Invoke(this);
        }

        static async Task<TagLib.Properties> Read(string source)
        {
            byte[] data;
            if (source.StartsWith("http://") || source.StartsWith("https://"))
                using (var client = new HttpClient())
                using (var response = await client.GetAsync(source))
                    data = await response.EnsureSuccessStatusCode().Content.ReadAsByteArrayAsync();
            else
                data = File.ReadAllBytes(source.StartsWith("file://") ? new Uri(source).LocalPath : source);
            using (var file = TagLib.File.Create(new Bytes { Name = source, Data = data }))
                return file.Properties;
        }

        sealed class Bytes : TagLib.File.IFileAbstraction
        {
            public string Name { get; set; }
            public byte[] Data;
            public Stream ReadStream => new MemoryStream(Data, false);
            public Stream WriteStream => throw new NotSupportedException();
            public void CloseStream(Stream stream) => stream.Dispose();
        }
    }
}
