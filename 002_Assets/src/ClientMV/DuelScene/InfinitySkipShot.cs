/*
 * Shows a localized battle-log line at time zero and asks the infinity duel module to skip. The
 * skip call is dispatched from the constructor after a 0.2 delay.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace ClientMV.DuelScene
{
    class InfinitySkipShot : PresentationShotBase
    {
        public InfinitySkipShot()
            : base()
        {
            string message = ClientMV.Data.DB.LocalizationDataRepository.TranslateText("Text/InfinityMode/AutoInstance/UseMsg");
            messages.Add(0f, new ClientMV.Presentation.ShowBattleLog(message));

            // Dispatched when the shot is built, not when its messages play.
            new InfinityDuelModule.SkipCall().DelayedDispatch(0.2f);
        }
    }
}
