/*
 * Handles a request to spend instant-complete tickets on a special mission stage. It passes the
 * stage, its difficulty and the ticket count to StoryModule. In the callback it builds the stage
 * reward as a won duel, then asks ModalModule to open the result popup with that reward list and
 * the stage ID.
 */
namespace ClientMV.UI.SpecialMission
{
	using UnityEngine;
    using Melvezo;
    using ClientMV.UI.Modal;
    using ClientMV.UI.StateSelector;
    using ClientMV.Localization;
    using EvtaRel.Data;
    using System;
    using EvtaRel;
    using EvtaRel.Duel;
    using DuelType = EvtaRel.Duel.DuelType;
    using ClientMV.Data;
    using static ClientMV.Data.DB;
    using ClientMV.DuelScene;
    using ClientMV.Protocol;

    public class InstantCompleteModule : Module
    {
        public class UseInstantTicket : MessageBase
        {
            public int StageID;
            public int Count;
        }

        [Injection]
        private StoryModule storyModule;

        [Injection]
        private RewardModule rewardModule;

        [Handler]
        private void Handler(InstantCompleteModule.UseInstantTicket msg)
        {
            int stageID = msg.StageID;
            storyModule.UseInstantTicket(DuelType.SpecialMission, DB.SpecialMissionDataManager.GetStageDifficultyByID(stageID), stageID, msg.Count, () =>
            {
                SpecialMissionData missionData = DB.SpecialMissionDataManager.MissionDataTable[stageID];
                // A won SpecialMission duel result is built only so that RewardModule generates
                // the win rewards for this mission.
                DuelSceneEndModule.DuelEndMessage msg_ = new DuelSceneEndModule.DuelEndMessage()
                {
                    DuelType = DuelType.SpecialMission,
                    IsWin = true
                };

                var rewardList = this.rewardModule.GenerateStageReward(msg_, missionData).Rewards;

                new ModalModule.OpenInstantCompleteResultPopup() { StageID = stageID, RewardList = rewardList }.Dispatch();
            });
        }
    }
}
