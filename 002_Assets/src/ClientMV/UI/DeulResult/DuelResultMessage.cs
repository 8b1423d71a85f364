/*
 * Messages exchanged with the duel result screen: one carries what is needed to set up the result
 * UI, and three messages with no fields signal retry, going back to the menu and moving on to the
 * next game.
 */
using ClientMV.Data;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;
using Sirenix.OdinInspector;
using ClientMV.DuelScene;
using static ClientMV.UI.PVP.ResultView;
using static ClientMV.UI.DeulResult.DuelResultUI;

namespace ClientMV.UI.DeulResult
{
    public class DuelResultMessage
    {
        /// <summary>
        /// Carries the win flag and duel type, the stage and scene parameters, and separate result
        /// objects for PVP, challenge and infinity modes.
        /// </summary>
        public class InitializeResultUI : MessageBase
        {
            public bool IsWin;
            public DuelType DuelType;
            public StageDataBase StageDataBase;
            public ShowResultView PVPData;
            public DuelSceneParameter DuelScenePrarm;
            public string CharacterPortraitName;
            public ChallengeResultData ChallengeResultData;
            public InfinityResultData InfinityResultData;
        }

        public class RetryStage : MessageBase
        {

        }

        public class GoToMenu : MessageBase
        {

        }

        public class GoToNextGame : MessageBase
        {

        }
    }
}
