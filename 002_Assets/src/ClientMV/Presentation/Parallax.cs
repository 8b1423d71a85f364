/*
 * Shifts and squashes UI elements to give a tilt-driven parallax. Each LateUpdate reads the
 * accelerometer, then clamps and smooths each axis through its own ten-sample MoveAverage. It
 * scales the result into an angle between -maxRadian and +maxRadian, and every CutboxDepth entry
 * moves its RectTransform away from the rest position it recorded in Start. An entry whose Object
 * is unset at Start never moves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Presentation
{
    public class GyroscopeMover : MonoBehaviour
    {
        [Serializable]
        public class VanishingPoint
        {
            public float X;
            public float Y;
        }
        
        private float setaX;

        private float setaY;

        /// <summary>
        /// Largest tilt angle in radians, set in Start; MaxDegree 30 gives 30 * PI / 360 ≈ 0.262.
        /// </summary>
        private float maxRadian;
        
        public VanishingPoint BaseVanishingPoint = new VanishingPoint();

        [Serializable]
        public class CutboxDepth
        {
            public GameObject Object;

            public float Depth;

            public bool DistortionByAngle = true;

            private RectTransform transform;

            private float initX;

            private float initY;

            /// <summary>
            /// Records the anchored position as the rest point; with no Object the transform stays
            /// null, so UpdatePosition leaves the entry alone.
            /// </summary>
            public void Initialize()
            {
                if (!Object)
                {
                    return;
                }

                this.transform = this.Object.GetComponent<RectTransform>();
                this.initX = this.transform.anchoredPosition.x;
                this.initY = this.transform.anchoredPosition.y;
            }

            public void UpdatePosition(float setaX, float setaY)
            {
                if (!this.transform)
                {
                    return;
                }
                
                // Rotates the point (rest offset, Depth) by the angle, so at angle 0 x equals
                // initX; with Depth 100, initX 0 and angle 0.262, x ≈ -25.9.
                var x = Mathf.Sin(setaX) * -1f * this.Depth + Mathf.Cos(setaX) * this.initX;
                var y = Mathf.Sin(setaY) * -1f * this.Depth + Mathf.Cos(setaY) * this.initY;
                
                this.transform.anchoredPosition = new Vector2(x,y);
                
                // Scale shrinks as the angle grows: at 0.262 rad the factor is cos(0.733) ≈ 0.74.
                if (this.DistortionByAngle)
                    this.transform.localScale = new Vector2(Mathf.Cos(setaX * 2.8f), Mathf.Cos(setaY * 2.8f));
            }
        }
        
        public List<CutboxDepth> CutboxDepthList = new List<CutboxDepth>();
        
        public int MaxDegree = 30;

        private readonly MoveAverage xValue = new MoveAverage();
        private readonly MoveAverage yValue = new MoveAverage();

        private void Start()
        {
            foreach (var cutboxDepth in this.CutboxDepthList)
            {
                cutboxDepth.Initialize();
            }
            
            this.setaX = 0;
            this.setaY = 0;

            this.maxRadian = this.MaxDegree * Mathf.PI / 360f;
            
            Input.gyro.updateInterval = 0.5f;
        }

        private void LateUpdate()
        {
            // The x reading is doubled before the ±1 clamp, so a steady reading of 0.5 already
            // gives the full angle once the window fills.
            this.setaX = this.maxRadian * this.xValue.GetCurrentMoveAverage(Input.acceleration.x * 2);
            // Adding 0.8 makes a y reading of -0.8 the neutral, zero-angle position.
            this.setaY = this.maxRadian * this.yValue.GetCurrentMoveAverage(Input.acceleration.y + 0.8f);

            foreach (var cutboxDepth in this.CutboxDepthList)
            {
                cutboxDepth.UpdatePosition(this.setaX, this.setaY);
            }
        }
        
        /// <summary>
        /// Sliding-window mean of clamped values. The window starts full of zeros, so output ramps
        /// up: one sample of 1 after nine zeros averages 0.1.
        /// </summary>
        public class MoveAverage
        {
            private const int FILTER_SIZE = 10;

            private readonly List<float> moveList = new List<float>();

            public MoveAverage(int filterSize = FILTER_SIZE)
            {
                for (int i = 0; i < filterSize; ++i)
                {
                    this.moveList.Add(0);
                }
            }

            public float GetCurrentMoveAverage(float newValue)
            {
                // Clamping to [-1, 1] keeps the mean, and so the angle, within ±maxRadian.
                newValue = newValue > 1 ? 1 : newValue;
                newValue = newValue < -1 ? -1 : newValue;

                this.moveList.RemoveAt(0);
                this.moveList.Add(newValue);

                return this.moveList.Average();
            }
        }
    }
}
