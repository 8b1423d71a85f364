/*
 * Describes what a daily-mission scroll row can read from its data: progress counts and
 * percentage, end date, rewards, status and display texts. It also exposes reward and move-button
 * actions the row can call.
 */
using System.Collections.Generic;
using ClientMV.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.DailyMission
{
    public interface IMissionScrollItemData : IScrollItemData
    {
        bool IsHasMoveTarget { get; }
        bool IsReceived { get; }
        bool IsMoveButtonNeedIndicator { get; }
        int CurrentCount { get; }
        int MaxCount { get; }
        int ProgressPercentage { get; }
        System.DateTime? EndDate { get; }
        List<ProductData> Rewards { get; }
        
        void OnRewardButton();
        void OnMoveButton();

        MissionItemStatus Status { get; }
        string GetTitleText();
        string GetContentText();
        string GetStatusText();
    }

    /// <summary>
    /// Gives the row status that mission data reports through IMissionScrollItemData.Status.
    /// </summary>
    public enum MissionItemStatus
    {
        After,
        Before,
        Disable,
        DisableWithMove,
    }
}
