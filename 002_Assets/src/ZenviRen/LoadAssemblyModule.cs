/*
 * Keeps two views of card collections: the collections popup, with team and season tabs that each
 * have their own sort, and the card book, with team, minion and season tabs that share one sort.
 * Both are built once on registration from the collection repository and the player's owned cards.
 * Handlers for tab changes, sort choices and reward requests re-sort the card lists in place and
 * dispatch update messages. Static helpers decide whether any reward can be claimed, using
 * thresholds that are multiples of a period and capped at a maximum.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Melvezo;
using IxmeZa;
using SELRINOR.Network;
using ZenviRen.Data;
using ClientMV;
using ClientMV.Data;
using ClientMV.Protocol;
using ZenviRen.ReddotIndicator;
using ZenviRen.UI;
using ClientMV.UI.DeckEditor;
using SortType = ClientMV.UI.SortType;
using ClientMV.ReddotIndicator;
using ClientMV.UI.Modal;

namespace ZenviRen {
	using static ClientMV.Data.DB;
	public class CardCollectionsModule : Module {
		/// <summary>
		/// Injected dependencies; cardModule is read when sorting by acquire time.
		/// </summary>
		[Injection]
		ServerDataModule serverData;
		[Injection]
		CardModule cardModule;
		[Injection]
		ReddotIndicatorModule indicatorModule;
		/// <summary>
		/// Popup rows per tab, filled once by InitializeScrollData; only the Team and Season keys
		/// are added.
		/// </summary>
		Dictionary<CollectionsPopup.CollectionType, List<CollectionsScrollData>> scrollDataDic = new Dictionary<CollectionsPopup.CollectionType, List<CollectionsScrollData>>();
		/// <summary>
		/// Current sort per popup tab, indexed by the tab enum's integer value; OnRegistered pairs
		/// index 0 with Team and index 1 with Season.
		/// </summary>
		SortType[] sortType = { SortType.None, SortType.Name };
		CollectionsPopup.CollectionType collectionType;
		// 도감(CardBookUI)의 탭마다의 모음, 정렬, 보고 있는 탭
		Dictionary<CollectionType, List<ClientMV.UI.CollectionsScrollData>> cardBookDataDic = new Dictionary<CollectionType, List<ClientMV.UI.CollectionsScrollData>>();
		/// <summary>
		/// One sort shared by every card book tab, starting at Rarity.
		/// </summary>
		SortType cardBookSortType = SortType.Rarity;
		CollectionType cardBookType;

		public CardCollectionsModule() {
		}
		/// <summary>
		/// InitializeScrollData must run before the Sort calls, which look up its dictionary
		/// entries; the card book then gets its initial reward flags for each of its three tabs.
		/// </summary>
		public override void OnRegistered() {
			InitializeScrollData();
			// Team starts with None, which leaves card order untouched because Sort has no None
			// case.
			Sort(CollectionsPopup.CollectionType.Team, sortType[0]);
			Sort(CollectionsPopup.CollectionType.Season, sortType[1]);
			InitializeCardBookData();
			new ClientMV.UI.CardBookUI.Initialize {
				HasNotReceivedTeamReward = HasNotReceivedReward(CollectionType.TeamCard),
				HasNotReceivedMinionReward = HasNotReceivedReward(CollectionType.Minion),
				HasNotReceivedSeasonReward = HasNotReceivedReward(CollectionType.SeasonCard),
			}.Dispatch();
		}

		#region Received Callbacks
		[Handler]
		void OnHandler(CollectionsPopup.ChangeTab msg) {
			collectionType = msg.Type;
			var scrollDataList = scrollDataDic[collectionType];
			foreach (var scrollData in scrollDataList)
				scrollData.Toggle = false;
			scrollDataList[0].Toggle = true;
			this.indicatorModule.ClearCardBookIndicatorStatus();
			new CollectionsPopup.UpdateCollections { SortType = sortType[(int)collectionType],  DataList = scrollDataDic[collectionType] }.Dispatch();
		}
		[Handler]
		void OnHandler(CardSortPopup.SortCollections msg) {
			sortType[(int)collectionType] = msg.SortType;
			Sort(collectionType, msg.SortType);
			new CollectionsPopup.UpdateCollections { SortType = sortType[(int)collectionType], DataList = scrollDataDic[collectionType] }.Dispatch();
		}
		[Handler]
		void OnHandler(CollectionRewardItem.RequestReward msg) {
			var rpc = GameSystem.FindModule<RPCModule>();
			rpc.Collection.ReceiveCardRewardAsync(msg.Name, (result) => {
				this.serverData.ApplyPatch(result.userPatch);
				
				var mailKey = "COLLECTION_REWARD";

				var rewards = GameSystem.FindModule<MailModule>().PopRewardMail(mailKey);
				new ModalModule.OpenMailRewardCall
				{
					RewardKey = mailKey,
					RewardDataList = rewards
				}.Dispatch();
				new CollectionsScrollItem.UpdateScrollItem()
				{
					Name = msg.Name,
				}.Dispatch();
				new ClientMV.UI.CollectionsScrollItem.UpdateScrollItem { Name = msg.Name }.Dispatch();
				// The parameterless check covers team and season only, not minion.
				if(CardCollectionsModule.HasNotReceivedReward() == false)
				{
					ReddotMessage.UpdateIndicatorMessage reddotMsg =
								new ReddotMessage.UpdateIndicatorMessage();
					reddotMsg.Type = ClientMV.Data.IndicatorData.NewCardBook;
					reddotMsg.IsIndicate = false;
					reddotMsg.Dispatch();
				}
			},
			(result) => { Trace.Error("ReceiveRewardAsync is Failed: " + result.msg); });
		}
		[Handler]
		void OnHandler(ClientMV.UI.CardBookUI.ChangeTab msg) {
			cardBookType = msg.Type;
			var scrollDataList = cardBookDataDic[cardBookType];
			foreach (var scrollData in scrollDataList)
				scrollData.Toggle = false;
			if (scrollDataList.Count > 0)
				scrollDataList[0].Toggle = true;
			this.indicatorModule.ClearCardBookIndicatorStatus();
			UpdateCardBook();
		}
		[Handler]
		void OnHandler(ClientMV.UI.CardBookSortPopup.SortCardBook msg) {
			cardBookSortType = msg.SortType;
			UpdateCardBook();
		}
		// 도감의 정렬 버튼은 CardSortPopup 을 엽니다 (ModalModule.OpenCardSortPopup)
		[Handler]
		void OnHandler(ClientMV.UI.CardSortPopup.Sort msg) {
			cardBookSortType = msg.SortType;
			UpdateCardBook();
		}
		[Handler]
		void OnHandler(ClientMV.UI.CollectionRewardItem.RequestReward msg) {
			OnHandler(new CollectionRewardItem.RequestReward { Name = msg.Name });
		}
		#endregion
		/// <summary>
		/// Minion-typed collection entries are not rows here; UpdateCardBook uses them only for the
		/// tab-level reward. Minion card names arrive as one slash-separated string, so "A/B"
		/// becomes ["A", "B"].
		/// </summary>
		void InitializeCardBookData() {
			foreach (var type in new[] { CollectionType.TeamCard, CollectionType.Minion, CollectionType.SeasonCard })
				cardBookDataDic.Add(type, new List<ClientMV.UI.CollectionsScrollData>());
			foreach (var item in CollectionDataRepository.CollectionDictionary.Values.Where(x => x.Type == CollectionType.TeamCard || x.Type == CollectionType.SeasonCard))
				cardBookDataDic[item.Type].Add(CreateCardBookData(item.Type, item.Name, item.DisplayNameKey, item.TeamDescriptionKey, item.CardNameList, item.Rewards, item.CompleteProductImage));
			// 하수인 탭: 하수인 묶음(CollectionMinionData)마다 한 줄, 보상은 하수인 모음(Minion) 하나가 탭의 게이지로
			foreach (var minion in CollectionDataRepository.MinionCollectionDictionary.Values)
				cardBookDataDic[CollectionType.Minion].Add(CreateCardBookData(CollectionType.Minion, minion.Name, minion.DisplayNameKey, minion.TeamDescriptionKey, minion.CardNameList.Split('/').ToList(), null, null));
		}

		/// <summary>
		/// Resolves card data for each name in list order; the found and owned lists are computed
		/// once, when the row is created.
		/// </summary>
		ClientMV.UI.CollectionsScrollData CreateCardBookData(CollectionType type, string name, string displayNameKey, string descriptionKey, List<string> cardNameList, ProgressRewardData rewards, string rewardImage) {
			return new ClientMV.UI.CollectionsScrollData {
				Type = type,
				Name = name,
				DisplayNameKey = displayNameKey,
				TeamDescriptionKey = descriptionKey,
				Rewards = rewards,
				RewardImage = rewardImage,
				CardDataList = cardNameList.Select(x => ClientMV.Data.DB.CardDataRepository.GetCardData(x)).ToList(),
				FindCardNameList = GetFindCardNameList(cardNameList),
				HaveCardNameList = GetHaveCardNameList(cardNameList),
			};
		}

		/// <summary>
		/// Sorts every row's cards in place with the shared sort and recomputes the three reward
		/// flags. Team and season tabs get the plain update. The minion tab gets the minion update
		/// with the first Minion-typed collection's rewards and current owned list, or null if
		/// there is no such collection.
		/// </summary>
		void UpdateCardBook() {
			var dataList = cardBookDataDic[cardBookType];
			foreach (var scrollData in dataList)
				Sort(scrollData.CardDataList, cardBookSortType);
			bool team = HasNotReceivedReward(CollectionType.TeamCard), minion = HasNotReceivedReward(CollectionType.Minion), season = HasNotReceivedReward(CollectionType.SeasonCard);
			if (cardBookType != CollectionType.Minion) {
				new ClientMV.UI.CardBookUI.UpdateCollections { SortType = cardBookSortType, DataList = dataList, HasNotReceivedTeamReward = team, HasNotReceivedMinionReward = minion, HasNotReceivedSeasonReward = season }.Dispatch();
				return;
			}
			var minionData = CollectionDataRepository.CollectionDictionary.Values.FirstOrDefault(x => x.Type == CollectionType.Minion);
			new ClientMV.UI.CardBookUI.UpdateMinionCollections {
				SortType = cardBookSortType,
				DataList = dataList,
				HasNotReceivedTeamReward = team,
				HasNotReceivedMinionReward = minion,
				HasNotReceivedSeasonReward = season,
				MinionRewardData = minionData == null ? null : new ClientMV.UI.CardBookUI.MinionRewardData {
					Name = minionData.Name,
					Rewards = minionData.Rewards,
					HaveCardNameList = GetHaveCardNameList(minionData.CardNameList),
					RewardImage = minionData.CompleteProductImage,
				},
			}.Dispatch();
		}

		/// <summary>
		/// Builds one row for every collection entry, then keeps only team and season rows for the
		/// two popup tabs; rows of other types are dropped.
		/// </summary>
		void InitializeScrollData() {
			List<CollectionsScrollData> dataList = new List<CollectionsScrollData>();
			foreach (var item in CollectionDataRepository.CollectionDictionary.Values) {

				CollectionsScrollData collectionScrollData = new CollectionsScrollData
				{
					Toggle = false,
					Type = item.Type,
					Name = item.Name,
					DisplayNameKey = item.DisplayNameKey,
					TeamDescriptionKey = item.TeamDescriptionKey,
					Rewards = item.Rewards,
					FindCardNameList = GetFindCardNameList(item.CardNameList),
					HaveCardNameList = GetHaveCardNameList(item.CardNameList),
					NewAddCardNameList = GetNewAddedCollectionCardNameList(item.CardNameList),
					RewardImage = item.CompleteProductImage,
				};
				// Card data follows CardNameList order until the first sort.
				collectionScrollData.CardDataList = new List<EvtaRel.Data.CardData>();

				foreach (string cardName in item.CardNameList)
					collectionScrollData.CardDataList.Add(ClientMV.Data.DB.CardDataRepository.GetCardData(cardName));
				dataList.Add(collectionScrollData);
			}
			this.scrollDataDic.Add(CollectionsPopup.CollectionType.Team, dataList.FindAll(x=>x.Type == CollectionType.TeamCard));
			this.scrollDataDic.Add(CollectionsPopup.CollectionType.Season, dataList.FindAll(x=>x.Type == CollectionType.SeasonCard));
		}

		/// <summary>
		/// Keeps names from the repository's found-card set that appear in the list, in set order
		/// rather than collection order.
		/// </summary>
		List<string> GetFindCardNameList(List<string> cardNameList) {
			HashSet<string> findCardSet = CollectionDataRepository.FindedCardSet;
			return findCardSet.Where(x=>cardNameList.Contains(x)).ToList();
		}

		/// <summary>
		/// Static so the static reward checks can call it, which is why it looks up CardModule
		/// itself; a card counts as owned when GetCard returns non-null.
		/// </summary>
		static List<string> GetHaveCardNameList(List<string> cardNameList) {
            CardModule cardModule = GameSystem.FindModule<CardModule>();
            return cardNameList.Where(x => cardModule.GetCard(x) != null).ToList();
        }

		/// <summary>
		/// Names that the red-dot indicator module flags in the card book.
		/// </summary>
		List<string> GetNewAddedCollectionCardNameList(List<string> cardNameList) {
			return cardNameList.Where(x => indicatorModule.GetCardBookIndicatorStatus(x)).ToList();
		}

		void Sort(CollectionsPopup.CollectionType collectionType, SortType sortType) {
			var scrollDataList = scrollDataDic[collectionType];
			foreach (var scrollData in scrollDataList)
				Sort(scrollData.CardDataList, sortType);
		}

		/// <summary>
		/// Each key has fixed tie-breakers; for example, Cost falls back to Rarity and then Name.
		/// None or any unlisted key leaves the list as it is. List.Sort is not stable, so fully
		/// tied cards may change order.
		/// </summary>
		void Sort(List<EvtaRel.Data.CardData> cardDataList, SortType sortType) {
			switch (sortType) {
				case SortType.Name:
					cardDataList.Sort((a, b) => SortComparision(a, b, SortType.Name, SortType.Rarity));
					break;
				case SortType.Rarity:
					cardDataList.Sort((a, b) => SortComparision(a, b, SortType.Rarity, SortType.Name));
					break;
				case SortType.Cost:
					cardDataList.Sort((a, b) => SortComparision(a, b, SortType.Cost, SortType.Rarity, SortType.Name));
					break;
				case SortType.Atk:
					cardDataList.Sort((a, b) => SortComparision(a, b, SortType.Atk, SortType.Rarity, SortType.Name));
					break;
				case SortType.Hp:
					cardDataList.Sort((a, b) => SortComparision(a, b, SortType.Hp, SortType.Rarity, SortType.Name));
					break;
				case SortType.GetTime:
					cardDataList.Sort((a, b) => SortComparision(a, b, SortType.GetTime, SortType.Rarity, SortType.Name));
					break;
			}
		}

		/// <summary>
		/// Compares key by key and stops at the first non-zero result, so later keys only break
		/// ties. Name is ascending by translated alias; rarity, cost, attack, HP and acquire time
		/// are descending.
		/// </summary>
		int SortComparision(EvtaRel.Data.CardData a, EvtaRel.Data.CardData b, params SortType[] sortOrder) {
			int result = 0;
			foreach (var sortType in sortOrder) {
				switch (sortType) {
					case SortType.Name:
						string aName = ClientMV.Data.DB.LocalizationDataRepository.TranslateText(a.currentAliasKey);
						string bName = ClientMV.Data.DB.LocalizationDataRepository.TranslateText(b.currentAliasKey);;
						result = aName.CompareTo(bName);
						break;
					case SortType.Rarity:
						result = b.rarity.CompareTo(a.rarity);
						break;
					case SortType.Cost: {
						int aCost = a.cost;
						int bCost = b.cost;
						result = bCost.CompareTo(aCost);
						break;
					}
					case SortType.Atk: {
						// Attack is compared at level 1 through the enhance table, not as the raw
						// stat.
						int aAtk = EvtaRel.Duel.DuelCalculator.GetCharacterAttackByLevel(a.atk, CardLevelEnhanceDataRepository.EnhanceTable, 1, a.rarity);
						int bAtk = EvtaRel.Duel.DuelCalculator.GetCharacterAttackByLevel(b.atk, CardLevelEnhanceDataRepository.EnhanceTable, 1, b.rarity);
						result = bAtk.CompareTo(aAtk);
						break;
					}
					case SortType.Hp: {
						int aHp = EvtaRel.Duel.DuelCalculator.GetCharacterAttackByLevel(a.hp, CardLevelEnhanceDataRepository.EnhanceTable, 1, a.rarity);
						int bHp = EvtaRel.Duel.DuelCalculator.GetCharacterAttackByLevel(b.hp, CardLevelEnhanceDataRepository.EnhanceTable, 1, b.rarity);
						result = bHp.CompareTo(aHp);
						break;
					}
					case SortType.GetTime: {
						// Unowned cards get time 0, so they sort after owned cards that have a
						// positive time.
						var cardRowA = cardModule.GetCard(a.name);
						var cardRowB = cardModule.GetCard(b.name);
						var aTime = cardRowA == null ? 0L : cardRowA.lastUpdatedAt.RawValue;
						var bTime = cardRowB == null ? 0L : cardRowB.lastUpdatedAt.RawValue;
						result = bTime.CompareTo(aTime); break;
					}
				}

				if (result != 0)
					break;
			}
			return result;
		}
		/// <summary>
		/// True if any collection of any type lists the name.
		/// </summary>
		public static bool IsCharacterInCollection(string cardName) {
			var collectionDictionary = CollectionDataRepository.CollectionDictionary;
			foreach (ClientMV.Data.CollectionData data in collectionDictionary.Values) {
				if (data.CardNameList.Contains(cardName))
					return true;
			}
			return false;
		}
		public static bool HasNotReceivedReward() {
			return HasNotReceivedReward(CollectionType.TeamCard) || HasNotReceivedReward(CollectionType.SeasonCard);
		}
		/// <summary>
		/// Returns true at the first collection of this type with a claimable reward. Without a
		/// progress row, the first threshold is the period, or the max when the period is null;
		/// period 5 with 6 owned cards counts. With a row, IsAcquirable checks the server-recorded
		/// progress instead.
		/// </summary>
		public static bool HasNotReceivedReward(CollectionType type) {
			var serverData = GameSystem.FindModule<ServerDataModule>();
			var collectionDictionary = CollectionDataRepository.CollectionDictionary;
			foreach (var collectionData in collectionDictionary.Values) {
				if (collectionData.Type != type)
					continue;

				List<string> cardNameList = GetHaveCardNameList(collectionData.CardNameList);
				var row = serverData.User.ProgressRewardRow.ReadByKey(collectionData.Name);
				if (row == null) {
					var periodCount = collectionData.Rewards.period ?? collectionData.Rewards.max;
					if (cardNameList.Count >= periodCount)
						return true;
				}
				else {
					if (IsAcquirable(row, collectionData.Rewards))
						return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Claimable when a next threshold exists and progress has reached it; lastReward 10,
		/// period 5 and max 20 give a next threshold of 15, so progress of 15 or more qualifies.
		/// </summary>
		public static bool IsAcquirable(ProgressRewardRow row, ProgressRewardData data) {
			int? nextReward = CalcNextReward(row.lastReward, data);
			return nextReward != null && (nextReward != null && !(nextReward > row.progress));
		}
		/// <summary>
		/// True when the next threshold after lastReward is the max itself; period 5, max 12 and
		/// lastReward 10 give 12, so the result is true. lastReward must be below max, or First
		/// finds no element and throws.
		/// </summary>
		public static bool IsLast(int lastReward, ProgressRewardData data) {
			var rewords = GenerateMultiple(data.period, data.max).Concat(new[] { data.max });
			var result = rewords.First(x => lastReward < x);
			return result == data.max;
		}
		/// <summary>
		/// Returns null once max is reached; otherwise returns the smallest threshold above
		/// lastReward. With period 5 and max 12 the thresholds are 5, 10 and 12, so lastReward 0
		/// gives 5 and lastReward 10 gives 12.
		/// </summary>
		public static int? CalcNextReward(int lastReward, ProgressRewardData data) {
			if (data.max <= lastReward)
				return null;
			var rewards = GenerateMultiple(data.period, data.max).Concat(new[] { data.max });
			return rewards.First(x => lastReward < x);
		}
		/// <summary>
		/// Yields value, 2 × value and so on while below max, so max itself is excluded and callers
		/// append it; a null value yields nothing and leaves max as the only threshold.
		/// </summary>
		public static IEnumerable<int> GenerateMultiple(int? value, int max) {
			if (value != null) {
				int ret = value.Value;
				while (ret < max) {
					yield return ret;
					ret = ret + value.Value;
				}
			}
		}
	}
}
