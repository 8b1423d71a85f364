/*
 * Builds the trigger battle log for a card with an empty target list, splits it on '/', and queues
 * only the part at the given index as a battle log.
 */
using ClientMV.Presentation;
using ClientMV.UI;
using EvtaRel;
using Silvervine.Core;
using System.Collections.Generic;
using EvtaRel.Duel;
using System.Linq;

namespace ClientMV.DuelScene
{
    internal class ShowTriggerBattleLogByIndexShot : PresentationShotBase
    {
        public ShowTriggerBattleLogByIndexShot(string cardName, int index)
        {
            string message = BattleLogFactory.Trigger(cardName, new List<TargetInfo>());

            List<string> messageList = message.Split('/').ToList<string>();
            // An index past the last part queues nothing. For example, "a/b" splits into two
            // parts, so index 2 returns early.
            if (index >= messageList.Count)
                return;

            string decidedMessage = messageList[index];
                        
            messages.Add(duration, new ShowBattleLog(decidedMessage));
        }
    }
}
