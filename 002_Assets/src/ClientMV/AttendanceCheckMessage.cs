/*
 * Defines the message types and reward snapshot used by the attendance check popup.
 * AttendanceRewardInfo bundles the state of one reward: its type, name key, position, receive
 * flags and optional expiry. It travels on UpdateAttendanceCheckPopup together with an optional
 * tab switch. The nested MessageBase subclasses cover showing, closing and updating the popup,
 * requesting a regular or completion reward, and showing the granted reward with its random box
 * cards.
 */
using System.Collections.Generic;
using ClientMV.Data;
using EvtaRel;
using EpochDateBorder = EvtaRel.EpochDateBorder;
using Melvezo;

namespace ClientMV
{
    public class AttendanceRewardInfo
    {
        public AttendanceRewardType AttendanceRewardType;
        public string RewardNameKey;
        public int CurrentIndex;
        public bool IsReceive;
        public bool IsLastReward;
        public bool IsCompleteRewardReceived;
        /// <summary>
        /// Nullable, so a reward can carry no expiry date.
        /// </summary>
        public EpochDate<EpochDateBorder.BorderAttendance>? ExpireAt;

        public AttendanceRewardInfo(AttendanceRewardType attendanceRewardType, string rewardNameKey, int currentIndex, 
            bool isReceive, bool isLastReward, bool isCompleteRewardReceived, EpochDate<EpochDateBorder.BorderAttendance>? expireAt)
        {
            AttendanceRewardType = attendanceRewardType;
            RewardNameKey = rewardNameKey;
            CurrentIndex = currentIndex;
            IsReceive = isReceive;
            IsLastReward = isLastReward;
            IsCompleteRewardReceived = isCompleteRewardReceived;
            ExpireAt = expireAt;
        }
    }
    
    public class AttendanceCheckMessage
    {
        public class ShowAttendanceCheckPopup : MessageBase
        {
        }
        
        public class CloseAttendanceCheckPopup : MessageBase
        {
        }

        public class UpdateAttendanceCheckPopup : MessageBase
        {
            /// <summary>
            /// Nullable, so an update can leave out a tab change.
            /// </summary>
            public Tab? ChangeTab;
            public AttendanceRewardInfo RewardInfo;
        }

        public class RequestReward : MessageBase
        {
            public AttendanceRewardType AttendanceRewardType;
            public string RewardNameKey;
            public int currentIndex;
            public bool IsWeekly;
        }
        
        /// <summary>
        /// Unlike RequestReward, carries no index and no weekly flag.
        /// </summary>
        public class RequestCompReward : MessageBase
        {
            public AttendanceRewardType AttendanceRewardType;
            public string RewardNameKey;
        }

        public class ShowAttendanceRewardPopup : MessageBase
        {
            public AttendanceRewardGroupData RewardGroupData { get; set; }
            public List<string> RandomBoxCard1 { get; set; }
            public List<string> RandomBoxCard2 { get; set; }
        }
        
        public enum Tab
        {
            New,
            Weekly,
            Monthly
        }
    }
}
