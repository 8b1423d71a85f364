/*
 * Runs a GIF encoder driven by three messages. StartEncodingCall configures the encoder and opens
 * the output file. Each AddFrameCall encodes one frame and answers with an EncodingCompleted that
 * carries the running frame count. FinishEncodingCall closes the file. IsEncoding enforces this
 * order: a frame or finish that arrives before a start, or after a finish, is logged as an error
 * and dropped. Time spent inside AddFrame is summed for the final report.
 */
using UnityEngine;

using System.Diagnostics;

using Moments.Encoder;
using Ionic.Zlib;

using Debug = UnityEngine.Debug;
using UnityRuntimePlatform = UnityEngine.RuntimePlatform;

namespace Melvezo
{
    public class AniGifEncodeModule : Module
    {
        public bool IsEncoding { get; private set; }

        public class StartEncodingCall : MessageBase
        {
            public string FilePath;
            public int FrameRate;
            public int Repeat = -1;
            public int Quality = 10;
        }

        public class AddFrameCall : MessageBase
        {
            public GifFrame Frame;
        }

        public class FinishEncodingCall : MessageBase
        {
            public bool ShowInfo;
            public bool OpenFile;
        }

        public class EncodingCompleted : MessageBase
        {
            public int FrameCount;
        }

        private string filePath;
        private int frameCount;
        private long totalEncodingTime;
        private GifEncoder encoder = new GifEncoder();
        private Stopwatch stopwatch = new Stopwatch();

        public override void OnRegistered()
        {
        }

        public override void OnUnregistering()
        {
        }

        [Handler] private void Handler(StartEncodingCall msg)
        {
            // Settings are applied before Start so they govern the new file; the counters are
            // reset so a later recording reports only its own frames and time.
            this.encoder.SetRepeat(msg.Repeat);
            this.encoder.SetQuality(msg.Quality);
            this.encoder.SetFrameRate(msg.FrameRate);
            this.encoder.ResetSize();

            this.filePath = msg.FilePath;
            this.filePath.AssurePath();
            this.encoder.Start(this.filePath);
            this.frameCount = 0;
            this.totalEncodingTime = 0;
            IsEncoding = true;
        }

        [Handler]
        private void Handler(AddFrameCall msg)
        {
            if (false == IsEncoding)
            {
                Debug.LogError("AniGifEncodeModule.Handler(): Currently not encoding");
                return;
            }
            // Only the encoder call is timed. ElapsedMilliseconds is whole milliseconds, so a
            // frame that takes under 1 ms adds nothing to the total.
            stopwatch.Reset();
            stopwatch.Start();
            encoder.AddFrame(msg.Frame);
            stopwatch.Stop();

            this.frameCount++;
            this.totalEncodingTime += stopwatch.ElapsedMilliseconds;

        // Notify
            var handle = new EncodingCompleted();
            // This is sent after every frame, not only at the end. AniGifModule's handler compares
            // FrameCount with its own captured count to log progress.
            handle.FrameCount = this.frameCount;
            Cord.DispatchTo(null, handle, null);
        }

        [Handler]
        private void Handler(FinishEncodingCall msg)
        {
            if (false == IsEncoding)
            {
                Debug.LogError("AniGifEncodeModule.Handler(): Currently not encoding");
                return;
            }

            encoder.Finish();
            IsEncoding = false;
            if (msg.ShowInfo)
            {
                // Example: a total of 2500 ms prints as 2.5s.
                Debug.Log(string.Format("Encoding Finished: {0} / Frames: {1} / {2:F1}s", this.filePath, this.frameCount, this.totalEncodingTime / 1000.0f));
            }

            var playForWindow = UnityPlatform.Kind == UnityRuntimePlatform.WindowsPlayer;
            // With UseShellExecute the file opens in whatever program the OS associates with .gif.
            // This happens only in a Windows player build.
            if (msg.OpenFile && playForWindow)
            {
                ProcessStartInfo pStart = new ProcessStartInfo();
                pStart.FileName = this.filePath;
                pStart.UseShellExecute = true;
                Process.Start(pStart);
            }
        }
    }
}
