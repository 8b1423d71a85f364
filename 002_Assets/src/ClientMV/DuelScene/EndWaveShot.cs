/*
 * Shows a mission clear or mission failed ribbon at the end of a wave, picking the localized text
 * by whether this player won, and holds the timeline for the default ribbon duration.
 */
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;
using ClientMV.Presentation;
using ClientMV.Data;

namespace ClientMV.DuelScene {
class EndWaveShot : PresentationShotBase
{
    public EndWaveShot(Wave.Number number, bool isWinner)
    {
        // Both branches post the same message type; only the localization key differs.
        if (isWinner)
        {
            var missionText = Data.DB.LocalizationDataRepository.TranslateText("Text/DuelScene/EndWaveShot/MissionClear");

            this.messages.Add(this.duration, new ShowMissionMessage
            {
                MissionText = missionText,
            });
        }
        else
        {
            var missionText = Data.DB.LocalizationDataRepository.TranslateText("Text/DuelScene/EndWaveShot/MissionFailed");

            this.messages.Add(this.duration, new ShowMissionMessage
            {
                MissionText = missionText,
            });
        }

        this.duration += PresentationTimingConstants.RibbonDefaultDuration;
    }
}
}
