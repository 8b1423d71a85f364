/*
 * Builds the presentation for a recruited card's synergies. It first queues a blink for every
 * synergy whose count is positive, then pushes the shot's duration past the blink. If attack or HP
 * grew, it queues the bonus animation and a battle log at that later time.
 */
using System.Collections.Generic;
using UnityEngine;
using ClientMV.Presentation;
using static ClientMV.Data.DB;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
    public class RecruitSynergyShot : PresentationShotBase
    {
        public RecruitSynergyShot(int cardId, SynergyInfo synergyInfo, int attackEnhance, int hpEnhance, EvtaRel.Duel.Duel duel)
        {
            List<string> SynergyList = new List<string>();

            foreach (string synergy in synergyInfo.SynergyCount.Keys)
            {
                // Zero counts are skipped, and a card with none still gets a blink message with an
                // empty list.
                if (synergyInfo.SynergyCount[synergy] > 0)
                {
                    SynergyList.Add(synergy);
                }
            }

            // 시너지의 불빛을 깜빡이게 합니다.
            messages.Add(duration, new SynergyBlinkMessage
            {
                CardID = cardId,
                SynergyList = SynergyList,
            });

            // Advancing duration here makes the bonus and log messages, keyed by the new value,
            // play after the blink ends.
            this.duration += PresentationDataRepository.Data.Character.SynergyBlinkDuration;

            // 시너지 효과에 의해 달라진 값이 0보다 크면 아이콘의 애니메이션을 재생합니다.
            if (attackEnhance > 0 || hpEnhance > 0)
            {
                messages.Add(duration, new SynergyBonusMessage
                {
                    CardID = cardId,
                    LifeBonus = hpEnhance,
                    PowerBonus = attackEnhance,
                });
            }
            // 시너지 전투 로그를 보여줍니다.
            if (attackEnhance > 0 || hpEnhance > 0)
            {
                // Looked up only when a bonus exists, to put the card's name in the log.
                CardDesc card = duel.FindCardDesc(cardId);
                string log = BattleLogFactory.SynergyBoost(card.Name);
                messages.Add(duration, new ShowBattleLog(log));
            }
        }

    }
}
