/*
 * Records a camera's output into an animated GIF. StartRecording allocates a frame texture at the
 * requested size and makes sure an EncodingCord hosting an AniGifEncodeModule exists. It then
 * sends that cord the start message and hooks the camera through RenderImageAssistant. Each
 * Rendered message passes the image through unchanged. At most FrameRate times per second it also
 * crops Options.Area, scales it to Options.Size, reads the pixels back and sends them as an
 * AddFrameCall. StopRecording unhooks the camera, sends the finish message and frees the texture;
 * progress can then be logged as EncodingCompleted replies arrive.
 */
using UnityEngine;

namespace Melvezo
{
    public class AniGifModule : Module
    {
        public class Options
        {
            public int Repeat;
            public int Quality = 10;
            /// <summary>
            /// Size is the output size in pixels and is used for both frameTex and the temporary
            /// render target.
            /// </summary>
            public PointI Size;
            /// <summary>
            /// Area is used directly as 0..1 texture coordinates, with top and bottom measured from
            /// the image's top edge.
            /// </summary>
            public RectF Area;
            public int FrameRate = 15;
            public bool LogEncodingProgress;
            public float EncodingProgressPeriod = 4.0f;
        }

        public string SaveFileFolder = DEFAULT_SAVE_DIRECTORY;
        public string SaveFileName = DEFAULT_SAVE_NAME;
        public bool IsRecording { get; private set; }
        public int RecordedFrame { get { return this.frameCount; } }
        public float RecordedTime { get { return this.lastFrameCaptureTime - this.captureStartTime; } }

        public const string DEFAULT_SAVE_DIRECTORY = "Screenshots/AniGif";
        public const string DEFAULT_SAVE_NAME = "Ani";

        private Camera targetCamera;
        private Options opt;
        private float captureStartTime;
        private float lastFrameCaptureTime;
        private int frameCount;
        private TimeTracker progressTracker;
        private Material blitMat;
        private Texture2D frameTex;
        private Cord cord;

        public override void OnRegistered()
        {
            this.PrepareBlitMaterial();
        }

        public override void OnUnregistering()
        {
            // A recording that is still running is finished without opening the file. Only after
            // that is the cord told to stop and dropped.
            if (IsRecording)
            {
                StopRecording(false);
            }

            if (cord != null)
            {
                var stopMsg = new Cord.StopCall();
                Cord.DispatchTo(cord, stopMsg);

                cord = null;
            }

            Smart.Cleanup(ref blitMat);
        }

        public void StartRecording(Camera camera, Options options)
        {
            this.targetCamera = camera;
            this.opt = options;
            // The cord is created only once and is kept across recordings until unregistering.
            PrepareEncoder();
            this.PrepareTexture();

        // Send Message
            var msg = new AniGifEncodeModule.StartEncodingCall();
            // SaveFileFolder is a project path that is converted to a full path.
            // AssureUniqueFilePath is then given SaveFileName and the ".gif" extension.
            msg.FilePath = UnityPath.ProjectToFullPath(this.SaveFileFolder).AssureUniqueFilePath(this.SaveFileName, ".gif");
            msg.Quality = this.opt.Quality;
            msg.FrameRate = this.opt.FrameRate;
            msg.Repeat = this.opt.Repeat;
            Cord.DispatchTo(cord, msg);
            this.IsRecording = true;
            // Zero marks that nothing has been captured yet; the first captured frame resets
            // captureStartTime and frameCount.
            this.lastFrameCaptureTime = 0.0f;
            RenderImageAssistant.Enable(this.targetCamera, this);
        }

        public void StopRecording(bool openFile)
        {
            this.IsRecording = false;
            // Unhooking first stops further Rendered messages, so no capture can run after the
            // finish message is sent or the texture is freed.
            RenderImageAssistant.Disable(this.targetCamera, false);

        // Send Message
            var msg = new AniGifEncodeModule.FinishEncodingCall();
            msg.ShowInfo = true;
            msg.OpenFile = openFile;
            Cord.DispatchTo(cord, msg);
            this.CleanupTexture();
            this.targetCamera = null;
            // The tracker is created only here, so progress is logged only for frames that the
            // encoder handles after recording stops.
            this.progressTracker = TimeTracker.Create(opt.EncodingProgressPeriod, ClockType.UnityFrameTime);
        }

        [Handler] private void Handler(RenderImageAssistant.Rendered msg)
        {
            // The camera image is copied through every frame, whether or not a frame is captured.
            blitMat.SetTexture("_MainTex", msg.Source);
            Graphics.Blit(msg.Source, msg.Dest, blitMat);

        // Limit FPS
            float idealFrameInterval = 1.0f / this.opt.FrameRate;
            // Example: at FrameRate 15 the interval is about 0.0667 s. With the last capture at
            // 10.0 s, frames rendered before 10.0667 s of real time are skipped.
            float nextFrameTime = this.lastFrameCaptureTime + idealFrameInterval;
            float realtime = TimeEx.RealtimeSinceStartup;
            if(realtime < nextFrameTime)
            {
                return;
            }
            if(lastFrameCaptureTime == 0)
            {
                this.lastFrameCaptureTime = nextFrameTime;
                this.captureStartTime = TimeEx.RealtimeSinceStartup;
                this.frameCount = 0;
            }
            else
            {
                this.lastFrameCaptureTime = realtime;
            }

            // The temporary target has the output size and the source's format. It is needed only
            // until ReadPixels copies it into frameTex, so it is released at once.
            var tempRT = RenderTexture.GetTemporary(opt.Size.x, opt.Size.y, 0, msg.Source.format);
            this.BlitToFrameTexture(msg.Source, tempRT);
            RenderTexture.ReleaseTemporary(tempRT);

            // Send Message
            var encMsg = new AniGifEncodeModule.AddFrameCall();
            encMsg.Frame = new Moments.Encoder.GifFrame();
            encMsg.Frame.Width = frameTex.width;
            encMsg.Frame.Height = frameTex.height;
            encMsg.Frame.Data = frameTex.GetPixels32();
            Cord.DispatchTo(cord, encMsg);
            this.frameCount++;
        }

        [Handler] private void Handler(AniGifEncodeModule.EncodingCompleted msg)
        {
            // Replies are ignored while recording. Example after stopping: 30 encoded out of 120
            // captured logs 25.00%.
            if(IsRecording)
            {
                return;
            }
            if(!opt.LogEncodingProgress)
            {
                return;
            }
            if (this.progressTracker.IsPeriodOver)
            {
                var progress = 100.0f * msg.FrameCount / frameCount;
                Debug.Log(string.Format("EncodingProgress: {0:F2}%", progress));
            }
        }

        private void PrepareBlitMaterial()
        {
            this.blitMat = new Material(Shader.Find("Hidden/BlitCopy"));
            // HideAndDontSave keeps the material out of the hierarchy and saved scenes;
            // OnUnregistering destroys it.
            this.blitMat.hideFlags = HideFlags.HideAndDontSave;
        }

        private void PrepareEncoder()
        {
            if (this.cord != null)
            {
                return;
            }
            this.cord = new EncodingCord();
            this.cord.Run("AniGifEncodingCord");
        }

        private void PrepareTexture()
        {
            this.frameTex = new Texture2D(opt.Size.x, opt.Size.y, TextureFormat.ARGB32, false);
        }

        private void CleanupTexture()
        {
            Smart.Cleanup(ref this.frameTex);
        }

        private void BlitToFrameTexture(RenderTexture src, RenderTexture dest)
        {
            // ReadPixels reads from the active render target, so the readback has to happen before
            // PopActive restores the previous target.
            RenderTextureEx.PushActive(dest);
            {
                blitMat.SetTexture("_MainTex", src);
                GL.PushMatrix();
                {
                    // LoadOrtho maps 0..1 onto the whole target, so the quad's 0..1 vertices fill
                    // tempRT.
                    GL.LoadOrtho();

                    blitMat.SetPass(0);
                    DrawQuad();
                }
                GL.PopMatrix();

                // read the pixels back from the current RenderTexture
                frameTex.ReadPixels(new Rect(0, 0, frameTex.width, frameTex.height), 0, 0, false);
                
            }
            RenderTextureEx.PopActive();
        }

        private void DrawQuad()
        {
            GL.Begin(GL.TRIANGLE_STRIP);
            // Area's top-based y is flipped for texture space. Example: top 0.1 and bottom 0.9
            // give v 0.9 at the top vertices and 0.1 at the bottom, so the crop covers the middle
            // 80% of the height.
            GL.TexCoord2(opt.Area.left, 1.0f - opt.Area.bottom);
            GL.Vertex3(0, 0, 0.0f); // BL
            GL.TexCoord2(opt.Area.left, 1.0f - opt.Area.top);
            GL.Vertex3(0, 1, 0.0f); // TL
            GL.TexCoord2(opt.Area.right, 1.0f - opt.Area.bottom);
            GL.Vertex3(1, 0, 0.0f); // BR
            GL.TexCoord2(opt.Area.right, 1.0f - opt.Area.top);
            GL.Vertex3(1, 1, 0.0f); // TR
            GL.End();
        }

        private void Resize(Texture2D tex, int width, int height)
        {
            if(tex.width == width && tex.height == height)
            {
                return;
            }

            // Each new pixel is sampled bilinearly at x/width, y/height of the old image before
            // the texture is resized and refilled.
            var pixels = new Color[width * height];
            float invWidth = 1.0f / width;
            float invHeight = 1.0f / height;
            for (int i = 0; i < pixels.Length; ++i)
            {
                int x = i % width;
                int y = i / width;
                pixels[i] = tex.GetPixelBilinear(invWidth * x, invHeight * y);
            }

            tex.Resize(width, height);
            tex.SetPixels(pixels);
            tex.Apply();
        }


    // Cords
        private class EncodingCord : Cord
        {
            protected override void OnInitialize()
            {
                // This cord hosts the AniGifEncodeModule that handles the messages AniGifModule
                // dispatches to it.
                base.Polling = false;
                this.RegisterModule(new AniGifEncodeModule(), ModulePriority.Default);
            }
        }
    }
}
