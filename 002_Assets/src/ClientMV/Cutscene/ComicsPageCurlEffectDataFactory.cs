/*
 * Builds the EffectData for a cross-timed transition that curls the previous image away.
 * BeginTransit plays an eased DOTween value and feeds it to a ComicsPageCurlEffectAppliedImage.
 * The touch callbacks set up the same curl, move CurrentProgress by drag deltas, and on release
 * either signal a page turn or roll the page back. Every closure shares one data instance, so a
 * drag leaves CurrentProgress where a following BeginTransit resumes. Property sets are cloned
 * from GlobalComicsPageProperties at each begin, so per-drag edits stay on the copy.
 */
using System;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Melvezo;
using ClientMV.Presentation;
using static ClientMV.Presentation.Transition;
using ClientMV.Sound;

namespace ClientMV.Cutscene
{
    public class ComicsPageCurlEffectDataFactory
    {
        public ComicsPageCurlEffectDataFactory()
        {

        }

        #region EffectData 생성, 초기화
        public EffectData Create()
        {
            var data = new ComicsPageCurlEffectData();

            data.Timing = TimingType.Cross;
            // Placeholder only; BeginTransit overwrites Duration with PageCurlDuration.
            data.Duration = 0.5f;

            // NOTE: PageCurl 효과는 Prev -> Next의 인덱스 방향으로 취급하여 InversePrevNextOrder로 순서를 뒤집어준다.
            data.InversePrevNextOrder = true;

            // LetterBox Color와 이미지에 곱해지는 Color에 영향을 주지 않아, PageColor와 이미지 색상에 영향이 없도록, Initial Color를 White 설정.
            data.BgImageInitColor = Color.white;
            data.PrevImageInitColor = Color.white;
            data.NextImageInitColor = Color.white;

            data.UseNextImageCapture = true;

            data.BeginTransit = (prevImage, nextImage, onUpdate, onComplete, initProgress) =>
            {
                var imageToCurl = prevImage;

                // Cloned because touch tracking mutates ConeApexEnd and SkewBias on
                // data.PageCurlProperties.
                data.PageCurlProperties = GlobalComicsPageProperties.PageCurlProperties.Clone();

                ComicsPageCurlProperties pageCurlProperties = data.PageCurlProperties;
                data.Duration = pageCurlProperties.PageCurlDuration;

                Ease ease = pageCurlProperties.PageCurlEaseType;

                float easedProgress = 0f;
                var easedProgressTweener = DOTween.To( () => easedProgress, (v) => easedProgress = v, 1f, data.Duration ).SetEase(ease);
                // Jumps the tween to the time matching the current progress and keeps playing. For
                // example, with a Duration of 0.5 and a CurrentProgress of 0.4, it starts at 0.2
                // s. The eased value there equals 0.4 only for a linear ease.
                easedProgressTweener.Goto( data.CurrentProgress * data.Duration, true );

                // The shadow mesh can sit in front of the camera, so the near plane is pushed back
                // before the shadow is created.
                EnsureEnoughCameraFrustumDistance();
                var pageCurlEffectImage = new ComicsPageCurlEffectAppliedImage( imageToCurl, data );

                // Lets the caller refresh once with the initial state before the first tween
                // update arrives.
                onUpdate?.Invoke();
                easedProgressTweener.OnUpdate(() =>
                {
                    pageCurlEffectImage.Progress = easedProgress;
                    onUpdate?.Invoke();
                });
                easedProgressTweener.OnComplete(() =>
                {
                    // Curl removal resets CurrentProgress to 0 before onComplete runs.
                    pageCurlEffectImage.DestroySelf();
                    onComplete?.Invoke();
                });

                SoundModule.PlaySoundGroup("UI_Comicbook_LtoR");
            };

            // NOTE: RollBack, 페이지 컬의 터치 위치에 따른 컷씬 Progress 조작이 이뤄진 후 현재 Progress의 변화에 따른 Event 발생
            data.OnTouchBegin = (prevImage, nextImage, touchPos) =>
            {
                data.TouchStartPosition = touchPos;
                data.TouchPrevPosition = touchPos;

                var imageToCurl = prevImage;
                EnsureEnoughCameraFrustumDistance();

                data.PageCurlProperties = GlobalComicsPageProperties.PageCurlProperties.Clone();
                data.TouchTrackingProperties = GlobalComicsPageProperties.TouchTrackingProperties.Clone();

                var pageCurlEffectImage = new ComicsPageCurlEffectAppliedImage( imageToCurl, data );
                // Starts the drag with a flat page and CurrentProgress at 0, which the tracking
                // deltas then accumulate on.
                pageCurlEffectImage.Progress = 0f;
            };

            data.OnTouchTracking = (prevImage, nextImage, touchPos, sendForceReleaseTouchSignal) =>
            {
                // If OnTouchBegin never attached the mesh, there is nothing to curl and the touch
                // is force-released.
                var sceneTransitionMesh = prevImage.GetComponent<SceneTransitionMesh>();
                if (sceneTransitionMesh != null)
                {
                    var deltaPos = touchPos - data.TouchPrevPosition;
                    data.TouchPrevPosition = touchPos;
                    data.PrevDeltaPosition = deltaPos;

                    // The start x is capped at 0.8 of the screen, so the bias never hits zero. For
                    // example, a start at 0.5 with a calibration of 2 gives 0.25, while a start at
                    // the right edge gives 0.2^calibration.
                    float sX = Mathf.Min( data.TouchStartPosition.x / Screen.width, 0.8f );
                    float touchStartPosXRelativeBias = Mathf.Pow( 1f - sX, data.TouchTrackingProperties.TouchStartPositionRelativeCalibration );

                    float normTouchPosX = touchPos.x / Screen.width;
                    // The friction factor falls linearly as the touch moves right. At
                    // normTouchPosX 1 with HorizontalFriction 1, it halves the response.
                    float horiFriction = 1f - 0.5f * data.TouchTrackingProperties.HorizontalFriction * normTouchPosX;

                    float normTouchPosY = touchPos.y / Screen.height;
                    float vertiFriction = 1f - 0.5f * data.TouchTrackingProperties.VerticalFriction * normTouchPosY;

                    float normDeltaX = deltaPos.x / Screen.width;
                    float normalizedTouchX = normTouchPosX;
                    float normDeltaY = deltaPos.y / Screen.height;

                    // Vertical drag accumulates into the cloned cone and skew settings, so the
                    // bend shape changes for the rest of the drag.
                    data.PageCurlProperties.ConeApexEnd -= normDeltaY * data.TouchTrackingProperties.BendingMildnessAlongYOffset;
                    data.PageCurlProperties.SkewBias += normDeltaY * data.TouchTrackingProperties.SkewFactorAlongYOffset;

                    // The progress cap depends on the current touch x. It is 0.66 at the left
                    // edge, 0.5 at the middle and 0 at the right edge.
                    float maxDestination = -0.68f * normalizedTouchX * normalizedTouchX + 0.02f * normalizedTouchX + 0.66f;
                    // Dragging left (negative delta) increases progress; dragging right rolls it
                    // back.
                    data.CurrentProgress -= normDeltaX * touchStartPosXRelativeBias * horiFriction * vertiFriction * data.TouchTrackingProperties.TouchTrackiingSensitivity;

                    data.CurrentProgress = Mathf.Clamp( data.CurrentProgress, 0f, maxDestination );

                    sceneTransitionMesh.Progress = data.CurrentProgress;
                }
                else
                {
                    sendForceReleaseTouchSignal();
                }

                // Checked even after a force release for a missing mesh; past the threshold the
                // touch is released so the turn can complete.
                if( data.CurrentProgress > data.TouchTrackingProperties.ForcePageTurnThreshold )
                {
                    sendForceReleaseTouchSignal();
                }
            };

            data.OnTouchReleased = (prevImage, nextImage, sendAllowedToMoveToNextPageSignal) =>
            {
                // Release counts as a turn if progress passed the threshold, or if the last
                // frame's delta moved left far enough to count as a flick.
                bool judgedAsPageTurn = data.CurrentProgress >= data.TouchTrackingProperties.JudgeAsPageTurnThreshold;
                float dragDistanceX = Mathf.Abs( data.PrevDeltaPosition.x / Screen.width );
                bool judgedAsSlided = (data.PrevDeltaPosition.x < 0f) && (dragDistanceX >= data.TouchTrackingProperties.JudgeAsSlidedThreshold);

                if (judgedAsPageTurn || judgedAsSlided)
                {
                    sendAllowedToMoveToNextPageSignal(true);
                }
                else
                {
                    // Each release call divides progress, for example 0.3 / 2 = 0.15. The value
                    // snaps to 0 below the snap threshold, and only then is the false signal sent.
                    data.CurrentProgress /= data.TouchTrackingProperties.PageRollbackSpeed;

                    if (data.CurrentProgress < data.TouchTrackingProperties.PageRollbackSnapThreshold)
                    {
                        data.CurrentProgress = 0f;
                    }

                    var sceneTransitionMesh = prevImage.GetComponent<SceneTransitionMesh>();
                    if (sceneTransitionMesh != null)
                    {
                        sceneTransitionMesh.Progress = data.CurrentProgress;
                    }

                    bool isPageTransitionReset = data.CurrentProgress.Approximately( 0f );
                    if (isPageTransitionReset)
                    {
                        sendAllowedToMoveToNextPageSignal(false);
                    }
                }
            };
            return data;
        }
        #endregion // EffectData 생성, 초기화

        #region 보조 함수
        // NOTE: PageCurlEffect, 만곡된 형태에서 Mesh에 그림자 효과를 발생시키기 위해, PageShadowObject를 카메라 내부에 생성
        // 이때, ClipPlan의 범위를 넓혀 객체가 렌더링되도록 한다.
        private void EnsureEnoughCameraFrustumDistance()
        {
            if( Camera.main != null )
            {
                // A negative near plane keeps geometry at positive view depth from being clipped.
                Camera.main.nearClipPlane = -1000f;
            }
        }
        #endregion // 보조 함수
    } // end of class: ComicsPageCurlEffectDataFactory
} // end of namespace: ClientMV.Cutscene
