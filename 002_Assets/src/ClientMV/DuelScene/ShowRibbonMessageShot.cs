/*
 * Queues a ribbon battle-log message and adds 1 to the duration so later shots follow it.
 */
using ClientMV.Presentation;
using ClientMV.UI;
using EvtaRel;
using EvtaRel.Duel;
using static ClientMV.Data.DB;

namespace ClientMV.DuelScene
{
    internal class ShowRibbonMessageShot : PresentationShotBase
    {
        public ShowRibbonMessageShot(string text, Duel duel)
        {
            // In Infinity duels the given text is first inserted into the translated wave format.
            if (duel.DuelType == DuelType.Infinity)
                text = string.Format(LocalizationDataRepository.TranslateText("Text/Ribbon/InfinityWave"), text);

            messages.Add(duration, new ShowRibbonMessage(text, RibbonMessage.Type.BattleLog_2));
            duration += 1;
        }
    }
}
