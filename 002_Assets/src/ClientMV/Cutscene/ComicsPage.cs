/*
 * Plays one comics page, either by stepping through its animations or, in zoom mode, by moving an
 * orthographic camera from cut to cut. Initialize collects the page's child animations (legacy
 * pages) or a PlayableDirectorHelper (timeline pages), plus its child cuts. PreparePlay picks the
 * mode and sets cut visibility, and Play runs the page and fires its completion callback once.
 * OnNext advances zoom mode by one cut and otherwise skips. Pause, Resume and Skip forward to
 * whichever player the page uses, and the inspector flags are only exposed through read-only
 * properties.
 */
using UnityEngine;
using UnityEngine.Playables;
using System;
using System.Collections.Generic;
using DG.Tweening;
using ClientMV.Data;
using Melvezo;
using ClientMV.Presentation;

namespace ClientMV.Cutscene
{
    public class ComicsPage : MonoBehaviour
    {
        [LineHeader("빈 곳 터치로 페이지 넘기기, 끄면 자동으로 넘어감")]
        [SerializeField]
        private bool useTouchToNext = true;
        [LineHeader("바로 트랜지션 하지않고 터치 따라가기")]
        [SerializeField]
        private bool useTouchTracking = true;
        [LineHeader("스킵 버튼 클릭시 여기까지만 스킵")]
        [SerializeField]
        private bool isStopSkip = false;
        [LineHeader("이 페이지에서 UI 보여주기 (스킵, 확대 버튼)")]
        [SerializeField]
        private bool isShowUI = true;

        [LineHeader("트랜지션 Force 설정(글로벌 설정이 있어도 무시하고 아래 값 사용)")]
        [SerializeField]
        private bool forceUsePageTransition;
        [LineHeader("트랜지션 타입")]
        [SerializeField]
        private Transition.EffectType transitionType;

        [LineHeader("타임라인 없을경우 체크")]
        [SerializeField]
        private bool isLegacy = false;
        /// <summary>
        /// Legacy pages only: filled by Initialize in child order and played one after another,
        /// indexed by completedAnimCount.
        /// </summary>
        private List<PlayableAnimation> animations = new List<PlayableAnimation>();

        /// <summary>
        /// Timeline pages only; stays null when the object has no PlayableDirector, and every use
        /// checks for that.
        /// </summary>
        private PlayableDirectorHelper helper;

        /// <summary>
        /// Number of legacy animations finished, which is also the index of the next one to play.
        /// It is reset only in Initialize, so replaying an already finished page completes at once.
        /// </summary>
        private int completedAnimCount = 0;

        /// <summary>
        /// Completion callback from Play; cleared after it runs so it fires once per Play.
        /// </summary>
        private Action onComplete;

        public bool IsPlaying
        {
            get; private set;
        }

        public bool UseTouchToNext
        {
            get { return useTouchToNext; }
        }

        public bool UseTouchTracking
        {
            get { return useTouchTracking; }
        }

        public bool IsStopSkip
        {
            get { return isStopSkip; }
        }

        public bool IsShowUI
        {
            get { return isShowUI; }
        }

        public Transition.EffectType TransitionType
        {
            get
            {
                // A page-level force wins over the global setting, which in turn wins over the
                // page's own type.
                if (forceUsePageTransition)
                    return transitionType;

                return GlobalComicsPageProperties.UseGlobalTransitionType ?
                    GlobalComicsPageProperties.GlobalTransitionType :
                    transitionType;
            }
        }

        /// <summary>
        /// Set by PreparePlay; can only be true when the page has cuts.
        /// </summary>
        private bool zoomMode = false;
        /// <summary>
        /// Index into cuts of the cut shown in zoom mode; set to 0 by PreparePlay and raised by
        /// OnNext.
        /// </summary>
        private int currentCutIndex;
        private List<ComicsCut> cuts = new List<ComicsCut>();

        public bool IsZoomable => cuts.Count > 0;

        public void Initialize()
        {
            if (isLegacy)
            {
                completedAnimCount = 0;
                foreach (var animHelper in transform.GetComponentsInChildren<PlayableAnimation>())
                {
                    // Evaluating at time 0 puts each animation in its first-frame pose before
                    // anything plays.
                    animHelper.Evaluate(0);
                    animations.Add(animHelper);
                }
            }
            else
            {
                var director = gameObject.GetComponent<PlayableDirector>();
                if (director != null)
                {
                    helper = gameObject.GetOrAddComponent<PlayableDirectorHelper>();
                    // Evaluates the timeline so the page shows its starting state before Play.
                    helper.Evaluate();
                }
            }

            // Cuts are collected on both paths; with none, IsZoomable is false and zoom mode is
            // refused.
            foreach (var cut in gameObject.GetComponentsInChildren<ComicsCut>())
            {
                cuts.Add(cut);
            }
        }

        public void PreparePlay(bool zoomMode)
        {
            IsPlaying = false;

            // Zoom mode is only accepted when the page has at least one cut.
            this.zoomMode = IsZoomable ? zoomMode : false;
            if (zoomMode)
            {
                currentCutIndex = 0;
                foreach (var cut in cuts)
                {
                    cut.FadeOut();
                }
            }
            else
            {
                foreach (var cut in cuts)
                {
                    cut.FadeIn();
                }
            }
        }

        public void SetTransitionType(Transition.EffectType transitionType)
        {
            this.transitionType = transitionType;
        }

        /// <summary>
        /// Chain step for legacy playback: each finished animation starts the next, and the last
        /// one completes the page.
        /// </summary>
        private void OnPerAnimComplete()
        {
            completedAnimCount++;
            if (completedAnimCount == animations.Count)
            {
                OnPagePlayComplete();
            }
            else
            {
                animations[completedAnimCount].Play(OnPerAnimComplete);
            }
        }

        /// <summary>
        /// Shared end point of every play path, including zoom mode's last cut; clearing IsPlaying
        /// lets Play run again.
        /// </summary>
        private void OnPagePlayComplete()
        {
            if (onComplete != null)
            {
                onComplete();
                onComplete = null;
            }

            IsPlaying = false;
        }

        private Action onCutShowed;

        public void Play(Action onComplete_ = null, Action onCutShowedInZoomMode = null)
        {
            // A second Play while one is running is ignored and keeps the first call's callbacks.
            if (IsPlaying)
                return;

            IsPlaying = true;

            onComplete = onComplete_;
            onCutShowed = onCutShowedInZoomMode;
            // Skip is called right after the animations start, so zoom mode does not wait on them.
            // On timeline pages, ZoomCut runs 0.1 s after the helper reports completion.
            if (zoomMode)
            {
                if (isLegacy)
                {
                    foreach (var animHelper in animations)
                    {
                        animHelper.Play();
                    }

                    ZoomCut();
                }
                else
                {
                    if (helper != null)
                    {
                        helper.SetOnComplete(() =>
                        {
                            DOTween.Sequence()
                                .SetDelay(0.1f)
                                .OnComplete(ZoomCut);
                        });
                        helper.Play();
                    }
                }

                Skip();
            }
            else
            {
                if (isLegacy)
                {
                    // 애니메이션이 없는 페이지의 경우 카운트비교 조건문에 걸리지 않는 문제
                    if (animations.Count == 0 || completedAnimCount == animations.Count)
                    {
                        OnPagePlayComplete();
                    }
                    else
                    {
                        // Starts from the first unfinished animation; OnPerAnimComplete carries on
                        // from there.
                        animations[completedAnimCount].Play(OnPerAnimComplete);
                    }
                }
                else
                {
                    if (helper != null)
                    {
                        // A timeline already at its end completes the page at once instead of
                        // playing again.
                        if (helper.IsComplete())
                        {
                            OnPagePlayComplete();
                        }
                        else
                        {
                            helper.SetOnComplete(OnPagePlayComplete);
                            helper.Play();
                        }
                    }
                    else
                    {
                        // With neither legacy animations nor a director, the page counts as
                        // finished straight away.
                        OnPagePlayComplete();
                    }
                }
            }
        }

        public void Pause()
        {
            // Only animations currently playing are paused, so ones not yet started in the chain
            // are left alone.
            if (isLegacy)
            {
                foreach (var animHelper in animations)
                {
                    if (animHelper.IsPlaying)
                        animHelper.Pause();
                }
            }
            else
            {
                if (helper != null)
                    helper.Pause();
            }
        }

        public void Resume()
        {
            if (isLegacy)
            {
                foreach (var animHelper in animations)
                {
                    if (animHelper.IsPlaying)
                        animHelper.Resume();
                }
            }
            else
            {
                if (helper != null)
                    helper.Resume();
            }
        }

        /// <summary>
        /// 줌 모드에선 다음 컷으로 넘어가고, 아닐땐 Skip을 호출
        /// </summary>
        public void OnNext()
        {
            if (zoomMode)
            {
                // ZoomCut indexes cuts directly, so OnNext must only be called while a later cut
                // exists; the last cut's tween completes the page instead.
                currentCutIndex++;
                ZoomCut();
            }
            else
            {
                Skip();
            }
        }

        private void ZoomCut()
        {
            // All cuts fade out and only the current one fades in, so one cut is visible at a
            // time.
            foreach (var eachCut in cuts)
            {
                eachCut.FadeOut();
            }

            cuts[currentCutIndex].FadeIn();

            ComicsCut cut = cuts[currentCutIndex];
            Camera camera = GameObjectEx.Find<Camera>("Root/ComicsCamera");
            ComicsPresentationData data = DB.PresentationDataRepository.Data.ComicsPresentationData;

            Sequence seq = DOTween.Sequence();
            {
                // Orthographic size is half the visible height, and taking the larger of the
                // width-derived and height-derived halves fits the whole cut. Example: width 16,
                // height 6 and aspect 16/9 give max(4.5, 3) = 4.5.
                float size = Mathf.Max(
                    cut.Width / camera.aspect / 2f,
                    cut.Height / 2f);

                seq.Append(camera.DOOrthoSize(size, data.ZoomDuration).SetEase(data.ScaleZoomEase));
                seq.Join(camera.transform.DOMove(cut.Position, data.ZoomDuration).SetEase(data.MoveEase));
                seq.OnComplete(
                    () =>
                    {
                        // The last cut ends the page; earlier cuts report through onCutShowed so
                        // the caller can wait before calling OnNext.
                        if (currentCutIndex == cuts.Count - 1)
                        {
                            OnPagePlayComplete();
                        }
                        else
                        {
                            onCutShowed?.Invoke();
                        }
                    });
            }
        }

        public void Skip()
        {
            if (isLegacy)
            {
                foreach (var animHelper in animations)
                {
                    animHelper.Skip();
                }
            }
            else
            {
                if (helper != null)
                    helper.Skip(true);
            }
        }
    }
}
