/*
 * Pairs a GameObject with a TargetType and reads that object's present color into a new Property.
 * Particle systems give their start-color maximum and minimum, color selectors give their first
 * status name, and every other type reads an Image color.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Presentation
{
    /// <summary>
    /// ColorSelector 가 색을 바꿀 대상 오브젝트와 그 종류
    /// </summary>
    [Serializable]
    internal class Target
    {
        [SerializeField, HideLabel, HorizontalGroup(0.7f)]
        private GameObject target;

        [SerializeField, HideLabel, HorizontalGroup(0.3f)]
        private TargetType targetType;

        public Target(GameObject obj, TargetType type)
        {
            target = obj;
            targetType = type;
        }

        /// <summary>
        /// 대상의 지금 색으로 새 상태의 항목을 만듭니다.
        /// </summary>
        public Property CreateProperty()
        {
            switch (targetType)
            {
                case TargetType.ParticleSystem:
                {
                    // Both colorMax and colorMin are passed on, so the two bounds of the start
                    // color are kept together.
                    var startColor = target.GetComponent<ParticleSystem>().main.startColor;
                    return new Property(target, targetType, startColor.colorMax, startColor.colorMin);
                }
                case TargetType.ColorSelector:
                {
                    var statusNames = target.GetComponent<ColorSelector>().GetStatusList();
                    // An empty status list yields an empty name instead of an index error.
                    return new Property(target, targetType, statusNames.Count > 0 ? statusNames[0] : string.Empty);
                }
                default:
                    // Any type not matched above is treated as an Image target, so the object
                    // needs an Image component.
                    return new Property(target, targetType, target.GetComponent<Image>().color);
            }
        }
    }
}
