/*
 * One-shot timer holding a single callback. Each Start replaces the callback and restarts from
 * zero. Update, called each frame, runs the callback once the duration has passed.
 */
using System;
using UnityEngine;

namespace ClientMV.AssetBundle.DownloadPresentation
{
    public class UpdatingUniqueCallbackTimer
    {
        public bool IsTicking { get; private set; }
        public bool IsCompleted { get; private set; }

        private float duration;
        private Action onComplete;
        private float currentTime;

        public void Start(float duration, Action onComplete)
        {
            this.duration = duration;
            this.onComplete = onComplete;
            ActivateTimer();
        }

        public void Update()
        {
            // After completion IsTicking is false, so further Updates do nothing and the callback
            // is not repeated.
            if (IsTicking == false)
            {
                return;
            }

            currentTime += Time.deltaTime;

            if (currentTime >= duration)
            {
                Complete();
            }
        }

        /// <summary>
        /// Only completes a running timer, so skipping after it has finished does not call the
        /// callback again.
        /// </summary>
        public void SkipAndComplete()
        {
            if (IsTicking)
            {
                Complete();
            }
        }

        private void ActivateTimer()
        {
            currentTime = 0.0f;
            IsCompleted = false;
            IsTicking = true;
        }

        /// <summary>
        /// Unlike SkipAndComplete, this has no check and runs the callback on every call.
        /// </summary>
        public void Complete()
        {
            IsCompleted = true;
            IsTicking = false;

            if (onComplete != null)
            {
                onComplete();
            }
        }
    }
}
