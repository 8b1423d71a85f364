/*
 * Holds read-only arena tier and winning-streak penalty tables, both deserialized from encoded
 * JSON text in the constructor. Tiers are keyed by string and can be listed in Index order.
 * Penalties are keyed by integer and listed in key order. The Get methods log through Trace and
 * return null for absent keys, while the Contains methods let callers check first without logging.
 */
using Newtonsoft.Json;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Melvezo;
using IxmeZa;
using ClientMV.UI;

namespace ClientMV.Data
{
	#region[JSONDataBase]

	// Fields-only serialization lets JSON fill the readonly fields directly. Implementing
	// IScrollItemData lets tiers feed a scroll list.
	[JsonObject(MemberSerialization.Fields)]
	#region[AdvancedArenaTierData]
	public class AdvancedArenaTierData : IScrollItemData
	{
		public readonly string Name;
		public readonly string Category;
		public readonly int Index;
		public readonly string DisplayName;
		public readonly string Icon;
		public readonly int ScoreMinRange;
		public readonly int ScoreMaxRange;
		public readonly int WinScore;
		public readonly int LoseScore;
		public readonly int ResetScore;
		public readonly string SeasonRewardName;
	}
	#endregion
	#region[AdvancedArenaPaneltyData]
	[JsonObject(MemberSerialization.Fields)]
	public class AdvancedArenaPaneltyData
	{
		public readonly int MyLeaderHp;                 //내 리더의 생명력을 [?%] 감소
		public readonly int OpponentResource;           //상대 자원 소모를 [?%] 증가
		public readonly int OpponentATKHP;              //상대 공격력 및 생명력을 [?%] 증가
		public readonly int OpponentCard;               //상대 카드 줄 수를 [?줄] 증가	                                                
		public readonly int OpponentCardUpgrade;        //상대 덱에 포함된 조각 [?%] 업그레이드 가능
		public readonly int WinningStreakBonus;         //연승 보너스 점수를 추가 획득
		                                                //연승당 +2점, 5연승당 +5점 
        public AdvancedArenaPaneltyData()
        {

        }
	}
	#endregion
	#endregion

	public class AdvancedArenaDataRepository
	{		
		private readonly Dictionary<string, AdvancedArenaTierData> tierData;
		/// <summary>
		/// The integer key also sets the order of GetAllPenaltyData.
		/// </summary>
		private readonly Dictionary<int, AdvancedArenaPaneltyData> penaltyWiningStreakData;

		private readonly string tierDataPath = "Data/AdvancedArenaTierData";
		private readonly string penaltyWiningStreakDataPath = "Data/ArenaWinningStreakPenalty";

		public AdvancedArenaDataRepository()
		{
			string textJson = BundleResources.LoadEncodedText(tierDataPath);
			tierData = JsonConvert.DeserializeObject<Dictionary<string, AdvancedArenaTierData>>(textJson);

			textJson = BundleResources.LoadEncodedText(penaltyWiningStreakDataPath);
			penaltyWiningStreakData = JsonConvert.DeserializeObject <Dictionary<int, AdvancedArenaPaneltyData>>(textJson);
		}

		public List<AdvancedArenaTierData> GetAllTierData()
		{
			// Tiers are sorted by Index, not by dictionary order. OrderBy is stable, so equal
			// Index values keep the dictionary's enumeration order.
			return tierData.Values.OrderBy(x => x.Index).ToList();
        }

		public AdvancedArenaTierData GetTierData(string key)
		{
			if (tierData.ContainsKey(key) == false)
			{
				// A missing key is logged and yields null rather than throwing.
				Trace.Error("GetTierData is Failed");
				return null;
			}

			return tierData[key];
        }

		public bool ContainsTierData(string key)
		{
			return tierData.ContainsKey(key);
		}

		public List<AdvancedArenaPaneltyData> GetAllPenaltyData()
		{
			// Keys are sorted numerically and then dropped, so keys 3, 1, 2 return the values for
			// 1, 2, 3, without the keys.
			return penaltyWiningStreakData.OrderBy(x => x.Key).Select(x => x.Value).ToList();
		}

		public AdvancedArenaPaneltyData GetPenaltyData(int key)
		{
			if (penaltyWiningStreakData.ContainsKey(key) == false)
			{
				Trace.Error("GetPenaltyData is Failed");
				return null;
			}

			return penaltyWiningStreakData[key];
		}
		
		public bool ContainsPenaltyData(int key)
		{
			return penaltyWiningStreakData.ContainsKey(key);
		}				
	}
}
