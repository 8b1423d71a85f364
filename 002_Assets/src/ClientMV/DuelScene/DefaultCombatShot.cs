/*
 * Default hit reactions merged into combat shots at their hit time, one for leaders and one for
 * characters. Each queues a hit message at its start and adds an HP update only when damage is
 * nonzero. Each then extends its length by the longer of the hit duration and the HP-update
 * duration from presentation data.
 */
using UnityEngine;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    public class DefaultLeaderHitCombatShot : PresentationShotBase
    {
        public DefaultLeaderHitCombatShot(CombatTargetData defender, bool isFinalAttack)
        {
            messages.Add(duration, new HitLeaderMessage
            {
                Player = defender.PlayerNo,
                FinalAttack = isFinalAttack,
            });

            if (defender.Damage != 0)
            {
                messages.Add(duration, new SetLeaderHpMessage
                {
                    Player = defender.PlayerNo,
                    Hp = defender.Hp,
                    Damage = defender.Damage,
                });
            }

            var hitTime = PresentationDataRepository.Data.Leader.LeaderHitDuration;
            var setTime = PresentationDataRepository.Data.Leader.LeaderSetHPDuration;

            // The longer of the two durations is used even when the HP message is skipped; for
            // example, hit 0.6 and set 0.4 give 0.6.
            duration += Mathf.Max(hitTime, setTime);
        }
    }

    public class DefaultCharacterHitCombatShot : PresentationShotBase
    {
        public DefaultCharacterHitCombatShot(CombatPresentationData data, CombatTargetData defender)
        {
            messages.Add(duration, new HitCharacterMessage
            {
                SlotEnum = defender.GetSlot().SlotEnum,
                Damage = defender.Damage,
                PresentationData = data.HitData,
            });

            // With zero damage the HP display is left untouched.
            if (defender.Damage != 0)
            {
                messages.Add(duration, new SetCharacterHpMessage
                {
                    CardID = defender.CardID,
                    Hp = defender.Hp,
                });
            }

            var hitTime = data.HitData.Duration;
            var setTime = PresentationDataRepository.Data.Character.CharacterSetHPDuration;

            duration += Mathf.Max(hitTime, setTime);
        }
    }
}
