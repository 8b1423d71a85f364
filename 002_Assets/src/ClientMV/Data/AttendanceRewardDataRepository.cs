/*
 * Loads attendance reward tables for three reward types. For NewUser, Weekly and Monthly, the
 * constructor builds a map from group name to AttendanceRewardGroupData by joining a group file
 * with a reward file on the group name, and it also loads the decoration entries. FindRewards and
 * GetCurrentDecoData read these cached maps. The static list methods re-read a reward file on
 * every call and return rows in Index order. The raw classes mirror the JSON, and
 * AttendanceRewardGroupData turns their nullable dates into open-ended bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using EvtaRel;
using Newtonsoft.Json;

using IxmeZa;

namespace ClientMV.Data
{
    public class AttendanceRewardDataRepository
    {
        /// <summary>
        /// The outer key is the reward type and the inner key is the group name. Only the three
        /// types added in the constructor are present.
        /// </summary>
        public readonly Dictionary<AttendanceRewardType, Dictionary<string, AttendanceRewardGroupData>> Rewards;
        public readonly Dictionary<string, AttendanceRewardDecoData> DecoDatas;

        public AttendanceRewardDataRepository()
        {
            Rewards = new Dictionary<AttendanceRewardType, Dictionary<string, AttendanceRewardGroupData>>();
            Rewards.Add(AttendanceRewardType.NewUser, LoadData("Data/NewUserLoginRewardGroupData", "Data/NewUserLoginRewardData"));
            Rewards.Add(AttendanceRewardType.Weekly, LoadData("Data/WeeklyLoginRewardGroupData", "Data/WeeklyLoginRewardData"));
            Rewards.Add(AttendanceRewardType.Monthly, LoadData("Data/MonthlyLoginRewardGroupData", "Data/MonthlyLoginRewardData"));

            DecoDatas = BundleResources.LoadEncodedJson<Dictionary<string, AttendanceRewardDecoData>>("Data/LoginRewardDecoData");
        }

        public AttendanceRewardGroupData FindRewards(AttendanceRewardType type, string groupName)
        {
            AttendanceRewardGroupData result;
            // TryGetValue leaves result null for an unknown group. The Rewards indexer throws
            // KeyNotFoundException for a type that was never added.
            Rewards[type].TryGetValue(groupName, out result);
            return result;
        }

        private Dictionary<string, AttendanceRewardGroupData> LoadData(string groupDataPath, string rewardDataPath)
        {
            var newUserData = new Dictionary<string, AttendanceRewardGroupData>();

            var rewards = BundleResources.LoadEncodedJson<Dictionary<string, AttendanceRewardRawData>>(rewardDataPath);
            var datas = BundleResources.LoadEncodedJson<Dictionary<string, AttendanceRewardGroupRawData>>(groupDataPath);

            // A group with no matching rewards gets an empty list, and a reward whose Group names
            // no group is dropped.
            foreach (var group in datas.Values)
            {
                // Daily rewards keep the reward file's dictionary order and are not sorted by
                // Index, unlike GetDataList. Every group scans every reward, so the work is groups
                // times rewards.
                var dailyRewards = rewards.Values.Where(x => x.Group == group.Name).Select(x => new ProductData(x.ProductType, x.ProductName, x.ProductCount)).ToList();

                var data = new AttendanceRewardGroupData(group, dailyRewards);
                // Keyed by group.Name, so two raw groups sharing a Name would make Add throw.
                newUserData.Add(group.Name, data);
            }

            return newUserData;
        }

        public AttendanceRewardDecoData GetCurrentDecoData(DateTime today)
        {
            // Both bounds are inclusive and include time of day. The first match in dictionary
            // order wins when ranges overlap, and null is returned when none match.
            foreach (var data in DecoDatas.Values)
            {
                if (data.StartDate <= today && today <= data.EndDate)
                {
                    return data;
                }
            }

            return null;
        }

        // 출석 팝업(월간/주간 탭)이 쓰는 그룹의 일별 보상 목록 (Index 순)
        public static List<AttendanceRewardData> GetMonthlyDataList(string groupName)
        {
            return GetDataList("Data/MonthlyLoginRewardData", groupName);
        }

        public static List<AttendanceRewardData> GetWeeklyDataList(string groupName)
        {
            return GetDataList("Data/WeeklyLoginRewardData", groupName);
        }

        private static List<AttendanceRewardData> GetDataList(string rewardDataPath, string groupName)
        {
            // There is no cache, so each call decodes the file again.
            var rewards = BundleResources.LoadEncodedJson<Dictionary<string, AttendanceRewardRawData>>(rewardDataPath);
            // Only the id, group, index and product fields are filled. The other constructor slots
            // get null, and ProductType is passed as its string name.
            return rewards.Values.Where(x => x.Group == groupName).OrderBy(x => x.Index)
                .Select(x => new AttendanceRewardData(x.Id, x.Group, x.Index, null, x.ProductType.ToString(), x.ProductName, x.ProductCount, null, null, null, null, null))
                .ToList();
        }
    }

    public class AttendanceRewardGroupData
    {
        public readonly string Name;
        public readonly string TitleKey;
        public readonly string SubtitleKey;
        public readonly string DescKey;
        public readonly DateTime StartDate;
        public readonly DateTime EndDate;
        public readonly DateTime EventApplyStartDate;
        public readonly DateTime EventApplyEndDate;
        public readonly int? DateLimit;
        public bool Repeat;

        public readonly ProductData CompleteReward;
        public readonly List<ProductData> DailyRewards;

        public AttendanceRewardGroupData(AttendanceRewardGroupRawData rawData, List<ProductData> dailyRewards)
        {
            this.Name = rawData.Name;
            this.TitleKey = rawData.TitleKey;
            this.SubtitleKey = rawData.SubtitleKey;
            this.DescKey = rawData.DescKey;
            this.StartDate = rawData.StartDate;
            // A missing EndDate or EventApplyEndDate becomes MaxValue and a missing
            // EventApplyStartDate becomes MinValue, so an absent bound leaves that side open.
            this.EndDate = (rawData.EndDate == null) ? DateTime.MaxValue : rawData.EndDate.Value;
            this.EventApplyStartDate = (rawData.EventApplyStartDate == null) ? DateTime.MinValue : rawData.EventApplyStartDate.Value;
            this.EventApplyEndDate = (rawData.EventApplyEndDate == null) ? DateTime.MaxValue : rawData.EventApplyEndDate.Value;
            this.DateLimit = rawData.DateLimit;
            this.Repeat = rawData.Repeat;

            // The completion reward comes from the group row's own product fields, separate from
            // the per-day rewards.
            this.CompleteReward = new ProductData(rawData.ProductType, rawData.ProductName, rawData.ProductCount, rawData.ProductImage);

            this.DailyRewards = dailyRewards;
        }

        /// <summary>
        /// Maps NewUser, Weekly and Monthly to 0, 1 and 2, and any other value to -1.
        /// </summary>
        public static int GetRewardTypeIndex(AttendanceRewardType type)
        {
            if (type == AttendanceRewardType.NewUser)
            {
                return 0;
            }

            if (type == AttendanceRewardType.Weekly)
            {
                return 1;
            }

            if (type == AttendanceRewardType.Monthly)
            {
                return 2;
            }

            return -1;
        }

        /// <summary>
        /// Inverse of GetRewardTypeIndex for 0, 1 and 2.
        /// </summary>
        public static AttendanceRewardType GetRewardTypeByIndex(int index)
        {
            if (index == 0)
            {
                return AttendanceRewardType.NewUser;
            }

            if (index == 1)
            {
                return AttendanceRewardType.Weekly;
            }

            if (index == 2)
            {
                return AttendanceRewardType.Monthly;
            }

            return null;
        }
    }

    [JsonObject(MemberSerialization.Fields)]
    public class AttendanceRewardDecoData
    {
        public string Name;
        public string ImagePath;
        public int ImageOffsetX;
        public int ImageOffsetY;
        public DateTime StartDate;
        public DateTime EndDate;
    }

    [JsonObject(MemberSerialization.Fields)]
    public class AttendanceRewardGroupRawData
    {
        public string Name;
        public string TitleKey;
        public string SubtitleKey;
        public string DescKey;
        public DateTime StartDate;
        public Nullable<DateTime> EndDate;
        public Nullable<DateTime> EventApplyStartDate;
        public Nullable<DateTime> EventApplyEndDate;
        /// <summary>
        /// Nullable, so an absent limit stays distinct from 0.
        /// </summary>
        public int? DateLimit;
        public bool Repeat;

        public ProductType ProductType;
        public string ProductName;
        public int ProductCount;
        public string ProductImage;
    }

    [JsonObject(MemberSerialization.Fields)]
    public class AttendanceRewardRawData
    {
        public string Id;
        public string Group;
        /// <summary>
        /// Sets the order of rows in GetDataList.
        /// </summary>
        public int Index;
        public ProductType ProductType;
        public string ProductName;
        public int ProductCount;
    }
}
