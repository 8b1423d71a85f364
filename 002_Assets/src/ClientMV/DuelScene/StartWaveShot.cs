/*
 * When mission text is given, queues a wave progress reset and a mission message at the same time,
 * then adds the default ribbon duration.
 */
using static ClientMV.Data.DB;
using ClientMV.Presentation;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    internal class StartWaveShot : PresentationShotBase
    {
        public StartWaveShot(string missionText, string stageNumberText, Wave.Number waveNum)
        {
            // Null or empty mission text returns with nothing queued and no time added.
            if( string.IsNullOrEmpty(missionText) )
            {
                return;
            }

            string waveMessageFmt = LocalizationDataRepository.TranslateText("Text/StartWaveShot/WaveMessageFormat");
            // The wave number counts from zero, so the first wave shows as 1, and the mission text
            // is appended after the formatted line.
            string waveMessage = string.Format(waveMessageFmt, (int)waveNum + 1);
            waveMessage += missionText;

            // Empty strings clear the turn, clear and failed progress texts.
            messages.Add(duration, new SetWaveProgressMessage {Turn = string.Empty, Clear = string.Empty, Failed = string.Empty});
            messages.Add(duration, new ShowMissionMessage { MissionText = waveMessage, StageNumberText = stageNumberText });

            duration += Data.PresentationTimingConstants.RibbonDefaultDuration;
        }
    }


}
