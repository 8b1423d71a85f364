using System;
using UnityEngine;

namespace ClientMV.Presentation
{
    /// <summary>
    /// 이펙트 프리팹에 붙어, 이펙트를 시작점에서 끝점 쪽으로 돌립니다 (화면 평면의 z 축 회전).
    /// angleModifier 가 있으면 시작점→끝점 각도(도)를 받아 실제로 쓸 각도를 돌려줍니다.
    /// </summary>
    public class EffectRotationHelper : MonoBehaviour
    {
        public void Process(Vector3 from, Vector3 to, Func<float, float> angleModifier = null)
        {
            Rotate(transform, from, to, angleModifier);
        }

        /// <summary>
        /// obj 안의 EffectRotationHelper 로 돌리고, 없으면 obj 자체를 돌립니다.
        /// </summary>
        public static void Process(GameObject obj, Vector3 from, Vector3 to, Func<float, float> angleModifier = null)
        {
            var helper = obj.GetComponentInChildren<EffectRotationHelper>(true);
            if (helper != null)
            {
                helper.Process(from, to, angleModifier);
                return;
            }
            Rotate(obj.transform, from, to, angleModifier);
        }

        private static void Rotate(Transform target, Vector3 from, Vector3 to, Func<float, float> angleModifier)
        {
            var direction = to - from;
            var angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            if (angleModifier != null)
            {
                angle = angleModifier(angle);
            }
            target.rotation = Quaternion.Euler(0f, 0f, angle);
        }
    }
}
