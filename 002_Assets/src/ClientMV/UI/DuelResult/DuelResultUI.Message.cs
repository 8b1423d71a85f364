/*
 * Message types for the duel result screen. Three are commands with no payload (retry, menu, next
 * game). InitializeResultUI carries what the screen needs to set itself up: the outcome, the duel
 * type, stage and scene parameters, a portrait name, drop rewards and per-mode result data.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.DuelScene;

using EvtaRel.Duel;
using Melvezo;

namespace ClientMV.UI.DuelResult
{
    public class DuelResultMessage
    {
        public class RetryStage : MessageBase { }
        public class GoToMenu : MessageBase{ }
        public class GoToNextGame : MessageBase { }

        public class InitializeResultUI : MessageBase
        {
            public bool IsWin;
            public bool IsReward;
            
            public DuelType DuelType;
            
            public StageDataBase StageDataBase;
           
            public PVP.ResultView.ShowResultView PVPData;

            public DuelSceneParameter DuelScenePrarm;

            public string CharacterPortraitName;
            
            /// <summary>
            /// Separate slots for challenge, infinity and elimination result data, each typed from
            /// DuelResultUI.
            /// </summary>
            public DuelResultUI.ChallengeResultData ChallengeResultData;
            public DuelResultUI.InfinityResultData InfinityResultData;
            public DuelResultUI.EliminationResultData EliminationResultData;
            
            public List<ProductData> DropRewards;
        }
    }
}
