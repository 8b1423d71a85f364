using ClientMV.Data;
using IxmeZa;
using Melvezo;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 듀얼 씬의 트리거 연출 모듈: TriggerShotModuleBase 의 효과/블링크 처리에 더해 간단한 마법 공격 연출을 맡는다.
    /// </summary>
    public class TriggerShotModule : TriggerShotModuleBase
    {
        /// <summary>
        /// 대상 슬롯들에 HitDelay 뒤 트리거의 피격 연출(데미지, "Hit" 프리팹)을 한 번에 준다.
        /// </summary>
        public class SimpleMagicMessage : TriggerPresentationMessageBase
        {
            public float HitDelay;
        }

        [Handler]
        void OnHandle(SimpleMagicMessage msg)
        {
            var targets = msg.Targets;
            if (targets == null || targets.Count == 0)
            {
                return;
            }

            TriggerPrefab hitPrefab = null;
            if (msg.Trigger != null && msg.Trigger.TriggerPrefab != null)
            {
                msg.Trigger.TriggerPrefab.TryGetValue("Hit", out hitPrefab);
            }

            DOVirtualEx.DelayedCallFix(msg.HitDelay, () =>
            {
                foreach (var character in GetCharacterFromTargetSlots(targets))
                {
                    PlayDamaged(character, msg.Trigger == null ? null : msg.Trigger.HitData, hitPrefab);
                }
            });
        }
    }
}
