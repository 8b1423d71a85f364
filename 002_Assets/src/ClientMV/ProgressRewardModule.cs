/*
 * Watches progress-reward table updates. When the ExtraExp entry changed and its progress exactly
 * equals the ExtraExp common constant, it dispatches a goal alert that moves to the main menu.
 */
using ClientMV.Data;
using static ClientMV.UI.Modal.AlertGoalModule;
using Melvezo;
using SELRINOR.Network;
using UnityEngine;

namespace ClientMV
{
    class ProgressRewardModule : Module
    {
        [Handler("update_progressReward")]
        void OnUpdateProgressReward(ServerDataModule.TableUpdated msg)
        {
            var serverData = GameSystem.FindModule<ServerDataModule>();
            if (serverData == null)
            {
                return;
            }

            if (!msg.Changes.ContainsKey("ExtraExp"))
            {
                return;
            }

            var extraExpProgress = serverData.User.ProgressRewardRow.ReadByKey("ExtraExp");
            // A missing ExtraExp row counts as zero progress.
            var currentActivityPoint = extraExpProgress == null ? 0 : extraExpProgress.progress;
            var maxActivityPoint = DB.CommonConstants["ExtraExp"];
            var levelData = LevelTableData.GetLevelTableData();

            Debug.LogFormat(nameof(OnUpdateProgressReward) + " - currentActivityPoint : {0}", currentActivityPoint);
            // Only exact equality fires the alert, so progress above the constant does not.
            if (currentActivityPoint == maxActivityPoint)
            {
                new ClearGoal
                {
                    // For example, MaxUserLevel 60 gives the name "ActivityPointMaxAt60".
                    Name = "ActivityPointMaxAt" + levelData.MaxUserLevel.ToString(),
                    Comment = DB.LocalizationDataRepository.TranslateText("Text/BonusExpAlert"),
                    Move = MVStateModule.State.MainMenu
                }.Dispatch();
            }
        }
    }
}
