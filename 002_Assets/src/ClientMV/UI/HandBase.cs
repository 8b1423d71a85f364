/*
 * Abstract base for laying cards out in a fan along a circular arc: inspector values give the
 * radius, arc center, overall angle budget, per-card gap cap and card scale, while subclasses
 * compute each card's position and rotation from its index.
 */
using UnityEngine;

namespace ClientMV.UI
{
    public abstract class HandBase : MonoBehaviour
    {
        [SerializeField]
        private float radius;
        public float Radius => radius;

        [SerializeField]
        private float centerAngle = 0f;
        /// <summary>
        /// Writable, unlike the other settings, so a subclass can animate the fan's center angle.
        /// </summary>
        public float CenterAngle { get => centerAngle; set => centerAngle = value; }
        
        [SerializeField]
        private float handAngleMax;
        public float HandAngleMax => handAngleMax;

        [SerializeField]
        private float gapMaxAngle;
        public float GapMaxAngle => gapMaxAngle;

        [SerializeField]
        private float centerX = 0;
        public float CenterX => centerX;

        [SerializeField]
        private float centerY;
        public float CenterY => centerY;

        [SerializeField]
        private float cardSpriteScale;
        public float CardSpriteScale => cardSpriteScale;


        public abstract void UpdatePositions();

        public abstract Vector3 CalculatePosition(int index);

        public abstract Quaternion CalculateRotation(int index);

    }
}
