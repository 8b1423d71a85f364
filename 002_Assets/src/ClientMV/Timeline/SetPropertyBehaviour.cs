using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace ClientMV.Timeline
{
    /// <summary>
    /// 트랙에 묶인 Graphic 의 SetPropertyGraphic 에 셰이더 값 하나(float 또는 색)를 매 프레임 넣습니다.
    /// 값은 클립 커브로 움직일 수 있습니다.
    /// </summary>
    [Serializable]
    public class SetPropertyBehaviour : PlayableBehaviour
    {
        public string PropertyName;
        public bool IsColor;
        public float FloatValue;
        public Color ColorValue = Color.white;

        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            var graphic = playerData as Graphic;
            if (graphic == null || string.IsNullOrEmpty(PropertyName))
                return;

            var setter = graphic.GetComponent<SetPropertyGraphic>();
            if (setter == null)
                return;

            if (IsColor)
                setter.SetColor(PropertyName, ColorValue);
            else
                setter.SetFloat(PropertyName, FloatValue);
        }
    }
}
