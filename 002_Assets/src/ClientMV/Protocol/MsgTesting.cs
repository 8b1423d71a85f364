/*
 * Defines the payloads for the Testing_ calls, which deliver purchases, force or reset progress,
 * edit titles, notices and news, and adjust Blitz PVP records. Each outer class groups a nested
 * Arg request and Ret reply, both IJsonMessage, and holds no state itself. Every reply either
 * carries a DocumentPatch or is empty, except the forced timeout reply, which returns one bool.
 * Only some replies assert that the patch is non-null. In the rest, userPatch is stored unchecked
 * and may be null, so callers applying it should test for that.
 */
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public class Testing_DeliverInAppPurchaseData
	{
		public Testing_DeliverInAppPurchaseData() { }

		public class Arg : IJsonMessage
		{
			/// <summary>
			/// Only a product id is sent here, unlike Shop_DeliverInAppPurchaseData, which also
			/// needs a stamp token, a price, a market and currency fields.
			/// </summary>
			public string productId;

			public Arg(string productId)
			{
				this.productId = productId;
				Assert.IsNotNull(productId, "must not be null: productId string");
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
			}
		}
	}

	public class Testing_ForceTimeoutLose
	{
		public Testing_ForceTimeoutLose() { }

		public class Arg: IJsonMessage
		{
			public Arg() {}
		}

		public class Ret : IJsonMessage
		{
			/// <summary>
			/// The reply is a bare flag rather than a DocumentPatch, so a caller has nothing to
			/// apply to the user document from it.
			/// </summary>
			public bool isForceLose;

			public Ret(bool isForceLose)
			{
				this.isForceLose = isForceLose;
			}
		}
	}

	public class Testing_ForceRemoveCardRequest
	{
		public Testing_ForceRemoveCardRequest() { }

		public class Arg : IJsonMessage
		{
			public Arg() { }
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
			}
		}
	}

	public class Testing_ForceResetCardDonationCount
	{
		public Testing_ForceResetCardDonationCount() { }

		public class Arg : IJsonMessage
		{
			public Arg() { }
		}

		public class Ret : IJsonMessage
		{
			/// <summary>
			/// Unlike the three patch replies before it in this file, this constructor does not
			/// assert userPatch, so a null patch is accepted.
			/// </summary>
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
			}
		}
	}

	public class Testing_Block
	{
		public Testing_Block() { }

		public class Arg : IJsonMessage
		{
			/// <summary>
			/// Block and Unblock share the same shape: a required feature name and an empty reply.
			/// </summary>
			public string featureName;

			public Arg(string featureName)
			{
				this.featureName = featureName;
				Assert.IsNotNull(featureName, "must not be null: featureName string");
			}
		}

		public class Ret : IJsonMessage
		{
			public Ret() { }
		}
	}

	public class Testing_Unblock
	{
		public Testing_Unblock() { }

		public class Arg : IJsonMessage
		{
			public string featureName;

			public Arg(string featureName)
			{
				this.featureName = featureName;
				Assert.IsNotNull(featureName, "must not be null: featureName string");
			}
		}

		public class Ret : IJsonMessage
		{
			public Ret() { }
		}
	}

	public class Testing_ForceRefreshShop
	{
		public Testing_ForceRefreshShop() { }

		public class Arg : IJsonMessage
		{
			public Arg() { }
		}

		public class Ret : IJsonMessage
		{
			/// <summary>
			/// The shop refresh reply asserts its patch, matching the Shop_Refresh reply.
			/// </summary>
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
			}
		}
	}

	public class Testing_ClearShopPurchaseRecord
	{
		public Testing_ClearShopPurchaseRecord() { }

		public class Arg : IJsonMessage
		{
			/// <summary>
			/// itemName is asserted non-null; an empty string still passes.
			/// </summary>
			public string itemName;

			public Arg(string itemName)
			{
				this.itemName = itemName;
				Assert.IsNotNull(itemName, "must not be null: itemName string");
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
			}
		}
	}

	public class Testing_ClearCardGrind
	{
		public Testing_ClearCardGrind() { }

		public class Arg : IJsonMessage
		{
			public Arg() { }
		}

		public class Ret : IJsonMessage
		{
			/// <summary>
			/// This patch is not asserted, so null is accepted, as in every reply from here on
			/// except the Blitz PVP win, lose and duel drop replies.
			/// </summary>
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
			}
		}
	}

	public class Testing_ResetEventStage
	{
		public Testing_ResetEventStage() { }

		public class Arg : IJsonMessage
		{
			/// <summary>
			/// eventStageId is the only input to the reset and is required; the event quest reset
			/// below takes no input at all.
			/// </summary>
			public string eventStageId;

			public Arg(string eventStageId)
			{
				this.eventStageId = eventStageId;
				Assert.IsNotNull(eventStageId, "must not be null: eventStageId string");
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
			}
		}
	}

	public class Testing_ResetEventQuest
	{
		public Testing_ResetEventQuest() { }

		public class Arg : IJsonMessage
		{
			public Arg() { }
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
			}
		}
	}

	public class Testing_AddTemplateLocalizedMsg
	{
		public Testing_AddTemplateLocalizedMsg() { }

		public class Arg : IJsonMessage
		{
			/// <summary>
			/// A plain int id with no check, so zero and negative ids are passed as given. The
			/// remove call uses the same field.
			/// </summary>
			public int msgId;

			public Arg(int msgId)
			{
				this.msgId = msgId;
			}
		}

		public class Ret : IJsonMessage
		{
			public Ret() { }
		}
	}

	public class Testing_RemoveLocalizedMsg
	{
		public Testing_RemoveLocalizedMsg() { }

		public class Arg : IJsonMessage
		{
			public int msgId;

			public Arg(int msgId)
			{
				this.msgId = msgId;
			}
		}

		public class Ret : IJsonMessage
		{
			public Ret() { }
		}
	}

	public class Testing_AddEventNews
	{
		public Testing_AddEventNews() { }

		public class Arg : IJsonMessage
		{
			public string eventStageGroupId;
			public string tableKey;
			public int titleId;
			public int contentId;

			/// <summary>
			/// Both string keys are asserted, but the two int ids are not, so any values reach the
			/// receiver.
			/// </summary>
			public Arg(string eventStageGroupId, string tableKey, int titleId, int contentId)
			{
				this.eventStageGroupId = eventStageGroupId;
				this.tableKey = tableKey;
				this.titleId = titleId;
				this.contentId = contentId;
				Assert.IsNotNull(eventStageGroupId, "must not be null: eventStageGroupId string");
				Assert.IsNotNull(tableKey, "must not be null: tableKey string");
			}
		}

		public class Ret : IJsonMessage
		{
			public Ret() { }
		}
	}

	public class Testing_RemoveEventNews
	{
		public Testing_RemoveEventNews() { }

		public class Arg : IJsonMessage
		{
			/// <summary>
			/// News is removed by tableKey alone, the same key that Testing_AddEventNews sends.
			/// </summary>
			public string tableKey;

			public Arg(string tableKey)
			{
				this.tableKey = tableKey;
				Assert.IsNotNull(tableKey, "must not be null: tableKey string");
			}
		}

		public class Ret : IJsonMessage
		{
			public Ret() { }
		}
	}

	public class Testing_AddLiveNotice
	{
		public Testing_AddLiveNotice() { }

		public class Arg : IJsonMessage
		{
			public string koKR;
			public Timestamp targetTime;

			/// <summary>
			/// The notice text is the only asserted field; targetTime is stored without a check.
			/// </summary>
			public Arg(string koKR, Timestamp targetTime)
			{
				this.koKR = koKR;
				this.targetTime = targetTime;
				Assert.IsNotNull(koKR, "must not be null: koKR string");
			}
		}

		public class Ret : IJsonMessage
		{
			public Ret() { }
		}
	}

	public class Testing_TriggerLiveNotice
	{
		public Testing_TriggerLiveNotice() { }

		public class Arg : IJsonMessage
		{
			/// <summary>
			/// There is no payload in either direction, so the call is identified by its type
			/// alone.
			/// </summary>
			public Arg() { }
		}

		public class Ret : IJsonMessage
		{
			public Ret() { }
		}
	}

	public class Testing_AddDailyMissionObjectiveCount
	{
		public Testing_AddDailyMissionObjectiveCount() { }

		public class Arg : IJsonMessage
		{
			public string missionName;
			public int count;

			/// <summary>
			/// missionName is required, while count is passed through without a range check.
			/// </summary>
			public Arg(string missionName, int count)
			{
				this.missionName = missionName;
				this.count = count;
				Assert.IsNotNull(missionName, "must not be null: missionName string");
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
			}
		}
	}

	public class Testing_AddQuestObjectiveCount
	{
		public Testing_AddQuestObjectiveCount() { }

		public class Arg : IJsonMessage
		{
			public string groupName;
			public string questName;
			public ObjectiveType objectiveType;
			public string objectiveTarget;
			public int count;

			/// <summary>
			/// Only groupName and questName are asserted. objectiveTarget may be null, and
			/// objectiveType and count are not checked.
			/// </summary>
			public Arg(string groupName, string questName, ObjectiveType objectiveType, string objectiveTarget, int count)
			{
				this.groupName = groupName;
				this.questName = questName;
				this.objectiveType = objectiveType;
				this.objectiveTarget = objectiveTarget;
				this.count = count;
				Assert.IsNotNull(groupName, "must not be null: groupName string");
				Assert.IsNotNull(questName, "must not be null: questName string");
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
			}
		}
	}

	public class Testing_CompleteQuest
	{
		public Testing_CompleteQuest() { }

		public class Arg : IJsonMessage
		{
			public string groupName;
			public string questName;

			/// <summary>
			/// Both names are required here, but unlike the objective count call there is no
			/// objective or count.
			/// </summary>
			public Arg(string groupName, string questName)
			{
				this.groupName = groupName;
				this.questName = questName;
				Assert.IsNotNull(groupName, "must not be null: groupName string");
				Assert.IsNotNull(questName, "must not be null: questName string");
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
			}
		}
	}

	public class Testing_ResetAttendance
	{
		public Testing_ResetAttendance() { }

		public class Arg : IJsonMessage
		{
			public bool all;

			/// <summary>
			/// A single flag with no default value, so every caller must choose it explicitly.
			/// </summary>
			public Arg(bool all)
			{
				this.all = all;
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
			}
		}
	}

	public class Testing_AddAttendance
	{
		public Testing_AddAttendance() { }

		public class Arg : IJsonMessage
		{
			public int count;

			/// <summary>
			/// count is taken as given, so zero or a negative count is not rejected here.
			/// </summary>
			public Arg(int count)
			{
				this.count = count;
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
			}
		}
	}

	public class Testing_ResetRecentMatch
	{
		public Testing_ResetRecentMatch() { }

		public class Arg : IJsonMessage
		{
			public Arg() { }
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
			}
		}
	}

	public class Testing_EnforceSetGuildLevelAndExp
	{
		public Testing_EnforceSetGuildLevelAndExp() { }

		public class Arg : IJsonMessage
		{
			public int level;
			public int exp;

			/// <summary>
			/// level and exp are sent together in one request. Neither is range-checked, and the
			/// reply is empty rather than a patch.
			/// </summary>
			public Arg(int level, int exp)
			{
				this.level = level;
				this.exp = exp;
			}
		}

		public class Ret : IJsonMessage
		{
			public Ret() { }
		}
	}

	public class Testing_SetDailyCardDonationCount
	{
		public Testing_SetDailyCardDonationCount() { }

		public class Arg : IJsonMessage
		{
			public int count;

			public Arg(int count)
			{
				this.count = count;
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
			}
		}
	}

	public class Testing_ForceReceiveDailyReward
	{
		public Testing_ForceReceiveDailyReward() { }

		public class Arg : IJsonMessage
		{
			public Arg() { }
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
			}
		}
	}

	public class Testing_ForceDummyUserJoinGuild
	{
		public Testing_ForceDummyUserJoinGuild() { }

		public class Arg : IJsonMessage
		{
			public int count;

			/// <summary>
			/// The number of users goes unchecked, and the reply is empty.
			/// </summary>
			public Arg(int count)
			{
				this.count = count;
			}
		}

		public class Ret : IJsonMessage
		{
			public Ret() { }
		}
	}

	public class Testing_SendMail
	{
		public Testing_SendMail() { }

		public class Arg : IJsonMessage
		{
			public string productType;
			public string productName;
			public int productCount;

			/// <summary>
			/// productType and productName are asserted, but productCount is not, so a zero or
			/// negative count is passed through.
			/// </summary>
			public Arg(string productType, string productName, int productCount)
			{
				this.productType = productType;
				this.productName = productName;
				this.productCount = productCount;
				Assert.IsNotNull(productType, "must not be null: productType string");
				Assert.IsNotNull(productName, "must not be null: productName string");
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
			}
		}
	}

	public class Testing_ForceResetInfinity
	{
		public Testing_ForceResetInfinity() { }

		public class Arg : IJsonMessage
		{
			public Arg() { }
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
			}
		}
	}

	public class Testing_AddTitle
	{
		public Testing_AddTitle() { }

		public class Arg : IJsonMessage
		{
			public TitleName titleName;

			/// <summary>
			/// TitleName is asserted non-null. Testing_RemoveTitle sends the same field with the
			/// same check, while Testing_AddAllTitle sends nothing.
			/// </summary>
			public Arg(TitleName titleName)
			{
				this.titleName = titleName;
				Assert.IsNotNull(titleName, "must not be null: titleName TitleName");
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
			}
		}
	}

	public class Testing_AddAllTitle
	{
		public Testing_AddAllTitle() { }

		public class Arg : IJsonMessage
		{
			public Arg() { }
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
			}
		}
	}

	public class Testing_RemoveTitle
	{
		public Testing_RemoveTitle() { }

		public class Arg : IJsonMessage
		{
			public TitleName titleName;

			public Arg(TitleName titleName)
			{
				this.titleName = titleName;
				Assert.IsNotNull(titleName, "must not be null: titleName TitleName");
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
			}
		}
	}

	public class Testing_IncreaseBlitzPVPWin
	{
		public Testing_IncreaseBlitzPVPWin() { }

		public class Arg : IJsonMessage
		{
			public Arg() { }
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			/// <summary>
			/// The win and lose replies assert userPatch, while the clear and tier replies below
			/// them do not.
			/// </summary>
			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
			}
		}
	}

	public class Testing_IncreaseBlitzPVPLose
	{
		public Testing_IncreaseBlitzPVPLose() { }

		public class Arg : IJsonMessage
		{
			public Arg() { }
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
			}
		}
	}

	public class Testing_ClearBlitzPVPRecord
	{
		public Testing_ClearBlitzPVPRecord() { }

		public class Arg : IJsonMessage
		{
			public Arg() { }
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
			}
		}
	}

	public class Testing_SetBlitzPVPTier
	{
		public Testing_SetBlitzPVPTier() { }

		public class Arg : IJsonMessage
		{
			public string tier;
			public int tierScore;

			/// <summary>
			/// tier is a free string that is asserted non-null; its score is a separate int that is
			/// not checked.
			/// </summary>
			public Arg(string tier, int tierScore)
			{
				this.tier = tier;
				this.tierScore = tierScore;
				Assert.IsNotNull(tier, "must not be null: tier string");
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
			}
		}
	}

	public class Testing_ResetDuelDropReward
	{
		public Testing_ResetDuelDropReward() { }

		public class Arg : IJsonMessage
		{
			public string duelType;

			/// <summary>
			/// duelType is sent as a string rather than an enum type and is asserted non-null.
			/// </summary>
			public Arg(string duelType)
			{
				this.duelType = duelType;
				Assert.IsNotNull(duelType, "must not be null: duelType string");
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;

			/// <summary>
			/// As in every constructor in these files, the field is assigned before the assertion
			/// runs.
			/// </summary>
			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
			}
		}
	}
}
