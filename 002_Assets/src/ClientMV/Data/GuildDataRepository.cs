/*
 * Loads guild configuration tables from bundled JSON and exposes them as dictionaries that only
 * this class can replace. Level settings and required experience are keyed by guild level, and
 * donation rewards are keyed by card rarity. The constructor fills all three through Initialize,
 * and calling Initialize again swaps in freshly loaded tables. GuildLevelData stores its
 * per-rarity counts and weekday flags as optional private fields, and rebuilds the request list,
 * donation list and weekday set on every read.
 */
using IxmeZa;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ClientMV.Data
{
	public class GuildDataRepository
	{
		public GuildDataRepository()
		{
			// Loads eagerly so the three dictionaries are populated before any caller reads them.
			Initialize();
		}
		
		/// <summary>
		/// 길드 레벨데이터 dic, Level을 키로
		/// </summary>
		public Dictionary<int, GuildLevelData> GuildLevelDataDic { get; private set; }

		/// <summary>
		/// 길드 레벨당 필요경험치 dic, Level 을 키로
		/// </summary>
		public Dictionary<int, GuildExpData> GuildExpDataDic { get; private set; }

		/// <summary>
		/// 카드레어도별 기부카드보상. Rarity 를 키로
		/// </summary>
		public Dictionary<EvtaRel.CardRarity, GuildDonationRewardData> GuildDonationRewardDic { get; private set; }


		public void Initialize()
		{
			GuildLevelDataDic = BundleResources.LoadEncodedJson<Dictionary<int, GuildLevelData>>("Data/GuildLevelData");
			GuildExpDataDic = BundleResources.LoadEncodedJson<Dictionary<int, GuildExpData>>("Data/GuildLevelExpData");
			// Keys here are EvtaRel.CardRarity values parsed from the JSON property names, not
			// integers.
			GuildDonationRewardDic = BundleResources.LoadEncodedJson<Dictionary<EvtaRel.CardRarity, GuildDonationRewardData>>("Data/GuildDonationRewardRates");
		}
	}


	public class GuildDonationRewardData
	{
		/// <summary>
		/// [JsonProperty] lets Json.NET assign these private setters, so values come only from the
		/// data file and stay read-only for callers.
		/// </summary>
		[JsonProperty]
		public EvtaRel.CardRarity CardRarity { get; private set; }

		[JsonProperty]
		public int Gold { get; private set; }

		[JsonProperty]
		public int Exp { get; private set; }

		[JsonProperty]
		public int GuildExp { get; private set; }
	}

	public class GuildExpData
	{
		[JsonProperty]
		public int Level { get; private set; }

		/// <summary>
		/// 현재레벨에서 다음레벨이 필요한 누적경험치 값. 나의 현재 경험치가 requiredExp에 도달하면 다음레벨이 된다.
		/// </summary>
		[JsonProperty]
		public int RequiredExp { get; private set; }
	}

	public class GuildLevelData
	{
		[JsonProperty]
		public int Level { get; private set; }

		[JsonProperty]
		public int MemberCount { get; private set; }

		[JsonProperty]
		public int DailyDonateLimit { get; private set; }

		/// <summary>
		/// Each count is nullable so a column left out of the data differs from an explicit zero:
		/// null drops that rarity from CardRequestList or CardDonateList, while 0 still adds an
		/// entry with Count 0.
		/// </summary>
		[JsonProperty]
		private int? CommonRequestCount;

		[JsonProperty]
		private int? CommonDonateCount;

		[JsonProperty]
		private int? UncommonRequestCount;

		[JsonProperty]
		private int? UncommonDonateCount;

		[JsonProperty]
		private int? RareRequestCount;
		
		[JsonProperty]
		private int? RareDonateCount;

		/// <summary>
		/// These flags stay nullable and are passed as they are, Sunday first, to
		/// DayOfWeeksExtMethod.Of, which combines them into RareRequestableDays.
		/// </summary>
		[JsonProperty]
		private bool? RareRequestSunday;
		
		[JsonProperty]
		private bool? RareRequestMonday;
		
		[JsonProperty]
		private bool? RareRequestTuesday;
		
		[JsonProperty]
		private bool? RareRequestWednesday;
		
		[JsonProperty]
		private bool? RareRequestThursday;
		
		[JsonProperty]
		private bool? RareRequestFriday;
		
		[JsonProperty]
		private bool? RareRequestSaturday;

		/// <summary>
		/// 레어카드 요청이 금요일에만 가능하다면 Friday 값만 true로 함
		/// </summary>
		public EvtaRel.DayOfWeeks RareRequestableDays
        {
			get
            {
				return EvtaRel.DayOfWeeksExtMethod.Of(RareRequestSunday, RareRequestMonday, RareRequestTuesday, RareRequestWednesday, RareRequestThursday, RareRequestFriday, RareRequestSaturday);
            }
        }

		/// <summary>
		/// Builds a new list on every read, always in Common, Uncommon, Rare order, with one entry
		/// per count that is present. For example, Common 3, Uncommon absent and Rare 1 give
		/// [(Common,3),(Rare,1)]. Editing the returned list does not change this data.
		/// </summary>
		public List<CardRequestData> CardRequestList
        {
			get
            {
				List<CardRequestData> list = new List<CardRequestData>();

                if (CommonRequestCount.HasValue)
                {
					list.Add(new CardRequestData(EvtaRel.CardRarity.Common, CommonRequestCount.Value));
                }
                if (UncommonRequestCount.HasValue)
                {
					list.Add(new CardRequestData(EvtaRel.CardRarity.Uncommon, UncommonRequestCount.Value));
                }
                if (RareRequestCount.HasValue)
                {
					list.Add(new CardRequestData(EvtaRel.CardRarity.Rare, RareRequestCount.Value));
				}

				return list;
            }
        }

		/// <summary>
		/// Follows the same rules as CardRequestList, applied to the donate counts.
		/// </summary>
		public List<CardDonateData> CardDonateList
		{
			get
			{
				List<CardDonateData> list = new List<CardDonateData>();

				if (CommonDonateCount.HasValue)
				{
					list.Add(new CardDonateData(EvtaRel.CardRarity.Common, CommonDonateCount.Value));
				}
				if (UncommonDonateCount.HasValue)
				{
					list.Add(new CardDonateData(EvtaRel.CardRarity.Uncommon, UncommonDonateCount.Value));
				}
				if (RareDonateCount.HasValue)
				{
					list.Add(new CardDonateData(EvtaRel.CardRarity.Rare, RareDonateCount.Value));
				}

				return list;
			}
		}
	}

	/// <summary>
	/// 카드 요청정보
	/// </summary>
	public class CardRequestData
    {
		/// <summary>
		/// Plain mutable pair; in this code it is created only by the GuildLevelData list getters.
		/// </summary>
		public EvtaRel.CardRarity CardRarity;
		public int Count;

		public CardRequestData(EvtaRel.CardRarity rarity, int count)
        {
			CardRarity = rarity;
			Count = count;
        }
    }

	/// <summary>
	/// 카드 기부정보
	/// </summary>
	public class CardDonateData
	{
		public EvtaRel.CardRarity CardRarity;
		public int Count;

		public CardDonateData(EvtaRel.CardRarity rarity, int count)
		{
			CardRarity = rarity;
			Count = count;
		}
	}
}
