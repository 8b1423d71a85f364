/*
 * Stretches an effect along one local axis so that it spans the distance between two points.
 * UnitLength is the length the effect covers at scale 1. The static Process finds a helper on the
 * object or among its children, and returns without changes if there is none. The instance Process
 * turns the distance into a scale and writes it to the helper's own transform.
 */
using System;
using Melvezo;
using IxmeZa;
using UnityEngine;

namespace ClientMV.Presentation
{
    [Serializable]
    public class EffectLengthHelper : MonoBehaviour
    {
        [SerializeField]
        public ScaleTargetEnum ScaleTarget = ScaleTargetEnum.X;
        
        public float UnitLength = 1.54f;
        
        public static void Process(GameObject obj, Vector3 startPos, Vector3 endPos)
        {
            // The object itself is checked before its children, and the first match is used.
            var helper = obj.GetComponentInChildren<EffectLengthHelper>();

            if (helper == null)
            {
                return;
            }

            helper.Process(startPos, endPos);
        }

        public void Process(Vector3 startPos, Vector3 endPos)
        {
            // Only the distance matters; the direction between the points is ignored and nothing
            // is rotated.
            var magnitude = (endPos - startPos).magnitude;
            var scale = CalculateScale(magnitude);
            
            Apply(scale);
        }

        private Vector3 CalculateScale(float magnitude)
        {
            // e.g. points 3.08 apart with UnitLength 1.54 give a scale of 2 on the chosen axis,
            // while the other axes keep their current scale.
            var scaleValue = magnitude / UnitLength;
            var originScale = transform.localScale;

            switch (ScaleTarget)
            {
                case ScaleTargetEnum.X:
                    return originScale.OverrideX(scaleValue);
                    
                case ScaleTargetEnum.Y:
                    return originScale.OverrideY(scaleValue);
                    
                case ScaleTargetEnum.Z:
                    return originScale.OverrideZ(scaleValue);
                    
                default:
                    break;
            }
            
            return originScale;
        }
        
        private void Apply(Vector3 scale)
        {
            transform.localScale = scale;
        }
        
        public enum ScaleTargetEnum
        {
            X,
            Y,
            Z
        }

    }
}
