/*
 * Builds the client-side replica of a single user document, the largest of these documents. The
 * constructor creates fifty table accessors, one per readonly field, and then registers each one
 * with ClientDocumentBase under its own numeric table id. Every accessor receives the same
 * replication callback that the base constructor gets, and each instance builds its own
 * DatabaseMetadata. The accessors come in four shapes: singular, plural without a key, plural
 * keyed by a second type argument, and deque. Adding a table means declaring a field, constructing
 * it in the first block and registering it in the second.
 */
using System;
using DrasaBex.Client;

namespace ClientMV.Protocol
{
	/// <summary>
	/// Every public field is readonly, so the accessors can only be set in this constructor and
	/// stay fixed for the document's lifetime.
	/// </summary>
	public class UserDocument : ClientDocumentBase
	{
		/// <summary>
		/// アカウント (TableRowBase)
		/// </summary>
		public readonly	ClientDocumentSingularTableAccessor<AccountRow>	Account;

		/// <summary>
		/// LoginTime (TableRowBase)
		/// </summary>
		public readonly	ClientDocumentSingularTableAccessor<LoginTimeRow>	LoginTime;

		/// <summary>
		/// レベルと経験値 (TableRowBase)
		/// </summary>
		public readonly	ClientDocumentSingularTableAccessor<LevelAndExpRow>	LevelAndExp;

		/// <summary>
		/// お金 (キー: EvtaRel.MoneyType)(テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<MoneyRow, EvtaRel.MoneyType>	Money;

		/// <summary>
		/// カード (キー: EvtaRel.CardName)(テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<CardRow, EvtaRel.CardName>	Card;

		/// <summary>
		/// CardRework (テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<CardReworkRow, EvtaRel.CardName>	CardRework;

		/// <summary>
		/// 称号 (キー: EvtaRel.TitleName)(テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<TitleRow, EvtaRel.TitleName>	Title;

		/// <summary>
		/// リーダー (キー: EvtaRel.LeaderName)(テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<LeaderRow, EvtaRel.LeaderName>	Leader;

		/// <summary>
		/// (Key:BattleMode)(テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<LastPlayDeckRow, string>	LastPlayDeck;

		/// <summary>
		/// デッキ (テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableAccessor<DeckRow>	Deck;

		/// <summary>
		/// デッキ構成 (TableRowBase)
		/// </summary>
		public readonly	ClientDocumentSingularTableAccessor<DeckStructureRow>	DeckStructure;

		/// <summary>
		/// ステージ (キー: EvtaRel.StageType)(テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<StageRow, EvtaRel.StageType>	Stage;

		/// <summary>
		/// トライアル (TableRowBase)
		/// </summary>
		public readonly	ClientDocumentSingularTableAccessor<TrialRow>	Trial;

		/// <summary>
		/// ショップ (キー: ShopType.ToString())(テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<ShopRow, string>	Shop;

		/// <summary>
		/// ショップ (キー: ShopItemId.ToString())(テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<ShopItemRow, string>	ShopItem;

		/// <summary>
		/// フレンドリクエスト (キー: FriendUserId)(テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<FriendRequestRow, long>	FriendRequest;

		/// <summary>
		/// フレンド (キー: FriendUserId)(テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<FriendRow, long>	Friend;

		/// <summary>
		/// シーズン成績
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<SeasonRecordRow, string>	SeasonRecord;

		/// <summary>
		/// ブースターチケット (テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableAccessor<BoosterTicketRow>	BoosterTicket;

		/// <summary>
		/// カードリクエスト (TableRowBase)
		/// </summary>
		public readonly	ClientDocumentSingularTableAccessor<CardRequestRow>	CardRequest;

		/// <summary>
		/// カードリクエスト (TableRowBase)
		/// </summary>
		public readonly	ClientDocumentSingularTableAccessor<CardRequestDateRow>	CardRequestDate;

		/// <summary>
		/// メール (テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableAccessor<MailRow>	Mail;

		/// <summary>
		/// 購入レシート (テーブルは DequeTableBase)
		/// </summary>
		public readonly	ClientDocumentDequeTableAccessor<ReceiptRow>	Receipt;

		/// <summary>
		/// GuildDailyStorage (TableRowBase)
		/// </summary>
		public readonly	ClientDocumentSingularTableAccessor<GuildDailyStorageRow>	GuildDailyStorage;

		/// <summary>
		/// チャレンジ総回数/勝利回数 (TableRowBase)
		/// </summary>
		public readonly	ClientDocumentSingularTableAccessor<ChallengeDailyStorageRow>	ChallengeDailyStorage;

		/// <summary>
		/// デイリーミッション (キー: Key. MD5(Type + '\0' + Info))(テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<DailyMissionRow, string>	DailyMission;

		/// <summary>
		/// チャレンジ (TableRowBase)
		/// </summary>
		public readonly	ClientDocumentSingularTableAccessor<ChallengeRow>	Challenge;

		/// <summary>
		/// チャレンジ成績 (キー: ChallengeMode.ToString())(テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<ChallengeSeasonRecordRow, string>	ChallengeSeasonRecord;

		/// <summary>
		/// ログイン報酬 (キー: AttendanceRewardType)(テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<AttendanceRewardRow, EvtaRel.AttendanceRewardType>	AttendanceReward;

		/// <summary>
		/// クエスト挑戦履歴 (キー: NormalQuest)(テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<StageHistoryRow, string>	StageHistory;

		/// <summary>
		/// PlayerPrefs (TableRowBase)
		/// </summary>
		public readonly	ClientDocumentSingularTableAccessor<PlayerPrefsRow>	PlayerPrefs;

		/// <summary>
		/// プログレス報酬受取情報 (キー: ProgressId)(テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<ProgressRewardRow, string>	ProgressRewardRow;

		/// <summary>
		/// 既出カード (キー: EvtaRel.CardName)(テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<SeenCardRow, EvtaRel.CardName>	SeenCard;

		/// <summary>
		/// 実績報酬受取情報 (キー: AchievementId)(テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<AchievementRecordRow, string>	AchievementRecord;

		/// <summary>
		/// クエスト (キー: EvtaRel.QuestKey)(テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<QuestRow, EvtaRel.QuestKey>	Quest;

		/// <summary>
		/// 特別クエスト挑戦中か (TableRowBase)
		/// </summary>
		public readonly	ClientDocumentSingularTableAccessor<PlayingEventStageRow>	PlayingEventStage;

		/// <summary>
		/// 特別クエスト挑戦履歴 (キー: EventId + StageId)(テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<EventStageRecordRow, string>	EventStageRecord;

		/// <summary>
		/// CouponHistory (キー: CouponId)(テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<CouponHistoryRow, string>	CouponHistory;

		/// <summary>
		/// EventFlag (TableRowBase)
		/// </summary>
		public readonly	ClientDocumentSingularTableAccessor<EventFlagRow>	EventFlag;

		/// <summary>
		/// デイリー報酬受取最終日 (TableRowBase)
		/// </summary>
		public readonly	ClientDocumentSingularTableAccessor<DailyRewardRow>	DailyReward;

		/// <summary>
		/// カード寄付履歴 (TableRowBase)
		/// </summary>
		public readonly	ClientDocumentSingularTableAccessor<CardDonationHistoryRow>	CardDonationHistory;

		/// <summary>
		/// LastPlayTime (TableRowBase)
		/// </summary>
		public readonly	ClientDocumentSingularTableAccessor<LastPlayTimeRow>	LastPlayTime;

		/// <summary>
		/// カードボックス: 有効ソート情報一覧 (キー: カードボックス番号)(テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<CardBoxRow, string>	CardBox;

		/// <summary>
		/// 特別なデッキ (キー: DeckType)(テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<SpecificDeckRow, EvtaRel.DeckType>	SpecificDeck;

		/// <summary>
		/// 無限の王国 (TableRowBase)
		/// </summary>
		public readonly	ClientDocumentSingularTableAccessor<InfinityRow>	Infinity;

		/// <summary>
		/// 入場チケット利用情報 (TableRowBase)
		/// </summary>
		public readonly	ClientDocumentSingularTableAccessor<EntranceTicketDateRow>	EntranceTicketDate;

		/// <summary>
		/// ランダムマッチ衝突時ドロップ報酬 (テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<DuelDropRewardRow, string>	DuelDropReward;

		/// <summary>
		/// 殲滅戦 (TableRowBase)
		/// </summary>
		public readonly	ClientDocumentSingularTableAccessor<EliminationRow>	Elimination;

		/// <summary>
		/// 殲滅戦成績 (キー: EliminationDifficulty)(テーブルは PluralTableBase)
		/// </summary>
		public readonly	ClientDocumentPluralTableWithKeyAccessor<EliminationSeasonRecordRow, string>	EliminationSeasonRecord;

		/// <summary>
		/// 블리츠 공략 (TableRowBase)
		/// </summary>
		public readonly	ClientDocumentSingularTableAccessor<BlitzTrialRow>	BlitzTrial;

		/// <summary>
		/// docId and callback go straight to ClientDocumentBase. The callback is also passed to
		/// each of the fifty accessors, and a new DatabaseMetadata is created for every instance
		/// instead of being shared.
		/// </summary>
		public UserDocument(long docId, IDatabaseReplicationClientCallback callback) : base(docId, callback, new DatabaseMetadata())
		{
			// All construction happens before any RegisterTable call so that every field already
			// holds its accessor. Registering first would hand RegisterTable a null field.
			Account							= new ClientDocumentSingularTableAccessor<AccountRow>(				callback);
			LoginTime						= new ClientDocumentSingularTableAccessor<LoginTimeRow>(			callback);
			LevelAndExp						= new ClientDocumentSingularTableAccessor<LevelAndExpRow>(			callback);
			// The row and key types appear both in the field declaration and in this constructor
			// call, so changing a key type means editing both places.
			Money							= new ClientDocumentPluralTableWithKeyAccessor<MoneyRow, EvtaRel.MoneyType>(							callback);
			// Card, CardRework and SeenCard all use EvtaRel.CardName as their key type, so the
			// same card value can be used as a key in each of them.
			Card							= new ClientDocumentPluralTableWithKeyAccessor<CardRow, EvtaRel.CardName>(							callback);
			CardRework						= new ClientDocumentPluralTableWithKeyAccessor<CardReworkRow, EvtaRel.CardName>(							callback);
			Title							= new ClientDocumentPluralTableWithKeyAccessor<TitleRow, EvtaRel.TitleName>(							callback);
			Leader							= new ClientDocumentPluralTableWithKeyAccessor<LeaderRow, EvtaRel.LeaderName>(							callback);
			// LastPlayDeck takes a string key, so whatever battle mode value its field comment
			// refers to has to be passed in string form.
			LastPlayDeck					= new ClientDocumentPluralTableWithKeyAccessor<LastPlayDeckRow, string>(							callback);
			// Deck uses the unkeyed plural accessor and takes only the row type. BoosterTicket and
			// Mail are the other two accessors of this kind.
			Deck							= new ClientDocumentPluralTableAccessor<DeckRow>(					callback);
			// DeckStructure is a singular accessor with its own id, separate from the plural Deck
			// accessor.
			DeckStructure					= new ClientDocumentSingularTableAccessor<DeckStructureRow>(		callback);
			Stage							= new ClientDocumentPluralTableWithKeyAccessor<StageRow, EvtaRel.StageType>(							callback);
			Trial							= new ClientDocumentSingularTableAccessor<TrialRow>(				callback);
			// Shop and ShopItem take string keys, so a type or id value has to be converted to the
			// same string form every time it is used as a key.
			Shop							= new ClientDocumentPluralTableWithKeyAccessor<ShopRow, string>(							callback);
			ShopItem						= new ClientDocumentPluralTableWithKeyAccessor<ShopItemRow, string>(							callback);
			// FriendRequest and Friend are both keyed by long, so the same user id value can be
			// used as a key for either table.
			FriendRequest					= new ClientDocumentPluralTableWithKeyAccessor<FriendRequestRow, long>(							callback);
			Friend							= new ClientDocumentPluralTableWithKeyAccessor<FriendRow, long>(									callback);
			// SeasonRecord's field comment names no key, but the code fixes its key type as
			// string.
			SeasonRecord					= new ClientDocumentPluralTableWithKeyAccessor<SeasonRecordRow, string>(							callback);
			BoosterTicket					= new ClientDocumentPluralTableAccessor<BoosterTicketRow>(									callback);
			// CardRequest and CardRequestDate are separate singular accessors with separate ids,
			// even though both field comments carry the same label.
			CardRequest						= new ClientDocumentSingularTableAccessor<CardRequestRow>(							callback);
			CardRequestDate					= new ClientDocumentSingularTableAccessor<CardRequestDateRow>(				callback);
			Mail							= new ClientDocumentPluralTableAccessor<MailRow>(							callback);
			// Receipt is one of two deque accessors across these documents; the other is
			// GuildDocument.Chat.
			Receipt							= new ClientDocumentDequeTableAccessor<ReceiptRow>(					callback);
			// GuildDailyStorage and ChallengeDailyStorage are singular tables held in the user
			// document, not in GuildDocument.
			GuildDailyStorage				= new ClientDocumentSingularTableAccessor<GuildDailyStorageRow>(			callback);
			ChallengeDailyStorage			= new ClientDocumentSingularTableAccessor<ChallengeDailyStorageRow>(			callback);
			// This constructor only fixes DailyMission's key type as string; it computes no key
			// values.
			DailyMission					= new ClientDocumentPluralTableWithKeyAccessor<DailyMissionRow, string>(					callback);
			Challenge						= new ClientDocumentSingularTableAccessor<ChallengeRow>(					callback);
			// ChallengeSeasonRecord, SeasonRecord and EliminationSeasonRecord all take string
			// keys.
			ChallengeSeasonRecord			= new ClientDocumentPluralTableWithKeyAccessor<ChallengeSeasonRecordRow, string>(									callback);
			// AttendanceReward is keyed by EvtaRel.AttendanceRewardType, one of the EvtaRel key
			// types along with MoneyType, CardName, TitleName, LeaderName, StageType, QuestKey and
			// DeckType.
			AttendanceReward				= new ClientDocumentPluralTableWithKeyAccessor<AttendanceRewardRow, EvtaRel.AttendanceRewardType>(							callback);
			StageHistory					= new ClientDocumentPluralTableWithKeyAccessor<StageHistoryRow, string>(							callback);
			PlayerPrefs						= new ClientDocumentSingularTableAccessor<PlayerPrefsRow>(			callback);
			// The field shares its name with its row type. Here, in the type-argument position, C#
			// resolves ProgressRewardRow as the type, while a bare ProgressRewardRow in an
			// expression inside this class refers to the field.
			ProgressRewardRow				= new ClientDocumentPluralTableWithKeyAccessor<ProgressRewardRow, string>(			callback);
			SeenCard						= new ClientDocumentPluralTableWithKeyAccessor<SeenCardRow, EvtaRel.CardName>(							callback);
			AchievementRecord				= new ClientDocumentPluralTableWithKeyAccessor<AchievementRecordRow, string>(					callback);
			// Quest is keyed by EvtaRel.QuestKey, whereas EventStageRecord below uses a plain
			// string key.
			Quest							= new ClientDocumentPluralTableWithKeyAccessor<QuestRow, EvtaRel.QuestKey>(							callback);
			// PlayingEventStage is singular, whereas EventStageRecord holds many keyed rows.
			PlayingEventStage				= new ClientDocumentSingularTableAccessor<PlayingEventStageRow>(			callback);
			EventStageRecord				= new ClientDocumentPluralTableWithKeyAccessor<EventStageRecordRow, string>(					callback);
			CouponHistory					= new ClientDocumentPluralTableWithKeyAccessor<CouponHistoryRow, string>(							callback);
			EventFlag						= new ClientDocumentSingularTableAccessor<EventFlagRow>(			callback);
			DailyReward						= new ClientDocumentSingularTableAccessor<DailyRewardRow>(			callback);
			CardDonationHistory				= new ClientDocumentSingularTableAccessor<CardDonationHistoryRow>(			callback);
			LastPlayTime					= new ClientDocumentSingularTableAccessor<LastPlayTimeRow>(			callback);
			// CardBox takes a string key, even though its field comment describes the key as a box
			// number, so that number has to be passed as a string.
			CardBox							= new ClientDocumentPluralTableWithKeyAccessor<CardBoxRow, string>(				callback);
			// SpecificDeck is keyed by EvtaRel.DeckType and is separate from the unkeyed Deck
			// accessor.
			SpecificDeck					= new ClientDocumentPluralTableWithKeyAccessor<SpecificDeckRow, EvtaRel.DeckType>(							callback);
			Infinity						= new ClientDocumentSingularTableAccessor<InfinityRow>(			callback);
			EntranceTicketDate				= new ClientDocumentSingularTableAccessor<EntranceTicketDateRow>(			callback);
			DuelDropReward					= new ClientDocumentPluralTableWithKeyAccessor<DuelDropRewardRow, string>(							callback);
			Elimination						= new ClientDocumentSingularTableAccessor<EliminationRow>(			callback);
			// EliminationSeasonRecord is keyed by string, while Elimination above holds a single
			// row.
			EliminationSeasonRecord			= new ClientDocumentPluralTableWithKeyAccessor<EliminationSeasonRecordRow, string>( callback);
			// BlitzTrial is the last accessor built, and it is also registered last in the block
			// below.
			BlitzTrial						= new ClientDocumentSingularTableAccessor<BlitzTrialRow>(			callback);

			// Each RegisterTable call links a numeric table id to one accessor. All fifty ids here
			// are distinct, and none repeats an id used in GuildDocument or SeasonGroupDocument,
			// so a new table should take an id unused by all three documents.
			RegisterTable(2100000001, Account);
			// Ids follow neither ascending order nor declaration order. For example, LoginTime's
			// id is higher than LevelAndExp's, yet LoginTime is registered first.
			RegisterTable(2100000008, LoginTime);
			RegisterTable(2100000004, LevelAndExp);
			RegisterTable(2100000007, Money);
			RegisterTable(2100000107, Card);
			RegisterTable(2100000118, CardRework);
			RegisterTable(2100000180, Title);
			RegisterTable(2100000115, Leader);
			RegisterTable(2100000183, LastPlayDeck);
			// Deck and DeckStructure take adjacent ids, and so do FriendRequest and Friend below.
			RegisterTable(2100000113, Deck);
			RegisterTable(2100000114, DeckStructure);
			RegisterTable(2100000104, Stage);
			RegisterTable(2100000135, Trial);
			RegisterTable(2100000112, Shop);
			RegisterTable(2100000149, ShopItem);
			RegisterTable(2100000105, FriendRequest);
			RegisterTable(2100000106, Friend);
			RegisterTable(2100000116, SeasonRecord);
			RegisterTable(2100000122, BoosterTicket);
			RegisterTable(2100000123, CardRequest);
			RegisterTable(2100000162, CardRequestDate);
			RegisterTable(2100000117, Mail);
			// Receipt, a deque accessor, is registered the same way as the others; RegisterTable
			// here accepts all four accessor shapes.
			RegisterTable(2100000160, Receipt);
			RegisterTable(2100000128, GuildDailyStorage);
			RegisterTable(2100000145, ChallengeDailyStorage);
			RegisterTable(2100000129, DailyMission);
			RegisterTable(2100000130, Challenge);
			RegisterTable(2100000131, ChallengeSeasonRecord);
			RegisterTable(2100000132, AttendanceReward);
			RegisterTable(2100000136, StageHistory);
			RegisterTable(2100000143, PlayerPrefs);
			// What is passed here is the field named ProgressRewardRow, not the row type.
			RegisterTable(2100000147, ProgressRewardRow);
			RegisterTable(2100000152, SeenCard);
			RegisterTable(2100000154, AchievementRecord);
			RegisterTable(2100000155, Quest);
			// PlayingEventStage (2100000157) is registered before EventStageRecord (2100000156),
			// the reverse of id order.
			RegisterTable(2100000157, PlayingEventStage);
			RegisterTable(2100000156, EventStageRecord);
			RegisterTable(2100000169, CouponHistory);
			RegisterTable(2100000171, EventFlag);
			RegisterTable(2100000163, DailyReward);
			RegisterTable(2100000173, CardDonationHistory);
			RegisterTable(2100000174, LastPlayTime);
			RegisterTable(2100000175, CardBox);
			RegisterTable(2100000176, SpecificDeck);
			RegisterTable(2100000178, Infinity);
			RegisterTable(2100000179, EntranceTicketDate);
			RegisterTable(2100000182, DuelDropReward);
			// Elimination (2100000185) is registered before EliminationSeasonRecord (2100000184),
			// which again does not follow id order.
			RegisterTable(2100000185, Elimination);
			RegisterTable(2100000184, EliminationSeasonRecord);
			RegisterTable(2100000186, BlitzTrial);
		}
	}
}
