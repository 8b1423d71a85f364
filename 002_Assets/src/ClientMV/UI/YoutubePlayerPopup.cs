/*
 * Plays a YouTube video that it looks up by name, inside a popup. Play reads the video's id,
 * orientation, fit mode, subtitle settings and length from YoutubeDataRepository, then passes
 * fade, mute and timeout callbacks to PlayInternal and opens the popup. PlayInternal sizes a
 * temporary RenderTexture for the video and points both the player's VideoPlayer and the RawImage
 * at it. It also sets up subtitles and wires the player's events to those callbacks before it
 * starts playback. Skip stops the video, raises the finished event and closes the popup. For
 * horizontal videos, Update reads the accelerometer and flips the rotated views between +90 and
 * -90 degrees.
 */
using System;
using ClientMV.Localization;
using ClientMV.Sound;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace ClientMV.UI
{
    using static ClientMV.Data.DB;
    /// <summary>
    /// Youtube 동영상을 재생해주는 UI를 표시하는 팝업
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    public class YoutubePlayerPopup : BasePopup
    {
        #region 유니티 에디터 연결용

        /// <summary>
        /// Both rotators are turned -90 degrees for horizontal videos, and Update later flips them
        /// together.
        /// </summary>
        [SerializeField]
        private NotchSupportHelper fullScreenRotator;

        [SerializeField]
        private NotchSupportHelper screenRotator;

        [SerializeField]
        private Image background = null;

        [SerializeField]
        private RawImage rawImage = null;

        [SerializeField]
        private YoutubePlayer youtubePlayer = null;

        [SerializeField]
        private Image loadingIcon = null;

        [SerializeField]
        private Button skipButton = null;

        [SerializeField]
        private Toggle fullscreenToggle = null;

        [SerializeField]
        private YoutubeSubtitlesReader subtitles = null;

        #endregion

        /// <summary>
        /// Comes from RenderTexture.GetTemporary and is reused across plays while its size still
        /// matches; it is returned with ReleaseTemporary, not destroyed.
        /// </summary>
        private RenderTexture renderTexture;

        /// <summary>
        /// When true, Update skips the accelerometer-driven rotation.
        /// </summary>
        private bool verticalMode;
        /// <summary>
        /// Only the full-screen rotator's tween is stored; Update waits for it to finish so that
        /// flips never overlap.
        /// </summary>
        Tween horizontalRotateTween;

        /// <summary>
        /// ChangeFullscreen acts only when this is set.
        /// </summary>
        private bool fitInside = false;

        /// <summary>
        /// Returns without opening the popup if the name is not in YoutubeDataRepository. The
        /// callbacks are passed in this order: init, start, complete, load error and other error.
        /// </summary>
        public void Play(string name, bool useFadeIn, bool useFadeOut, Action onPreFinish, Action onFinish)
        {
            string youtubeId;
            bool isVertical;
            bool isFitInside;
            string subtitleLanguage;
            float length;
            Color subtitleColor;
            if (YoutubeDataRepository.TryGetDataByName(name, out youtubeId, out isVertical, out isFitInside, out subtitleLanguage, out subtitleColor, out length) == false)
            {
                return;
            }

            // Shared by the start and complete callbacks: start schedules a safety Skip, and
            // complete cancels it once the fade-out ends.
            Tween safetyEnd = null;

            PlayInternal(
                youtubeId,
                isVertical,
                isFitInside,
                subtitleLanguage,
                subtitleColor,
	            
                (YoutubePlayerPopup helper) =>
                {
                    helper.background.color = new Color(0f, 0f, 0f, 0f);
                    helper.background.DOFade(1f, 0.3f);

                    // With useFadeIn off, the video starts opaque black and tints to white; with
                    // it on, it also fades in from transparent.
                    helper.rawImage.color = new Color(0f, 0f, 0f, useFadeIn ? 0f : 1f);
                    helper.rawImage.DOColor(Color.white, 0.3f);

                    helper.loadingIcon.SetActive(true);
                    helper.loadingIcon.color = new Color(1f, 1f, 1f, 0f);
                    helper.loadingIcon.DOFade(1f, 0.1f);
                },

                (YoutubePlayerPopup helper) =>
                {
                    helper.loadingIcon.DOFade(0f, 0.1f).OnComplete(() =>
                    {
                        helper.loadingIcon.SetActive(false);
                    });
                    SoundModule.MuteForVideo();

                    // Without a stored length, the duration comes from frameCount / frameRate; for
                    // example, 900 frames at 30 fps gives 30 s, so Skip fires at 32 s. Because
                    // Skip raises OnVideoFinished, the finish path runs even if the player never
                    // reports the end.
                    if (length <= 0)
                    {
                        VideoPlayer videoPlayer1 = helper.youtubePlayer.videoPlayer;
                        VideoPlayer videoPlayer2 = helper.youtubePlayer.videoPlayer;
                        float time1 = (float)videoPlayer1.frameCount / videoPlayer1.frameRate;
                        float time2 = (float)videoPlayer2.frameCount / videoPlayer2.frameRate;
                        if (time2 < time1 && videoPlayer2.url != string.Empty)
                            time1 = time2;
                        safetyEnd = IxmeZa.DOVirtualEx.DelayedCallFix(time1 + 2f, Skip);
                    }
                    else
                    {
                        safetyEnd = IxmeZa.DOVirtualEx.DelayedCallFix(length + 2f, Skip);
                    }
                },

                (YoutubePlayerPopup helper) =>
                {
                    onPreFinish?.Invoke();

                    // With useFadeOut off, the background stays opaque and the video tints to
                    // opaque black instead of vanishing.
                    helper.background.DOFade(useFadeOut ? 0f : 1f, 0.3f);

                    helper.rawImage.DOColor(new Color(0f, 0f, 0f, useFadeOut ? 0f : 1f), 0.3f).OnComplete(() =>
                    {
                        // The safety timer is killed only while it is still pending, so a normal
                        // finish does not trigger a second Skip.
                        if (safetyEnd != null && safetyEnd.IsActive() && safetyEnd.IsPlaying())
                            safetyEnd.Kill();

                        onFinish?.Invoke();
                    });
                    SoundModule.UnMuteForVideo();
                },

                (YoutubePlayerPopup helper) => // onLoadError event called
                {
                    // A URL load failure finishes the popup right away, with no fades.
                    onFinish?.Invoke();
                },
                
                (YoutubePlayerPopup helper) => // onOtherError event called
                {
                    helper.youtubePlayer.RetryPlayYoutubeVideo();
                }
            );

            Open();
        }

        /// <summary>
        /// Every callback is optional; each one receives this popup so that it can reach the
        /// serialized parts.
        /// </summary>
        private void PlayInternal(string youtubeId, bool isVertical, bool isFitInside, string subtitleLang, Color subtitleColor, Action<YoutubePlayerPopup> onInit = null, Action<YoutubePlayerPopup> onStart = null, Action<YoutubePlayerPopup> onComplete = null, Action<YoutubePlayerPopup> onLoadError = null, Action<YoutubePlayerPopup> onOtherError = null)
        {
            verticalMode = isVertical;
            fitInside = isFitInside;
            
            RectTransform rectTransform = this.GetComponent<RectTransform>();
            
            Rect canvasRect = rectTransform.rect;
            int width = Mathf.CeilToInt(canvasRect.width);
            int height = Mathf.CeilToInt(canvasRect.height);

            // For horizontal videos, the texture size is taken from the rotated full-screen rect,
            // not from the popup's own rect.
            if (isVertical == false)
            {
                this.screenRotator.transform.localRotation = Quaternion.Euler(0f, 0f, -90f);
                this.screenRotator.ForceHorizontal = true;

                this.fullScreenRotator.transform.localRotation = Quaternion.Euler(0f, 0f, -90f);
                this.fullScreenRotator.ForceHorizontal = true;

                rectTransform = this.fullScreenRotator.GetComponent<RectTransform>();
                canvasRect = rectTransform.rect;
                width = Mathf.CeilToInt(canvasRect.width);
                height = Mathf.CeilToInt(canvasRect.height);
            }

            this.screenRotator.transform.localScale = Vector3.one;
            this.fullScreenRotator.transform.localScale = Vector3.one;
            
            //텍스쳐 카피 전용
            if (renderTexture != null)
            {
                // A cached texture that was lost, or whose size no longer matches, is released so
                // that a new one of the right size is obtained.
                if (renderTexture.IsCreated() == false || renderTexture.width != width || renderTexture.height != height)
                {
                    RenderTexture.ReleaseTemporary(renderTexture);
                    renderTexture = null;
                }
            }

            if (renderTexture == null)
            {
                renderTexture = RenderTexture.GetTemporary(width, height);
            }

            renderTexture.hideFlags = HideFlags.HideAndDontSave;

            this.rawImage.texture = renderTexture;
            this.rawImage.transform.localScale = Vector3.one;

            //동영상 픽셀 비율도 조절
            youtubePlayer.videoPlayer.renderMode = VideoRenderMode.RenderTexture;
            youtubePlayer.videoPlayer.targetTexture = renderTexture;
            // FitOutside fills the texture and crops the video; FitInside shows the whole frame
            // with bars.
            youtubePlayer.videoPlayer.aspectRatio = !isFitInside ? VideoAspectRatio.FitOutside : VideoAspectRatio.FitInside;

            // The background fills the bars, so it is shown for letterboxed or horizontal videos.
            if (isFitInside || isVertical == false)
            {
                this.background.SetActive(true);
                this.background.transform.localScale = Vector3.one;
            }
            else
            {
                this.background.SetActive(false);
            }

            youtubePlayer.videoControllerCanvas = this.rawImage.canvas.gameObject;
            youtubePlayer.mainCamera = this.rawImage.canvas.worldCamera;
            skipButton.onClick.AddListener(Skip);
            // The full-screen toggle appears only for fit-inside videos when NotchSupport is
            // enabled.
            fullscreenToggle.SetActive(isFitInside && NotchSupport.Enabled);
            fullscreenToggle.onValueChanged.AddListener(ChangeFullscreen);

            youtubePlayer.youtubeUrl = "https://www.youtube.com/watch?v=" + youtubeId;

            if (subtitleLang.IsNullOrEmpty() == false)
            {
                subtitles.SetActive(true);
                subtitles.uiSubtitle.text = string.Empty;
                // The subtitle font follows the localization target language, and falls back to
                // language 0 when the repository is null.
                subtitles.uiSubtitle.font = FontManager.FindFont(FontEnum.Default, (Language)(LocalizationDataRepository != null ? (int)LocalizationDataRepository.TargetLanguage : 0));
                subtitles.uiSubtitle.color = subtitleColor;
                subtitles.langCode = subtitleLang;
                subtitles.videoID = youtubeId;
                subtitles.LoadSubtitle();
                subtitles.GetComponent<RelativeLayout>().UpdateNow();
            }
            else
            {
                subtitles.SetActive(false);
            }

            // Clears listeners left by an earlier play, so the previous callbacks cannot fire for
            // this video.
            youtubePlayer.OnVideoStarted.RemoveAllListeners();
            youtubePlayer.OnVideoFinished.RemoveAllListeners();
            youtubePlayer.OnYoutubeUrlAreNotReady.RemoveAllListeners();
            youtubePlayer.OnYoutubeError.RemoveAllListeners();

            // These flags are local to this call, so each play's onStart and onComplete run at
            // most once, even when Skip raises OnVideoFinished after a real finish.
            bool alreadyStartCalled = false;
            if (onStart != null)
            {
                youtubePlayer.OnVideoStarted.AddListener(() =>
                {
                    if (alreadyStartCalled == false)
                    {
                        alreadyStartCalled = true;
                        subtitles.GetComponent<RelativeLayout>().UpdateNow();
                        onStart(this);
                    }
                });
            }

            bool alreadyFinishedCalled = false;
            if (onComplete != null)
            {
                youtubePlayer.OnVideoFinished.AddListener(() =>
                {
                    if (alreadyFinishedCalled == false)
                    {
                        alreadyFinishedCalled = true;
                        onComplete(this);
                    }
                });
            }

            if (onLoadError != null)
            {
                youtubePlayer.OnYoutubeUrlAreNotReady.AddListener(() => { onLoadError(this); });
            }

            if (onOtherError != null)
            {
                youtubePlayer.OnYoutubeError.AddListener(() => { onOtherError(this); });
            }

            // onInit runs before youtubePlayer.Start, so the starting colors and fades are already
            // set when playback begins.
            if (onInit != null)
            {
                onInit(this);
            }

            youtubePlayer.Start();
        }

        /// <summary>
        /// For fit-inside videos, true switches to cropped fill and false goes back to
        /// letterboxing; for any other video the call does nothing.
        /// </summary>
        public void ChangeFullscreen(bool fullscreen)
        {
            if (this.fitInside == false) return;
            
            if (fullscreen )
            {
                this.youtubePlayer.videoPlayer.aspectRatio = VideoAspectRatio.FitOutside;
            }
            else
            {
                this.youtubePlayer.videoPlayer.aspectRatio = VideoAspectRatio.FitInside;
            }
        }

        /// <summary>
        /// Raising OnVideoFinished sends skips through the same completion path as a natural end.
        /// </summary>
        public void Skip()
        {
            if (youtubePlayer == null) return;

            youtubePlayer.Stop();
            youtubePlayer.OnVideoFinished.Invoke();
            Close();
        }

        /// <summary>
        /// rot * Vector3.down is the view's down direction. A dot product with the acceleration
        /// below -0.9 means the device's gravity points almost opposite to it, so the view is
        /// upside down and is turned to the other side. Euler z reads 270 for a -90 rotation.
        /// </summary>
        void Update()
        {
            if (this.verticalMode) return;
            if (horizontalRotateTween != null && horizontalRotateTween.IsPlaying()) return;

            var g = Input.acceleration;
            var rot = fullScreenRotator.transform.localRotation;
            var rotEuler = rot.eulerAngles;

            if (rotEuler.z.Approximately(270f) && Vector3.Dot((rot * Vector3.down), g) < -0.9f)
            {
                horizontalRotateTween = fullScreenRotator.transform.DORotateQuaternion(Quaternion.Euler(0f, 0f, 90f), 0.25f);
                screenRotator.transform.DORotateQuaternion(Quaternion.Euler(0f, 0f, 90f), 0.25f);
            }
            else if (rot.eulerAngles.z.Approximately(90f) && Vector3.Dot((rot * Vector3.down), g) < -0.9f)
            {
                horizontalRotateTween = fullScreenRotator.transform.DORotateQuaternion(Quaternion.Euler(0f, 0f, -90f), 0.25f);
                screenRotator.transform.DORotateQuaternion(Quaternion.Euler(0f, 0f, -90f), 0.25f);
            }
        }
        
        /// <summary>
        /// The temporary texture is handed back to Unity's pool before the base popup cleanup runs.
        /// </summary>
        protected override void OnDestroy()
        {
            if (renderTexture != null)
            {
                RenderTexture.ReleaseTemporary(renderTexture);
            }
            
            base.OnDestroy();
        }
    }
}
