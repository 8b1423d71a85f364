/*
 * Drives the presentation of a portrait swapped in the background. It holds the bound portrait and
 * the bundle to switch to, and starts a cross-fade either at once or after a delay built as a
 * DOTween sequence. Pause, Resume and KillTween act on both that pending sequence and the
 * portrait's own tweens. After KillTween the process stays killed, and no later call starts a
 * cross-fade.
 */
using DG.Tweening;
using IxmeZa;
using UnityEngine;

namespace ClientMV.AssetBundle.DownloadPresentation
{
    /// <summary>
    /// 백그라운드에서 교체된 포트레이트의 Presentation을 처리하는 클래스
    /// </summary>
    public class PortraitPresentationProcess
    {
        public SwappablePortrait BindedPortrait { get; set; }
        /// <summary>
        /// Must be set before PlayPresentation fires; while it is null, the cross-fade call does
        /// nothing.
        /// </summary>
        public PortraitBundle NextPortraitBundleToSwap { get; set; }

        Sequence currentPresentationSequence;

        bool isKilled { get; set; }

        public PortraitPresentationProcess(SwappablePortrait portraitToBind)
        {
            BindedPortrait = portraitToBind;
        }

        /// <summary>
        /// CrossFade를 시전
        /// </summary>
        public void PlayPresentation()
        {
            if (NextPortraitBundleToSwap != null && !isKilled)
            {
                BindedPortrait.CrossFade(NextPortraitBundleToSwap);
            }
        }

        /// <summary>
        /// DelayCall로 PlayPresentation을 호출함
        /// </summary>
        /// <param name="delay">delay time</param>
        public void PlayPresentation(float delay)
        {
            currentPresentationSequence = DOVirtualEx.DelayedCallFix(delay, () => PlayPresentation(), false);
            currentPresentationSequence.Play();
        }

        /// <summary>
        /// Forces the pending delay sequence to its end instead of waiting. It does nothing when
        /// there is no sequence or when the sequence is not currently playing.
        /// </summary>
        public void SkipSequenceDelay()
        {
            if (currentPresentationSequence != null && currentPresentationSequence.IsPlaying())
            {
                currentPresentationSequence.Complete();
            }
        }

        public void Pause()
        {
            if (IsSequenceActive())
                currentPresentationSequence.Pause();
            BindedPortrait.Pause();
        }

        public void Resume()
        {
            if (IsSequenceActive())
                currentPresentationSequence.Play();
            BindedPortrait.Resume();
        }

        public void KillTween()
        {
            if (IsSequenceActive())
                currentPresentationSequence.Kill();
            BindedPortrait.KillTween();
            isKilled = true;
        }

        bool IsSequenceActive()
        {
            return currentPresentationSequence != null;
        }
    }
}
