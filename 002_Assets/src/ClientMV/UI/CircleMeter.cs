/*
 * A Meter that shows its value as a Z rotation, mapping ValueMin..ValueMax linearly onto
 * angleMin..angleMax. While enabled, it registers the rotation as driven through
 * DrivenRectTransformTracker, and it runs in edit mode too.
 */
namespace ClientMV.UI
{
    using UnityEngine;
    using UnityEngine.Rendering;

    [ExecuteInEditMode]
    public class CircleMeter : Meter
    {
        [SerializeField]
        float angleMin;
        [SerializeField]
        float angleMax;
        DrivenRectTransformTracker tracker = new DrivenRectTransformTracker();

        /// <summary>
        /// Both angle setters call Apply at once, so the rotation updates immediately.
        /// </summary>
        public float AngleMin { get { return this.angleMin; } set { this.angleMin = value; Apply(); } }

        public float AngleMax { get { return this.angleMax; } set { this.angleMax = value; Apply(); } }

        protected override void OnEnable()
        {
            base.OnEnable();
            tracker.Add(this, transform as RectTransform, DrivenTransformProperties.Rotation);
        }

        protected override void OnDisable()
        {
            tracker.Clear();
            base.OnDisable();
        }

        protected override void OnApply()
        {
            // InverseLerp clamps to 0..1; with range 0..100, value 25 and angles -90..90, time is
            // 0.25 and the angle is -45.
            float time = Mathf.InverseLerp(ValueMin, ValueMax, ApplyValue);
            float angle = Mathf.Lerp(angleMin, angleMax, time);
            transform.localRotation = Quaternion.Euler(0, 0, angle);
        }
    }
}
