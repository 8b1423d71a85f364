/*
 * An every-turn condition that acts on the turn of the owner of the character it is attached to.
 * At that point it targets every character on the battlefield. It then sets the current HP of each
 * of them, except the source card, by HpRatio through TriggerHelper.
 */
using System.Collections.Generic;

using Newtonsoft.Json;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel
{
    public class SetCharacterHpByRatioOverTime : Condition
    {
        [JsonProperty]
        public readonly int HpRatio;
        
        [JsonConstructor]
        public SetCharacterHpByRatioOverTime(int sourceCardId, int conditionId, int? duration, int hpRatio) 
        : base(sourceCardId, conditionId, duration, ConditionType.EveryTurn)
        {
            this.HpRatio = hpRatio;
        }

        public override List<IExecution> ProcessEndTurnBeginPhase(Duel duel, int id)
        {
            List<IExecution> result = new List<IExecution>();

            // id identifies the character that holds the condition, so the effect runs only on its
            // owner's turn.
            if(duel.TurnSide == duel.Battlefield.FindCharacter(id).GetOwner())
            {
                List<Slot> allCharacterSlots = duel.Battlefield.GetCharacterSlots();

                List<TargetInfo> target = new List<TargetInfo>();
                foreach (Slot slot in allCharacterSlots) //사슬차지된 캐릭터들 타겟정보 세팅
                {
                    Character charac = slot.GetCharacter();
                    var returnTargetInfo = new TargetInfo(slot.PlayerNo , slot.SlotEnum , charac.GetCardID(), charac.GetCardName());
                    target.Add(returnTargetInfo);
                }

                // The target list is rebuilt each time the condition fires. It includes the source
                // card, which the HP step below skips.
                ConditionTargetList = target;

                foreach(var slot in allCharacterSlots) // 현재 체력비율만큼 설정
                {
                    if(slot.GetCharacter().GetCardID() != SourceCardId) // 인피니티스톤 캐릭터는 불리지 않아야 사슬을 차지합니다. 제외
                    {
                        result.AddRange(TriggerHelper.SetCharacterCurrentHpByRatio(duel, slot.GetCharacter().GetCardID(), HpRatio));
                    }
                }
            }
            return result;
        }

        public override object Clone()
        {
            // The clone gets a null duration, so it does not keep the original's duration.
            return new SetCharacterHpByRatioOverTime(SourceCardId, ConditionId, null, HpRatio);
        } 
    }
}
