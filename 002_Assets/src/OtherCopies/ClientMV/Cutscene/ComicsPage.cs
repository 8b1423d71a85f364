/*
 * Drives one comic page in one of two ways: it plays child PlayableAnimations in sequence
 * (legacy), or it drives a PlayableDirector through a helper. It also collects the page's
 * ComicsCut panels. Call Initialize once, then PreparePlay before each Play. In normal mode Play
 * runs the animations to completion. In zoom mode the camera moves to one cut at a time, and
 * OnNext advances to the next cut. Pause, Resume and Skip pass through to whichever animation path
 * is active. The completion callback fires at most once per Play, when the page finishes.
 */
using DG.Tweening;
using System;
using ClientMV.Presentation;
using ClientMV.Presentation.Transition;
using Melvezo;
using UnityEngine;
using UnityEngine.Playables;
using ClientMV.Data;
using static ClientMV.Data.DB;
namespace ClientMV.Cutscene {
    /// <summary>
    /// 表示漫畫中的一頁。
    /// </summary>
    public partial class ComicsPage : MonoBehaviour {
        /// <summary> 是否可以被縮放檢視。 </summary>
        public bool IsZoomable => cuts.Count > 0;

        /// <summary>
        /// Play sets this and ignores further calls while it is true. It is cleared by PreparePlay
        /// or when the page completes.
        /// </summary>
        public bool IsPlaying { get; private set; }
        public bool UseTouchToNext => useTouchToNext;

        public bool UseTouchTracking => useTouchTracking;

        public bool IsStopSkip => isStopSkip;

        public bool IsShowUI => isShowUI;

        /// <summary>
        /// 翻頁過場效果種類。
        /// </summary>
        public EffectType TransitionType {
            get {
                // A page-level force flag takes precedence. Otherwise the global type applies only
                // when global use is switched on, and the page's own type is the fallback.
                if (forceUsePageTransition) {
                    return transitionType;
                }

                if (false == GlobalComicsPageProperties.UseGlobalTransitionType) {
                    return transitionType;
                }

                return GlobalComicsPageProperties.GlobalTransitionType;
            }
        }

        /// <summary>
        /// 提交此頁用以初始化此頁的一些數值，此動作應該只執行一次。
        /// 於結構設定完成後執行。
        /// </summary>
        public void Initialize() {
            // Legacy pages evaluate each child animation at time zero so its first frame shows.
            // The list keeps GetComponentsInChildren order, which is the order Play runs them in.
            if (isLegacy) {
                completedAnimCount = 0;

                var animations = transform.GetComponentsInChildren<PlayableAnimation>();
                foreach (var animation in animations) {
                    animation.Evaluate(0f);
                    this.animations.Add(animation);
                }
            }
            else if (gameObject.GetComponent<PlayableDirector>() != null) {
                // Non-legacy pages only get a helper when a PlayableDirector is present; with no
                // helper, Play finishes the page immediately.
                helper = gameObject.GetOrAddComponent<PlayableDirectorHelper>();
                helper.Evaluate();
            }

            // Cuts are appended without clearing the list. The list order is the order ZoomCut
            // visits them.
            var comicsCuts = gameObject.GetComponentsInChildren<ComicsCut>();
            foreach (var cut in comicsCuts) {
                this.cuts.Add(cut);
            }
        }

        /// <summary>
        /// 準備演出此頁的開場 (or 忽略播放此頁開場)，此動作可以執行一後多次。
        /// </summary>
        public void PreparePlay(bool zoomMode) {
            IsPlaying = false;
            // Zoom is stored only when the page has at least one cut.
            this.zoomMode = IsZoomable && zoomMode;

            if (zoomMode) {
                // Zoom starts at the first cut, and every cut is dimmed first so ZoomCut can
                // reveal them one at a time.
                currentCutIndex = 0;

                foreach (var cut in cuts) {
                    cut.FadeOut();
                }
            }
            else {
                foreach (var cut in cuts)
                    cut.FadeIn();
            }
        }

        public void SetTransitionType(EffectType transitionType)
        {
            this.transitionType = transitionType;
        }

        /// <summary>
        /// Chains legacy animations one after another. With 3 animations, the first finishing sets
        /// the count to 1 and starts animations[1], and so on; the third finishing makes the count
        /// equal 3 and completes the page.
        /// </summary>
        private void OnPerAnimComplete() {
            completedAnimCount += 1;

            if (completedAnimCount == animations.Count)
                OnPagePlayComplete();
            else
                animations[completedAnimCount].Play(() => OnPerAnimComplete());
        }

        private void OnPagePlayComplete() {
            // The callback is cleared after it runs, so it fires at most once per Play.
            if (onComplete != null) {
                onComplete();
                onComplete = null;
            }

            IsPlaying = false;
        }

        /// <summary>
        /// 播放此頁演出。
        /// </summary>
        /// <param name="onComplete_">此頁演出結束時調用的泛型代理。</param>
        public void Play(Action onComplete_ = null, Action onCutShowedInZoomMode = null) {
            if (IsPlaying == true)
                return;

            IsPlaying = true;
            this.onComplete = onComplete_;
            this.onCutShowed = onCutShowedInZoomMode;
            
            if (zoomMode) {
                // In zoom mode all legacy animations start together and the first cut zooms right
                // away. The Skip call after this branch then skips those animations.
                if (isLegacy) {
                    foreach (var item in animations)
                        item.Play(null);

                    ZoomCut();
                }
                else if (helper != null) {
                    // When the director completes, ZoomCut runs after a 0.1-second delay, using a
                    // sequence that holds nothing but that delay.
                    helper.SetOnComplete(() => {
                        Sequence seq = DOTween.Sequence();
                        seq.SetDelay(0.1f);
                        seq.OnComplete(ZoomCut);
                    });
                    helper.Play();
                }
                Skip();
            }
            else {
                if (isLegacy) {
                    // completedAnimCount is only reset in Initialize. Replaying after every
                    // animation has finished therefore completes at once, and a partly played page
                    // continues from its next unplayed animation.
                    if (animations.Count == 0 || completedAnimCount == animations.Count) {
                        OnPagePlayComplete();
                        return;
                    }

                    var firstAnimInPage = animations[completedAnimCount];
                    firstAnimInPage.Play(() => OnPerAnimComplete());
                }
                else if (helper != null) {
                    // A director already at its end completes the page immediately instead of
                    // replaying.
                    if (helper.IsComplete()) {
                        OnPagePlayComplete();
                        return;
                    }

                    helper.SetOnComplete(OnPagePlayComplete);
                    helper.Play();
                }
                else {
                    // A page with neither animation path completes at once, so callers still get
                    // their callback.
                    OnPagePlayComplete();
                }
            }
        }

        /// <summary>
        /// 暫停此頁演出。
        /// </summary>
        public void Pause() {
            // Only animations that report IsPlaying are paused; Resume applies the same check.
            if (isLegacy) {
                foreach (var anim in animations) {
                    if (anim.IsPlaying)
                        anim.Pause();
                }
            }
            else if (helper != null) {
                helper.Pause();
            }
        }

        /// <summary>
        /// 繼續此頁演出。
        /// </summary>
        public void Resume() {
            if (isLegacy) {
                foreach (var anim in animations) {
                    if (anim.IsPlaying)
                        anim.Resume();
                }
            }
            else if (helper != null) {
                helper.Resume();
            }
        }

        public void OnNext() {
            // In zoom mode each call moves to the next cut. The page completes when the zoom onto
            // the last cut finishes.
            if (zoomMode) { 
                currentCutIndex += 1;
                ZoomCut();
            }
            else {
                Skip();                    
            }
        }

        private void ZoomCut() {
            foreach (var cut in cuts) {
                cut.FadeOut();
            }

            // Every cut is dimmed and then only the current one is revealed, so exactly one panel
            // stays lit.
            cuts[currentCutIndex].FadeIn();

            var comicsCut = cuts[currentCutIndex];
            var camera = GameObjectEx.Find<Camera>("Root/ComicsCamera");
            ComicsPresentationData comicsData = PresentationDataRepository.Data.ComicsPresentationData;
            var seq = DOTween.Sequence();
            // Orthographic size is half the view height. The width term divides by the aspect
            // ratio so the whole cut fits. For an 800x300 cut at 16:9, 800/1.778/2 = 225 beats
            // 300/2 = 150, so the size is 225.
            var size = Mathf.Max(comicsCut.Width / camera.aspect / 2f, comicsCut.Height / 2f);
            seq.Append(camera.DOOrthoSize(size, comicsData.ZoomDuration).SetEase(comicsData.ScaleZoomEase));
            // The camera moves to the cut's world position at the same time as the zoom and for
            // the same duration.
            seq.Join(camera.transform.DOMove(comicsCut.Position, comicsData.ZoomDuration).SetEase(comicsData.MoveEase));
            seq.OnComplete(() => {
                // Reaching the last cut completes the page. Earlier cuts only notify the zoom-mode
                // cut callback.
                if (currentCutIndex == cuts.Count - 1) {
                    OnPagePlayComplete();
                }
                else {
                    if (onCutShowed != null)
                    {
                        onCutShowed();
                    }
                }
            });
        }

        /// <summary>
        /// 立刻跳過此頁演出。
        /// </summary>
        public void Skip() {
            if (isLegacy) {
                foreach (var item in animations) {
                    item.Skip();
                }
            }
            else if (helper != null) {
                // Legacy animations are each skipped individually, while the director path skips
                // through the helper.
                helper.Skip(true);
            }
        }
    }
}
