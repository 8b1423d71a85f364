/*
 * Stretches an effect along one axis to span two points. The first EffectLengthHelper on the
 * object or its children divides the distance by UnitLength and writes the result into the
 * selected axis of its local scale, keeping the other axes.
 */
using UnityEngine;
using System;
using Melvezo;

namespace ClientMV.Presentation
{
    [Serializable]
    public partial class EffectLengthHelper : MonoBehaviour
    {
        public static void Process(GameObject obj, Vector3 startPos, Vector3 endPos)
        {
            var effectLength = obj.GetComponentInChildren<EffectLengthHelper>();
            if (effectLength == null)
            {
                return;
            }

            effectLength.Process(startPos, endPos);
        }

        public void Process(Vector3 startPos, Vector3 endPos)
        {
            var magnitude = (endPos - startPos).magnitude;
            var convertedScale = CalculateScale(magnitude);

            Apply(convertedScale);
        }

        private Vector3 CalculateScale(float magnitude)
        {
            // For example, points (0,0,0) and (3,4,0) are 5 apart, so with UnitLength 2 the chosen
            // axis becomes 2.5.
            var converted = magnitude / UnitLength;
            var origin = transform.localScale;
            switch (ScaleTarget)
            {
                case ScaleTargetEnum.X:
                    return origin.OverrideX(converted);
                case ScaleTargetEnum.Y:
                    return origin.OverrideY(converted);
                case ScaleTargetEnum.Z:
                    return origin.OverrideZ(converted);
                // Any other ScaleTarget leaves the scale unchanged.
                default:
                    break;
            }

            return origin;
        }

        private void Apply(Vector3 scale)
        {
            transform.localScale = scale;
        }
    }
}
