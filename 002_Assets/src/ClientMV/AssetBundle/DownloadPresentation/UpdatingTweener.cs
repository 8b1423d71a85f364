/*
 * Frame-driven timer that turns accumulated Time.deltaTime into a progress value and fires an
 * optional callback on completion. The owner must call Update each frame. Pause stops time from
 * accumulating, and Complete can end the run early.
 */
using System;
using UnityEngine;

namespace ClientMV.AssetBundle.DownloadPresentation
{
    public class UpdatingTweener
    {
        /// <summary>
        /// 1.0이 연산 완료.
        /// </summary>
        public float Progress { get; private set; }
        public bool IsTweening { get; private set; }
        public bool IsPaused { get; private set; }
        public bool IsCompleted { get; private set; }
        public Action OnComplete { get; set; }

        private float duration;
        private float currentTime;

        /// <summary>
        /// Keeps whatever OnComplete was set before; only the two-argument overload replaces it.
        /// </summary>
        public void Start(float duration)
        {
            this.duration = duration;
            Activate();
        }

        public void Start(float duration, Action onComplete)
        {
            OnComplete = onComplete;
            Start(duration);
        }

        /// <summary>
        /// Keeps running after completion. The IsCompleted guard in Complete limits the callback to
        /// one call per Start.
        /// </summary>
        public void Update()
        {
            if (IsPaused)
            {
                return;
            }

            DoProgress();

            if (currentTime >= duration)
            {
                Complete();
            }
        }

        private void DoProgress()
        {
            currentTime += Time.deltaTime;
            
            // Progress is not capped: a duration of 0.5 with 0.52 elapsed gives 1.04. A negative
            // duration reads as 1.
            Progress = duration >= 0.0f ? Mathf.Max(currentTime / duration) : 1.0f;
        }

        public void Pause()
        {
            IsPaused = true;
        }

        public void Resume()
        {
            IsPaused = false;
        }

        private void Activate()
        {
            currentTime = 0.0f;
            IsTweening = true;
            IsCompleted = false;
            IsPaused = false;
        }

        /// <summary>
        /// Can be called directly to finish early.
        /// </summary>
        public void Complete()
        {
            if (IsCompleted)
            {
                return;
            }

            IsTweening = false;
            IsCompleted = true;

            if (OnComplete != null)
            {
                OnComplete();
            }
        }
    }
}
