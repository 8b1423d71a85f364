using ClientMV.DuelScene;
using Melvezo;
using UnityEngine;

namespace ClientMV.Presentation
{
    /// <summary>
    /// 재생하는 이펙트를 그래픽 설정(이펙트 다듬기)에 맞춥니다: EffectPolisherProcessor 를 붙여 파티클 양과 셰이더를 조절합니다.
    /// 풀에서 다시 꺼낸 이펙트는 붙어 있는 처리기가 켜질 때(OnEnable) 다시 맞춥니다.
    /// </summary>
    public static class EffectPolisher
    {
        public static void Process(ref GameObject effectObject)
        {
            effectObject.GetOrAddComponent<EffectPolisherProcessor>();
        }
    }
}
