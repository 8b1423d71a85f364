using System;
using System.Collections.Generic;
using System.Linq;
using Melvezo;
using ClientMV.Data;
using ClientMV.Protocol;
using EvtaRel;
using SELRINOR.Network;

namespace ClientMV
{
	using static ClientMV.Data.DB;
	/// <summary>
	/// 카드 처리를 담당하는 모듈
	/// </summary>
	class CardModule : Module
	{
		/// <summary>
		/// 획득 가능한 스테이지 ID들을 구한다.
		/// </summary>
		public class GetAcquirableStageIdList : QueryBase
		{
			/// <summary>
			/// 검색을 위한 카드 이름.
			/// </summary>
			public string CardName;

			/// <summary>
			/// 획득 가능한 스테이지 ID 목록.
			/// </summary>
			[QueryReply]
			public List<int> AcquirableStageIdList;
		}

		/// <summary>
		/// 카드 리스트 업데이트가 완료됐을 떄 보내지는 메시지
		/// </summary>
		public class UpdateCardList : MessageBase
		{
		}

		/// <summary>
		/// 카드의 레벨 쿼리.
		/// </summary>
		public class GetCardLevel : QueryBase
		{
			/// <summary>
			/// 검색을 위한 카드 이름.
			/// </summary>
			public string CardName;

			/// <summary>
			/// 레벨.
			/// </summary>
			[QueryReply]
			public int Level = 1;
		}

		/// <summary>
		/// 새로운 카드 쿼리
		/// </summary>
		public class GetNewCard : QueryBase
		{
			/// <summary>
			/// 검색을 위한 카드 이름.
			/// </summary>
			public string CardName;
		}

		/// <summary>
		/// 유저가 가진 카드 인지 쿼리
		/// </summary>
		public class IsMyCard : QueryBase
		{
			/// <summary>
			/// 검색을 위한 카드 이름.
			/// </summary>
			public string CardName;
		}

		#region Injection

		/// <summary>
		/// All card reads go through this injected module's User data.
		/// </summary>
		[Injection]
		ServerDataModule serverData; // 서버에서 얻는 회원 데이터 모듈

		#endregion

		/// <summary>
		/// 모든 카드 목록.
		/// </summary>
		public IEnumerable<CardRow> GetAllCards()
		{
			return serverData.User.Card.ReadAll();
		}

		/// <summary>
		/// 카드의 정보를 얻는다.
		/// </summary>
		/// <returns>카드의 정보</returns>
		public CardRow GetCard(CardName cardName)
		{
			return serverData.User.Card.ReadByKey(cardName);
		}

		/// <summary>
		/// Slanging: Overloading
		/// </summary>
		public CardRow GetCard(string cardName)
		{
			// The string overloads convert the raw name to the CardName enum before the key
			// lookup.
			return serverData.User.Card.ReadByKey(EnumImpl<CardName>.FromRawValue(cardName));
		}

		/// <summary>
		/// 모든 본 카드의 목록
		/// </summary>
		public IEnumerable<SeenCardRow> GetAllSeenCards()
		{
			return serverData.User.SeenCard.ReadAll();
		}

		/// <summary>
		/// 본 카드의 정보를 얻는다.
		/// </summary>
		/// <returns>카드의 정보</returns>
		public SeenCardRow GetSeenCard(CardName cardName)
		{
			return serverData.User.SeenCard.ReadByKey(cardName);
		}

		/// <summary>
		/// Slanging: Overloading
		/// </summary>
		public SeenCardRow GetSeenCard(string cardName)
		{
			return serverData.User.SeenCard.ReadByKey(EnumImpl<CardName>.FromRawValue(cardName));
		}

		/// <summary>
		/// 새로운 카드인가? 서버에 패킷을 보내지 않고 클라에서만 체크 해서 결과를 리턴
		/// </summary>
		public bool IsNewCard(CardRow card)
		{
			// Client-side rule: a card is new when it has no extra copies and its row has not been
			// updated since creation.
			return card.extra == 0 && (card.firstCreatedAt == card.lastUpdatedAt);

		}

		/// <summary>
		/// Slanging: Overloading
		/// </summary>
		public bool IsNewCard(string cardName)
		{
			CardRow card = GetCard(cardName);

			// An unowned card is never new.
			if (card == null) return false;
			
			return card.extra == 0 && (card.firstCreatedAt == card.lastUpdatedAt);

		}

		/// <summary>
		/// Success passes the server's rewardExp to the caller. Failure calls fail before logging,
		/// and no user patch is applied here.
		/// </summary>
		public void LevelUp(string cardName, Action<int> success, Action fail)
		{
			var rpc = GameSystem.FindModule<RPCModule>();

			rpc.Card.LevelUpAsync(
				EnumImpl<CardName>.FromRawValue(cardName),
				result =>
				{
					int rewardExp = result.rewardExp;
					success(rewardExp);
				},
				result =>
				{
					fail();
					Trace.Error("LevelUpAsync is Failed:" + result.msg);
				}
			);
		}

		public void GrindCard(CardName cardName, Action success)
		{
			var rpc = GameSystem.FindModule<RPCModule>();

			rpc.Card.GrindReworkedAsync(
				cardName,
				result =>
				{
					// Failure only logs, so success is not called and the caller gets no signal.
					success();
				},result =>
			{
				
				Trace.Error("GrindReworkedAsync is Failed:" + result.msg);
			});
		}
		public void GrindMaxLevelCard(CardName cardName, int count, Action success)
		{
			var rpc = GameSystem.FindModule<RPCModule>();

			rpc.Card.GrindMaxLevelAsync(
				cardName,
				count,
				result =>
				{
					success();
				}, result =>
				{

					Trace.Error("GrindReworkedAsync is Failed:" + result.msg);
				});
		}

		/// <summary>
		/// 유저가 처음으로 본 카드를 등록함.
		/// </summary>
		/// <param name="cardNames">본 카드의 이름들</param>
		/// <param name="success">성공했을 떄 실행될 델리게이트</param>
		public void AddSeenCard(List<string> cardNames, Action success = null)
		{
			// Without user data this returns without calling success.
			if (serverData.User == null)
			{
				return;
			}

			// Names are de-duplicated, then only cards neither owned nor already seen are sent.
			var distinctNames = cardNames.Distinct();
			var cardNamesForMsg = distinctNames.Select<string, CardName>(EnumImpl<CardName>.FromRawValue);

			var filteredcardNames = cardNamesForMsg.ToList().Where((x) =>
			{
				return serverData.User.Card.ReadByKey(x) == null && serverData.User.SeenCard.ReadByKey(x) == null;
			}).ToList();

			// When nothing is left, no request is sent and success is not called.
			if (filteredcardNames.Any() == false) return;

			var rpc = GameSystem.FindModule<RPCModule>();

			rpc.Card.AddSeenAsync(
				filteredcardNames,
				result =>
				{
					if (success != null)
						success();
				},
				result =>
				{
					Trace.Error("AddSeenAsync is Failed:" + result.msg);
				}
			);
		}

		/// <summary>
		/// 획득 가능한 스테이지 ID 쿼리에 대한 핸들러.
		/// </summary>
		/// <returns><c>true</c>, if stage identifier list was gotten, <c>false</c> otherwise.</returns>
		/// <param name="query">쿼리.</param>
		[Handler]
		bool Handler(GetAcquirableStageIdList query)
		{
			// 인수 유효성 검사.
			if (query.CardName.IsNullOrEmpty())
			{
				return false;
			}

			// 변수 생성.
			string cardName = query.CardName;
			// Keyed by stage ID. Campaign and special mission IDs must not overlap, because
			// Dictionary.Add throws on a duplicate key.
			var acquirableStageDataTable = new Dictionary<int, StageDataBase>();

			// 해당 보상에 대상 카드가 포함됐는지 확인하는 함수.
			Func<string, string, bool> isCardRewardExist = (rewardName, rewardCardName) =>
			{
				var rewardList = RewardDataRepository.GetAvilableRewardList(rewardName);

				if (rewardList != null)
				{
					foreach (var reward in rewardList)
					{
						if (reward.Type == ProductType.Card && reward.Name == rewardCardName)
						{
							return true;
						}
					}
				}

				return false;
			};

			// 대상 스테이지를 찾는 함수.
			Action<StageDataBase[]> getStages = (stageDataArray) => {
				// IsShowMessage is false so the unlock checks run without showing messages.
				var availableProgressQuery = new UnlockMessage.IsAvailableProgressQuery () { IsShowMessage = false };

				foreach (var stage in stageDataArray)
				{
					if (stage is CampaignStageData)
					{
						// Only cleared stages count as places to acquire the card.
						if (CampaignStageDataManager.GetStageClearStateFromUserDocument (stage.ID) == Data.StageState.NotCleared) 
						{
							continue;
						}
					}
					else if (stage is SpecialMissionData)
					{
						if (SpecialMissionDataManager.GetStageClearStateFromUserDocument (stage.ID) == Data.StageState.NotCleared) 
						{
							continue;
						}

						var chapterNumber = SpecialMissionDataManager.GetChapterNumberByID (stage.ID);
						var difficulty = SpecialMissionDataManager.GetStageDifficultyByID (stage.ID);


						// Hard special missions also need the "SpecialMissionHard{chapter}"
						// progress unlocked. A stage is skipped only when the query succeeds and
						// reports it unavailable.
						if (difficulty == StageDifficulty.Hard) {
							availableProgressQuery.Progress = string.Format ("SpecialMissionHard{0}", chapterNumber);

							if (availableProgressQuery.Query (null) && availableProgressQuery.IsAvailable == false) {
								continue;
							}
						}
					}

					// 반복 승리 보상에 카드가 포함됐는가?
					if (isCardRewardExist (stage.RepeatWinReward, cardName))
					{
						acquirableStageDataTable.Add (stage.ID, stage);
					}
				}
			};

			// 캠페인, 스페셜 스테이지에서 대상을 찾음.
			var campaignStageArray = CampaignStageDataManager.stageDataTable.Values
				.Cast<StageDataBase>()
				.ToArray();
			getStages (campaignStageArray);

			var specailMissionStageArray = SpecialMissionDataManager.MissionDataTable.Values
				.Cast<StageDataBase>()
				.ToArray();
			getStages (specailMissionStageArray);

			// 찾은 대상을 반환.
			if (acquirableStageDataTable.Count > 0)
			{
				// IDs are returned in ascending order. When nothing matches, the list is empty
				// rather than null.
				query.AcquirableStageIdList = acquirableStageDataTable.Keys
					.OrderBy(x => x)
					.ToList();
			}
			else
			{
				query.AcquirableStageIdList = new List<int>();
			}

			return true;
		}

		/// <summary>
		/// 요청한 카드의 레벨을 쿼리한다.
		/// </summary>
		[Handler]
		bool Handler(GetCardLevel msg)
		{
			CardRow card = GetCard(msg.CardName);

			if (card != null)
			{
				// An unowned card leaves Level at its default of 1.
				msg.Level = card.level;
			}

			return true;
		}


		/// <summary>
		/// Get New Card Handler
		/// </summary>
		[Handler]
		bool Handler(GetNewCard msg)
		{
			// The handler's return value carries the answer, and an unowned card yields false.
			return IsNewCard(msg.CardName);
		}

		/// <summary>
		/// 해당 카드를 보유했는 지 체크
		/// </summary>
		[Handler]
		bool Handler(IsMyCard msg)
		{
			CardRow card = GetCard(msg.CardName);

			return !(card == null);
		}
		
		public List<string> RemoveNewCards = new List<string>();
	}
}
