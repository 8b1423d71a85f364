using System;
using UnityEngine;

namespace ClientMV.AssetBundle.DownloadPresentation
{
    /// <summary>
    /// Interpolates a float between two values using an UpdatingTweener's progress.
    /// </summary>
    public class UpdatingTweenerFloat
    {
        public UpdatingTweener Tweener { get; private set; }
        public float Value { get; private set; }

        private float startValue;
        private float endValue;

        public UpdatingTweenerFloat()
        {
            Tweener = new UpdatingTweener();
        }

        public void Start(float startValue, float endValue, float duration)
        {
            this.startValue = startValue;
            this.endValue = endValue;
            Tweener.Start(duration);

            // Set right away so readers see the start value before the first Update.
            Value = startValue;
        }

        public void Update()
        {
            Tweener.Update();

            // Lerp clamps progress to 0..1, so any overshoot still ends exactly at endValue. For
            // example, going from 0 to 1 at progress 0.4 gives 0.4.
            Value = Mathf.Lerp(startValue, endValue, Tweener.Progress);
        }
    }
}
