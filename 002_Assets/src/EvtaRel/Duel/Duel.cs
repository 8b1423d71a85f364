/*
 * Holds the whole state of one two-player card duel and moves it forward. A new duel is built from
 * a DuelParameter. A saved duel comes back from JSON or base64-wrapped BSON and is then rewired
 * with the card factory and data tables, which the serializer skips. Actions enter through
 * ExecuteAction and DuelProcessor turns them into executions. Each execution is applied and
 * serialized into a DuelExecutionItem, and TriggerProcessor is then polled until a round yields
 * nothing or the duel ends. A non-null Scenario adds scripted instructions after each user action.
 * Phase order, end-of-phase actions, duel timing, condition ids and the final DuelFinishRecord are
 * also kept here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.AI;
using EvtaRel.Duel.Execution;
using EvtaRel.Duel.Score;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace EvtaRel.Duel {
	/// <summary>
	/// 게임 정보
	/// </summary>
	public class Duel : IDuel, ICloneable {
		/// <summary>
		/// 힌트 반복 방지용 마지막으로 체크한 "카드이름"
		/// </summary>
		public string checkCardName = string.Empty;

		/// <summary>
		/// 힌트 반복 방지용 마지막으로 체크한 "카드ID". "-1" is null.
		/// </summary>
		public int preCheckCardID = -1;

		/// <summary>
		/// When this is non-null, ExecuteAction takes the scenario path, which runs matching
		/// scripted instructions after every user action; when it is null, the action and its
		/// triggers run alone.
		/// </summary>
		public EvtaRel.Duel.Scenario.Scenario Scenario;

		/// <summary>
		/// 힌트 반복 방지용 마지막으로 체크한 "다이얼로그키". 블록이 일어난 스텝에서 다이얼로그 긁어 오는 용도.
		/// </summary>
		public string dialogueKeyWhenBlock = string.Empty;

		/// <summary>
		/// 힌트 반복 방지용 마지막으로 체크한 "카드이름" -> 카드 상세 파악 시에 체크한 카드를 기억해 둠
		/// </summary>
		public string checkDetailPopupCardName = string.Empty;

		/// <summary>
		/// Copied by reference into clones, so a clone and its source see the same dictionary.
		/// </summary>
		public Dictionary<string, string> Dialogues;

		/// <summary>
		/// Set once from the DuelParameter or from the saved data, and copied by reference into
		/// clones.
		/// </summary>
		public readonly int[] InitialPlayerResource;
		public readonly int InitialFieldResource;

		public CardDesc currentDetailCard;

		/// <summary>
		/// Two-element array built in Player1, Player2 order; GetPlayer indexes it by casting the
		/// PlayerNo, so only values that cast to 0 or 1 are valid.
		/// </summary>
		protected readonly Player[] players;

		/// <summary>
		/// A new duel takes the current DuelConstant.DuelVersion, while a loaded or cloned duel
		/// keeps the version it was saved or copied with.
		/// </summary>
		public readonly int DuelVersion;
		public readonly bool IsDebugUsable;

		/// <summary>
		/// Running counter behind GetNextConditionId; Init starts it at
		/// DuelConstant.ConditionStartId, and it is restored from saves and copied into clones.
		/// </summary>
		protected int conditionId;


		public Duel(DuelParameter duelParameter, ICardFactory cardFactory, TriggerTable triggerTable, EvtaRel.Data.SynergyTable synergyTable, CardLevelEnhanceTable cardEnhanceTable, TurnByCosmicFragmentTable turnByCosmicFragmentTable, EvtaRel.Data.BattleConfigData battleConfig, DropRewardCount dropRewardCount) {
			// Init must run first: it creates the Battlefield, flag list, event-card queues and
			// the condition counter that the rest of the duel reads.
			this.Init();

			// A fresh duel starts at turn 0 with Player1 in DrawPhase, so by GetNextPhase the
			// first steps are DrawPhase, then TurnEndPhase, then TurnBeginPhase.
			Turn = 0;
			ResourceTurn = 0;
			CampaignStartTurn = 1;
			CampaignStep = 1;

			TurnSide = PlayerNo.Player1;
			Phase = Phase.DrawPhase;
			MyPlayerNo = duelParameter.MyPlayerNo;

			IsDuelEnd = false;
			Winner = PlayerNo.Neutral;

			DuelType = duelParameter.Type;
			StageID = duelParameter.stageID;

			CardFactory = cardFactory;
			TriggerTable = triggerTable;
			SynergyTable = synergyTable;
			CardEnhanceTable = cardEnhanceTable;
			TurnByCosmicFragmentTable = turnByCosmicFragmentTable;

			TurnTimeTable = duelParameter.TurnTimeTable;

			// Players are created in Player1, Player2 order so that array positions match
			// GetPlayer's enum-to-index cast; each deck is instantiated against this duel.
			players = new Player[] {
				new Player(this, PlayerNo.Player1, duelParameter.GetInitialHP(PlayerNo.Player1), duelParameter.GetMaxHP(PlayerNo.Player1),
					duelParameter.GetLeader(PlayerNo.Player1), duelParameter.InstantiateDeck(this, PlayerNo.Player1), duelParameter.GetLevel(PlayerNo.Player1)),
				new Player(this, PlayerNo.Player2, duelParameter.GetInitialHP(PlayerNo.Player2), duelParameter.GetMaxHP(PlayerNo.Player2),
					duelParameter.GetLeader(PlayerNo.Player2), duelParameter.InstantiateDeck(this, PlayerNo.Player2), duelParameter.GetLevel(PlayerNo.Player2)),
			};

			// AI players exist only outside PvP, built from entries 0 and 1 of AIModes and
			// AIScores, so in a PvP duel AIPlayers stays null and GetAIPlayer cannot be used.
			if (DuelType.IsPvp() == false) {
				AIPlayers = new List<AIPlayer> {new AIPlayer(duelParameter.AIModes[0], duelParameter.AIScores[0]), new AIPlayer(duelParameter.AIModes[1], duelParameter.AIScores[1])};
			}

			InitialPlayerResource = duelParameter.InitialPlayerResources;
			InitialFieldResource = duelParameter.InitialFieldResource;

			NeedMatchStateUpdate = false;
			NeedUnoccupiedStateUpdate = false;

			DuelTime = TimeSpan.Zero;
			// The timer starts now in UTC, and UpdateDuelTime and EndDuel add the time elapsed
			// from this moment to DuelTime.
			DuelTimerStartTime = DateTime.UtcNow;
			MainPhaseEndTime = DateTime.MaxValue;

			AIPanelty = duelParameter.AIPenaltyStat;

			IsDebugUsable = duelParameter.UseDevOption;

			DuelVersion = DuelConstant.DuelVersion;

			BattleConfig = battleConfig;
			// A missing battle config falls back to a default BattleConfigData, so later reads
			// never see null from this constructor.
			BattleConfig = BattleConfig ?? new EvtaRel.Data.BattleConfigData();

			DropRewardCount = dropRewardCount;
			// A null reward count becomes all zeros; the shorter constructor below always passes
			// null here.
			DropRewardCount = dropRewardCount ?? new DropRewardCount(0, 0, 0, 0, 0);
			// Only duels built here or through the legacy JSON constructor get a score counter;
			// copies made by the copy constructor carry none, so CountScore does nothing on them.
			ScoreCounterHolder = new ScoreCounterHolder();
		}

		/// <summary>
		/// Newtonsoft.Json uses this constructor when loading; each parameter matches a serialized
		/// member by name, and the service tables are not among them, so they must be wired
		/// afterwards.
		/// </summary>
		[JsonConstructor]
		public Duel(int turn, int resourceTurn, int campaignStartTurn, PlayerNo turnSide, Phase phase, bool isDuelEnd, PlayerNo winner, DuelType duelType, int stageID, Battlefield battlefield, PlayerNo myPlayerNo, Queue<UsedEventCardInfo> usedEventCardInfos, Queue<UsedTriggerEventCardInfo> usedTriggerEventCardInfos, UsedEventCardInfo lastUsedEventCardInfo, Player[] players, List<DuelFlag> flags,
			int conditionId, Wave wave, List<string> notToDrawCardsList, List<AIPlayer> aiPlayers, int campaignStep, Dictionary<string, string> dialogues, int[] initialPlayerResource, int initialFieldResource,
			DateTime duelTimerStartTime, TimeSpan duelTime, DateTime mainPhaseEndTime, int aiPanelty, bool isDebugUsable, int duelVersion, List<int> turnTimeTable, EvtaRel.Data.BattleConfigData battleConfig, DropRewardCount dropRewardCount, int infinityTotalTurn, ScoreCounterHolder scoreCounterHolder,
			EvtaRel.Duel.Scenario.Scenario scenario, string objectiveDesc, Dictionary<SlotEnum, int> infinityFieldResource) {
			Turn = turn;
			ResourceTurn = resourceTurn;
			CampaignStartTurn = campaignStartTurn;
			TurnSide = turnSide;
			Phase = phase;
			IsDuelEnd = isDuelEnd;
			Winner = winner;

			DuelType = duelType;
			StageID = stageID;

			Battlefield = battlefield;

			Flags = flags;

			MyPlayerNo = myPlayerNo;
			// Only the first two entries of the given array are kept, copied into a new array.
			this.players = new[] {players[0], players[1]};

			UsedEventCardInfos = usedEventCardInfos;
			UsedTriggerEventCardInfos = usedTriggerEventCardInfos;
			LastUsedEventCardInfo = lastUsedEventCardInfo;

			this.conditionId = conditionId;

			Wave = wave;
			NotToDrawCardsList = notToDrawCardsList;

			AIPlayers = aiPlayers;

			InitialPlayerResource = initialPlayerResource;
			InitialFieldResource = initialFieldResource;

			CampaignStep = campaignStep;
			Dialogues = dialogues;

			DuelTimerStartTime = duelTimerStartTime;
			DuelTime = duelTime;
			MainPhaseEndTime = mainPhaseEndTime;

			AIPanelty = aiPanelty;

			IsDebugUsable = isDebugUsable;

			DuelVersion = duelVersion;

			TurnTimeTable = turnTimeTable;

			BattleConfig = battleConfig;

			DropRewardCount = dropRewardCount;
			InfinityTotalTurn = infinityTotalTurn;

			ScoreCounterHolder = scoreCounterHolder;

			Scenario = scenario;

			ObjectiveDesc = objectiveDesc;
			InfinityFieldResource = infinityFieldResource;
		}

		/// <summary>
		/// Load shape without a scenario, objective text or Infinity field resources; those three
		/// are passed as null.
		/// </summary>
		public Duel(int turn, int resourceTurn, int campaignStartTurn, PlayerNo turnSide, Phase phase, bool isDuelEnd, PlayerNo winner, DuelType duelType, int stageID, Battlefield battlefield, PlayerNo myPlayerNo, Queue<UsedEventCardInfo> usedEventCardInfos, Queue<UsedTriggerEventCardInfo> usedTriggerEventCardInfos, UsedEventCardInfo lastUsedEventCardInfo, Player[] players, List<DuelFlag> flags,
			int conditionId, Wave wave, List<string> notToDrawCardsList, List<AIPlayer> aiPlayers, int campaignStep, Dictionary<string, string> dialogues, int[] initialPlayerResource, int initialFieldResource,
			DateTime duelTimerStartTime, TimeSpan duelTime, DateTime mainPhaseEndTime, int aiPanelty, bool isDebugUsable, int duelVersion, List<int> turnTimeTable, EvtaRel.Data.BattleConfigData battleConfig, DropRewardCount dropRewardCount, int infinityTotalTurn, ScoreCounterHolder scoreCounterHolder)
			: this(turn, resourceTurn, campaignStartTurn, turnSide, phase, isDuelEnd, winner, duelType, stageID, battlefield, myPlayerNo, usedEventCardInfos, usedTriggerEventCardInfos, lastUsedEventCardInfo, players, flags,
				conditionId, wave, notToDrawCardsList, aiPlayers, campaignStep, dialogues, initialPlayerResource, initialFieldResource,
				duelTimerStartTime, duelTime, mainPhaseEndTime, aiPanelty, isDebugUsable, duelVersion, turnTimeTable, battleConfig, dropRewardCount, infinityTotalTurn, scoreCounterHolder,
				null, null, null) {
		}

		/// <summary>
		/// Overload without a drop reward count; null is passed, so the main constructor sets all
		/// counts to zero.
		/// </summary>
		public Duel(DuelParameter duelParameter, ICardFactory cardFactory, TriggerTable triggerTable, EvtaRel.Data.SynergyTable synergyTable, CardLevelEnhanceTable cardEnhanceTable, TurnByCosmicFragmentTable turnByCosmicFragmentTable, EvtaRel.Data.BattleConfigData battleConfig)
			: this(duelParameter, cardFactory, triggerTable, synergyTable, cardEnhanceTable, turnByCosmicFragmentTable, battleConfig, null) {
		}

		/// <summary>
		/// 자원 턴, 드롭 보상, 점수 카운터가 없던 판의 저장 형식: 자원 턴은 턴을 따른다.
		/// </summary>
		public Duel(int turn, int campaignStartTurn, PlayerNo turnSide, Phase phase, bool isDuelEnd, PlayerNo winner, DuelType duelType, int stageID, Battlefield battlefield, PlayerNo myPlayerNo, Queue<UsedEventCardInfo> usedEventCardInfos, Queue<UsedTriggerEventCardInfo> usedTriggerEventCardInfos, UsedEventCardInfo lastUsedEventCardInfo, Player[] players, List<DuelFlag> flags,
			int conditionId, Wave wave, List<string> notToDrawCardsList, List<AIPlayer> aiPlayers, int campaignStep, Dictionary<string, string> dialogues, int[] initialPlayerResource, int initialFieldResource,
			DateTime duelTimerStartTime, TimeSpan duelTime, DateTime mainPhaseEndTime, int aiPanelty, bool isDebugUsable, int duelVersion, List<int> turnTimeTable, EvtaRel.Data.BattleConfigData battleConfig)
			: this(turn, turn, campaignStartTurn, turnSide, phase, isDuelEnd, winner, duelType, stageID, battlefield, myPlayerNo, usedEventCardInfos, usedTriggerEventCardInfos, lastUsedEventCardInfo, players, flags,
				conditionId, wave, notToDrawCardsList, aiPlayers, campaignStep, dialogues, initialPlayerResource, initialFieldResource,
				duelTimerStartTime, duelTime, mainPhaseEndTime, aiPanelty, isDebugUsable, duelVersion, turnTimeTable, battleConfig, new DropRewardCount(0, 0, 0, 0, 0), 0, new ScoreCounterHolder()) {
		}

		/// <summary>
		/// Copy constructor used by Clone. Players, battlefield, flag list, event-card history and
		/// AI players are duplicated. The tables, wave, sub quest, dialogues, config and scenario
		/// are assigned directly from the source. Fields not set here, such as the hint-tracking
		/// strings and EventResultActions, keep their declared initial values.
		/// </summary>
		public Duel(Duel inputDuel) {
			Player player1 = inputDuel.GetPlayer(PlayerNo.Player1);
			Player player2 = inputDuel.GetPlayer(PlayerNo.Player2);

			// Each player is copied through its own Clone, so changes to the copy's players do not
			// reach the source duel.
			players = new[] {player1.Clone() as Player, player2.Clone() as Player};
			Battlefield = inputDuel.Battlefield.Clone() as Battlefield;
			StageID = inputDuel.StageID;

			Flags = inputDuel.Flags.ToList();

			UsedEventCardInfos = inputDuel.UsedEventCardInfos.Clone();
			// The last used event card may be null, and it is only cloned when present.
			LastUsedEventCardInfo = inputDuel.LastUsedEventCardInfo == null ? null : inputDuel.LastUsedEventCardInfo.Clone() as UsedEventCardInfo;
			UsedTriggerEventCardInfos = inputDuel.UsedTriggerEventCardInfos.Clone();

			conditionId = inputDuel.conditionId;

			Turn = inputDuel.Turn;
			ResourceTurn = inputDuel.ResourceTurn;
			CampaignStartTurn = inputDuel.CampaignStartTurn;
			TurnSide = inputDuel.TurnSide;
			Phase = inputDuel.Phase;
			IsDuelEnd = inputDuel.IsDuelEnd;
			Winner = inputDuel.Winner;

			DuelType = inputDuel.DuelType;

			MyPlayerNo = inputDuel.MyPlayerNo;
			CardFactory = inputDuel.CardFactory;
			TriggerTable = inputDuel.TriggerTable;
			CardEnhanceTable = inputDuel.CardEnhanceTable;
			SynergyTable = inputDuel.SynergyTable;
			TurnByCosmicFragmentTable = inputDuel.TurnByCosmicFragmentTable;
			TurnTimeTable = inputDuel.TurnTimeTable;

			if (inputDuel.AIPlayers != null) {
				AIPlayers = inputDuel.AIPlayers.Clone() as List<AIPlayer>;
			}

			Wave = inputDuel.Wave;
			SubQuest = inputDuel.SubQuest;
			NotToDrawCardsList = inputDuel.NotToDrawCardsList;

			InitialPlayerResource = inputDuel.InitialPlayerResource;
			InitialFieldResource = inputDuel.InitialFieldResource;

			CampaignStep = inputDuel.CampaignStep;
			Dialogues = inputDuel.Dialogues;

			DuelTimerStartTime = inputDuel.DuelTimerStartTime;
			DuelTime = inputDuel.DuelTime;
			MainPhaseEndTime = inputDuel.MainPhaseEndTime;

			AIPanelty = inputDuel.AIPanelty;

			IsDebugUsable = inputDuel.IsDebugUsable;

			DuelVersion = inputDuel.DuelVersion;

			BattleConfig = inputDuel.BattleConfig;
			DropRewardCount = inputDuel.DropRewardCount;
			InfinityTotalTurn = inputDuel.InfinityTotalTurn;

			// The copy gets no score counter, so scoring through CountScore is skipped on every
			// duel built by this constructor.
			ScoreCounterHolder = null;

			Scenario = inputDuel.Scenario;

			ObjectiveDesc = inputDuel.ObjectiveDesc;
			InfinityFieldResource = inputDuel.InfinityFieldResource;
		}

		/// <summary>
		/// 턴
		/// </summary>
		public int Turn { get; set; }

		/// <summary>
		/// 자원 획득 턴. Turn 아님.
		/// </summary>
		public int ResourceTurn { get; set; }

		/// <summary>
		/// 웨이브 턴
		/// 웨이브가 설정되지 않을 경우 0을 반환합니다.
		/// </summary>
		public int WaveTurn {
			// Turns elapsed since the wave began: Turn 7 with Wave.StartTurn 4 gives 3.
			get {
				if (Wave == null) {
					return 0;
				}

				return Turn - Wave.StartTurn;
			}
		}

		public int CampaignStartTurn { get; set; }

		public int CampaignStep { get; set; }

		public ScoreCounterHolder ScoreCounterHolder { get; private set; }

		/// <summary>
		/// 현재 진행 차례인 플레이어 번호
		/// </summary>
		[JsonConverter(typeof(StringEnumConverter))]
		public PlayerNo TurnSide { get; set; }

		/// <summary>
		/// 현재 진행 차례 페이즈
		/// </summary>
		[JsonConverter(typeof(StringEnumConverter))]
		public Phase Phase { get; set; }

		/// <summary>
		/// 듀얼 종료 여부
		/// </summary>
		public bool IsDuelEnd { get; private set; }

		/// <summary>
		/// 승리한 플레이어
		/// </summary>
		[JsonConverter(typeof(StringEnumConverter))]
		public PlayerNo Winner { get; private set; }

		public string LastAttackerName { get; set; }

		public Battlefield Battlefield { get; protected set; }

		/// <summary>
		/// 사용된 이벤트카드 이력
		/// </summary>
		public Queue<UsedEventCardInfo> UsedEventCardInfos { get; private set; }

		public Queue<UsedTriggerEventCardInfo> UsedTriggerEventCardInfos { get; private set; }

		public ICardFactory CardFactory { get; set; }

		public TriggerTable TriggerTable { get; set; }

		public EvtaRel.Data.SynergyTable SynergyTable { get; set; }

		public CardLevelEnhanceTable CardEnhanceTable { get; set; }

		public TurnByCosmicFragmentTable TurnByCosmicFragmentTable { get; set; }

		public List<int> TurnTimeTable { get; private set; }

		/// <summary>
		/// 나의 PlayerNo
		/// </summary>
		public PlayerNo MyPlayerNo { get; set; }

		[JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
		public List<DuelFlag> Flags { get; private set; }

		[JsonConverter(typeof(StringEnumConverter))]
		public DuelType DuelType { get; private set; }

		public int StageID { get; private set; }

		public UsedEventCardInfo LastUsedEventCardInfo { get; set; }

		public Wave Wave { get; set; }

		// 스테이지의 서브 퀘스트 (StartSubQuest 가 만든다)
		public SubQuest SubQuest { get; set; }

		public List<string> NotToDrawCardsList { get; set; }

		/// <summary>
		/// 마지막 전열 배틀 어택 강제 플래그
		/// </summary>
		public string MustLastBattleLineAttack { get; set; }

		public List<AIPlayer> AIPlayers { get; private set; }

		/// <summary>
		/// 서버에 물어볼것 있음 : 글로벌 턴 UI변경
		/// </summary>
		public bool NeedMatchStateUpdate { get; set; }

		/// <summary>
		/// 서버에 물어볼것 있음 : 지인 상대 UI 변경
		/// </summary>
		public bool NeedUnoccupiedStateUpdate { get; set; }

		/// <summary>
		/// 해당 듀얼의 타이머가 시작된 시간
		/// </summary>
		public DateTime DuelTimerStartTime { get; set; }

		/// <summary>
		/// 듀얼 진행 시간 (모든 플레이어 합침)
		/// </summary>
		public TimeSpan DuelTime { get; private set; }

		/// <summary>
		/// 메인 페이즈 종료 시간
		/// </summary>
		public DateTime MainPhaseEndTime { get; set; }

		/// <summary>
		/// 현재 듀얼에 들어있는 AI 패널티 량 (지난 듀얼 + 현재 듀얼)
		/// </summary>
		public int AIPanelty { get; set; }

		public EvtaRel.Data.BattleConfigData BattleConfig { get; set; }

		/// <summary>
		/// 무한의 탑에서 이전에 진행한 듀얼 턴 (재개하기 기능에 사용됨)
		/// </summary>
		public int InfinityTotalTurn { get; set; }

		public string ObjectiveDesc { get; set; }

		public Dictionary<SlotEnum, int> InfinityFieldResource { get; set; }

		/// <summary>
		/// 보상 카드 횟수 차감용 캐릭터 개수 값
		/// </summary>
		public DropRewardCount DropRewardCount { get; set; }

		/// <summary>
		/// Throws rather than returning a default when the id matches no deck or token card of
		/// either player.
		/// </summary>
		public PlayerNo GetCardOwner(int cardID) {
			var cardDesc = FindCardDesc(cardID);
			if (cardDesc == null) {
				throw new Exception("게임에 존재하지 않는 CardID로 탐색을 시도함");
			}

			return cardDesc.Owner;
		}

		public string GetCardName(int cardID) {
			var cardDesc = FindCardDesc(cardID);
			if (cardDesc != null) {
				return cardDesc.Name;
			}

			throw new Exception("게임에 존재하지 않는 CardID로 탐색을 시도함");
		}

		/// <summary>
		/// Leaders are not found by FindCardDesc, so the two leader ids are mapped to their players
		/// here, and any other unknown id throws.
		/// </summary>
		public PlayerNo GetController(int cardId) {
			var cardDesc = FindCardDesc(cardId);
			if (cardDesc == null) {
				if (cardId == DuelConstant.Player1LeaderId) {
					return PlayerNo.Player1;
				}

				if (cardId == DuelConstant.Player2LeaderId) {
					return PlayerNo.Player2;
				}

				throw new Exception("게임에 존재하지 않는 CardID로 탐색을 시도함");
			}

			return cardDesc.Controller;
		}

		public Player GetPlayer(PlayerNo playerNo) {
			return players[(int) playerNo];
		}

		public Player UserPlayer {
			get { return GetPlayer(MyPlayerNo); }
		}

		public Player OpponentPlayer {
			get { return GetPlayer(MyPlayerNo.GetOppositePlayerNo()); }
		}

		/// <summary>
		/// The player whose turn it is always goes first, then the opponent, whichever of the two
		/// that is.
		/// </summary>
		public void ForeachPlayer(System.Action<Player> action) {
			var playerList = new List<PlayerNo>
				{TurnSide, TurnSide.GetOppositePlayerNo()};

			foreach (var no in playerList) {
				var player = GetPlayer(no);
				action.Invoke(player);
			}
		}

		/// <summary>
		/// Only forwards to the score counters, passing this duel and the execution just applied.
		/// </summary>
		public void CountScore(IExecution execution) {
			// 서버에서는 스코어를 사용하지 않음.
			if (ScoreCounterHolder != null) {
				ScoreCounterHolder.ProcessCounters(this, execution);
			}
		}

		/// <summary>
		/// 유저가 Pass버튼 입력으로 보내는 Json
		/// </summary>
		/// <returns>패스버튼 Json</returns>
		public IDuelAction CreateEndPhaseAction(bool byTimeout) {
			// Builds the end action for the current turn side and phase, and the result is null
			// for a phase the static switch does not list.
			return CreateEndPhaseAction(TurnSide, Phase, byTimeout);
		}

		// 패스 버튼(시간 초과가 아님)
		public IDuelAction CreateEndPhaseAction() {
			return CreateEndPhaseAction(false);
		}

		/// <summary>
		/// Maps each phase to the action that ends it for the given side. A phase with no case
		/// returns null, and ExecuteAction turns that into an empty result.
		/// </summary>
		public static IDuelAction CreateEndPhaseAction(PlayerNo turnSide, Phase phase, bool byTimeout) {
			switch (phase) {
				case Phase.TurnBeginPhase:
					return new DuelActionEndTurnBeginPhase(turnSide);
				case Phase.EveryTurnTriggerPhase:
					return new EndEveryTurnTriggerPhase(turnSide);
				case Phase.MainPhase:
					return new DuelActionEndMainPhase(turnSide, byTimeout);
				case Phase.LeaderAutoAttackPhase:
					return new DuelActionEndLeaderAutoAttackPhase(turnSide);
				case Phase.BattleLineAttackPhase:
					return new DuelActionEndBattleLineAttackPhase(turnSide);
				case Phase.DrawPhase:
					return new DuelActionEndDrawPhase(turnSide);
				case Phase.TurnEndPhase:
					return new EndTurnEndPhase(turnSide);

				/* Blitz */
				case Phase.BlitzBeginPhase:
					return new EndBlitzBeginPhase(turnSide);
				case Phase.BlitzPickCardPhase:
					return new EndBlitzCardPickPhaseByServer(turnSide, phase);
				case Phase.BlitzBeforeCombatPhase:
					return new DuelActionEndBlitzBeforeCombatPhaseByServer(turnSide, phase);
				case Phase.BlitzCombatPhase:
					return new EndBlitzCombatPhase(turnSide);
					
				/* Elimination */
				case Phase.EliminationBeginPhase:
					return new EndEliminationBeginPhase(turnSide);
				case Phase.EliminationPreCombatTriggerPhase:
					return new EndEliminationPreCombatTriggerPhase(turnSide);
				case Phase.EliminationCombatPhase:
					return new EndEliminationCombatPhase(turnSide);
				case Phase.EliminationPostCombatTriggerPhase:
					return new EndEliminationPostCombatTriggerPhase(turnSide);
				case Phase.EliminationCleanUpPhase:
					return new EndEliminationCleanUpPhase(turnSide);

				/* SlotMachine */
				case Phase.SlotBeginPhase:
					return new EndSlotBeginPhase(turnSide);
				case Phase.SlotActionCardPhase:
					return new DuelActionEndSlotActionCardPhase(turnSide);
				case Phase.SlotMainPhase:
					return new EndSlotMachineMainPhase(turnSide);
			}

			return null;
		}

		public IDuelAction CreateConcedeDuelAction(PlayerNo playerNo) {
			return new DuelActionGiveUpDuel(playerNo);
		}

		/// <summary>
		/// 매치 종료시 Duel에 듀얼 종료를 알린다.
		/// </summary>
		/// <param name="winner"></param>
		public void EndDuel(PlayerNo winner, DateTime duelEndTime, bool isForceLose) {
			// Calling this again after the duel has ended does nothing, so the winner, the duel
			// time and the reward status are set only once.
			if (IsDuelEnd) {
				return;
			}

			IsDuelEnd = true;
			Winner = winner;

			// Adds the time from the last timer start to the end time. For example, a timer reset
			// at T followed by an end at T+30s adds 30 seconds.
			DuelTime += duelEndTime - DuelTimerStartTime;

			// Each player's reward status is updated with the final total duel time and the
			// force-lose flag.
			foreach (var it in players) {
				it.UpdatePlayerRewardStatus(this, DuelTime, isForceLose);
			}
		}

		/// <summary>
		/// 패배 보상 획득 여부 확인
		/// </summary>
		/// <param name="playerNo"> 대상 플레이어번호 </param>
		/// <returns> 패배 보상 획득 여부 </returns>
		public bool AbleToGetLoseReward(PlayerNo playerNo) {
			var player = GetPlayer(playerNo);
			return player.AbleToGetReward;
		}

		/// <summary>
		/// 패배 보상 획득 여부만 결정 - 듀얼 종료 하는 처리 하지 않음
		/// </summary>
		/// <param name="loserPlayerNo">패배한 플레이어 PlayerNo</param>
		/// <returns>DuelExecutionItem 리스트</returns>
		public List<DuelExecutionItem> ForceLose(PlayerNo loserPlayerNo) {
			// Returns an empty list if the duel has already ended.
			var list = new List<DuelExecutionItem>();

			if (IsDuelEnd) {
				return list;
			}

			// Builds an EndDuel execution naming the loser's opponent as winner, stamped with the
			// current UTC time, and applies it through ProcessExecution so the same serialized
			// item a normal execution produces is returned.
			var execution = new EndDuel(loserPlayerNo.GetOppositePlayerNo(), DateTime.UtcNow, false, true, 0f);
			var item = ProcessExecution(this, execution);
			list.Add(item);

			return list;
		}

		/// <summary>
		/// Returns timeout count for the given player.
		/// </summary>
		/// <param name="playerNo">Timeout count for this player.</param>
		/// <returns>Timeout count.</returns>
		public int GetTimeoutCount(PlayerNo playerNo) {
			var player = GetPlayer(playerNo);
			// The timeout count is the number of TurnTimeout flags recorded on that player.
			return player.GetFlagCount(PlayerFlag.TurnTimeout);
		}

		/// <summary>
		/// 듀얼 진행 시간에 현재 턴 소요된 시간을 더하고 갱신함
		/// </summary>
		/// <param name="time"></param>
		public void UpdateDuelTime(DateTime time) {
			// Folds the elapsed span into DuelTime and restarts the timer at the given time. A
			// start at T and a call at T+90s adds 90 seconds, and a later EndDuel at T+120s adds
			// only the remaining 30 seconds.
			DuelTime += time - DuelTimerStartTime;
			DuelTimerStartTime = time;
		}

		public int GetNextTokenId(PlayerNo playerNo) {
			var player = GetPlayer(playerNo);
			return player.GetNextTokenId();
		}

		public void RegisterTokenCard(PlayerNo playerNo, CardDesc card) {
			var player = GetPlayer(playerNo);
			player.AddTokenCard(card);
		}

		public int GetNextConditionId() {
			// Increments first and returns the new value: with the counter at 5, this returns 6
			// and leaves 6 stored.
			return conditionId += 1;
		}

		public void RegisterConditionId(int inputConditionId) {
			// Overwrites the counter, so the next GetNextConditionId returns the given value plus
			// one.
			conditionId = inputConditionId;
		}

		/// <summary>
		/// Searches Player1's deck, then Player1's tokens, then the same for Player2, and the first
		/// match wins; null means the id belongs to no card or token, which includes the leader
		/// ids.
		/// </summary>
		public CardDesc FindCardDesc(int id) {
			foreach (var player in players) {
				var deck = player.GetDeck();
				var cardDesc = deck.FindCardById(id);
				if (cardDesc != null) {
					return cardDesc;
				}

				var tokenCardDesc = player.FindTokenCardById(id);
				if (tokenCardDesc != null) {
					return tokenCardDesc;
				}
			}

			return null;
		}

		public Leader GetLeader(PlayerNo playerNo) {
			var it = GetPlayer(playerNo);
			return it.Leader;
		}

		public Leader GetLeader(int leaderId) {
			// Any id other than Player1LeaderId resolves to Player2's leader, including ids that
			// are not leader ids at all.
			var playerNo = leaderId == DuelConstant.Player1LeaderId ? PlayerNo.Player1 : PlayerNo.Player2;
			var it = GetPlayer(playerNo);
			return it.Leader;
		}

		public static int GetLeaderId(PlayerNo playerNo) {
			return playerNo == PlayerNo.Player1 ? DuelConstant.Player1LeaderId : DuelConstant.Player2LeaderId;
		}

		public static bool IsLeaderId(int id) {
			return id == DuelConstant.Player1LeaderId || id == DuelConstant.Player2LeaderId;
		}

		public List<Slot> GetMatchedSlots(PlayerNo playerNo, bool horizontal, bool vertical, bool diagonal) {
			return DuelCalculator.GetMatchedSlots(this, playerNo, horizontal, vertical, diagonal);
		}

		public bool HasFlag(DuelFlag duelFlag) {
			return Flags.Contains(duelFlag);
		}

		public AIPlayer GetAIPlayer(PlayerNo playerNo) {
			// Indexes by the PlayerNo cast and needs AIPlayers to be set, which only happens
			// outside PvP or when a save carries AI players.
			return AIPlayers[(int) playerNo];
		}

		/// <summary>
		/// Virtual, so a derived duel type can return its own copy.
		/// </summary>
		public virtual object Clone() {
			var clonedDuel = new Duel(this);
			return clonedDuel;
		}

		/// <summary>
		/// Resets the containers and the condition counter for a fresh duel; only the DuelParameter
		/// constructor calls it.
		/// </summary>
		private void Init() {
			Battlefield = new Battlefield(BattlefieldType.Standard);

			Flags = new List<DuelFlag>();

			UsedEventCardInfos = new Queue<UsedEventCardInfo>();
			UsedTriggerEventCardInfos = new Queue<UsedTriggerEventCardInfo>();

			LastUsedEventCardInfo = null;

			conditionId = DuelConstant.ConditionStartId;
		}

		/// <summary>
		/// 행동 수행
		/// 서버용
		/// </summary>
		/// <param name="actionName">Actiond의 클래스 이름. ex)DuelActionSetMainCard, DuelActionUseCard</param>
		/// <param name="actionData">Action의 Json 데이터</param>
		/// <returns>DuelExecutionItem.ToJson()</returns>
		public List<DuelExecutionItem> ExecuteAction(string actionName, string actionData) {
			// An unknown action name gives a null action, which the overload below turns into an
			// empty list.
			var action = InstantiateAction(actionName, actionData);
			return ExecuteAction(action);
		}

		/// <summary>
		/// 행동 수행
		/// 서버용
		/// </summary>
		/// <param name="action">IDuelAction</param>
		/// <returns>DuelExecutionItem.ToJson()</returns>
		public List<DuelExecutionItem> ExecuteAction(IDuelAction action) {
			var list = new List<DuelExecutionItem>();

			if (action == null) {
				return list;
			}

			// Without a scenario, only the action and its trigger chain run; with one, scripted
			// instructions may follow it.
			if (Scenario == null) {
				list.AddRange(ExecuteAction_Internal(action));
			} else {
				list.AddRange(ExecuteScenario_Internal(action));
			}

			return list;
		}

		/// <summary>
		/// 듀얼 액션을 수행 한 다음, 발생하는 트리거를 모두 수행하는 Recursive Logic
		/// </summary>
		/// <param name="action">IDuelAction</param>
		/// <returns>DuelExecutionItem.ToJson()</returns>
		private List<DuelExecutionItem> ExecuteAction_Internal(IDuelAction action) {
			var list = new List<DuelExecutionItem>();

			if (action == null) {
				return list;
			}

			var executions = DuelProcessor.ProcessAction(this, action);
			// The Select is lazy, so each execution is applied to the duel only when AddRange
			// enumerates it, in order. This happens before any trigger is polled.
			IEnumerable<DuelExecutionItem> jsonList = executions.Select(x => ProcessExecution(this, x));
			list.AddRange(jsonList);

			while (true) {
				//트리거들을 수행하고 추가 Execution삽입
				var triggerExecutions = TriggerProcessor.ProcessTrigger(this);
				jsonList = triggerExecutions.Select(x => ProcessExecution(this, x));
				list.AddRange(jsonList);

				//수행할 트리거가 없다면 종료
				if (triggerExecutions.Count == 0 || IsDuelEnd) {
					break;
				}
			}

			return list;
		}

		/// <summary>
		/// 시나리오 연출이 붙은 DuelAction을 수행하는 로직.
		/// </summary>
		/// <param name="action">IDuelAction</param>
		/// <returns></returns>
		private List<DuelExecutionItem> ExecuteScenario_Internal(IDuelAction action) {
			var result = new List<DuelExecutionItem>();

			if (action == null) {
				return result;
			}

			// 유저 액션을 실행한다.
			result.AddRange(ExecuteAction_Internal(action));

			// 시나리오 리스트를 순회하며 조건이 맞으면 수행한다.
			foreach (var instruction in Scenario.Instructions) {
				// An instruction fires only if it has uses left and both its conditions and its
				// validation pass against the current state.
				if (instruction.Remains <= 0) continue;
				if (instruction.CheckConditions(this) == false) continue;
				if (instruction.Validate(this) == false) continue;

				// One use is consumed before the instruction runs, so an instruction with Remains
				// of 1 fires once and is then skipped on later actions.
				instruction.Remains -= 1;

				// Actions returned by Process run first, then the instruction's fixed Actions, and
				// each one goes through the full trigger loop.
				var idRequireActions = instruction.Process(this);

				foreach (var idRequireAction in idRequireActions) {
					result.AddRange(ExecuteAction_Internal(idRequireAction));
				}

				foreach (var idLessAction in instruction.Actions) {
					result.AddRange(ExecuteAction_Internal(idLessAction));
				}

				// Called after every instruction that fired, before the next instruction is
				// checked.
				Scenario.RepeatScenario(this);
			}

			return result;
		}

		/// <summary>
		/// 전송한 액션의 내용을 분석하여 어떠한 행동을 하려는 것인지 파악하여 값을 반환한다.
		/// 서버용
		/// </summary>
		/// <param name="actionName"></param>
		/// <param name="actionData"></param>
		/// <returns></returns>
		private static IDuelAction InstantiateAction(string actionName, string actionData) {
			// Looks up the type by its full name in the assembly that defines IDuelAction, under
			// the EvtaRel.Duel.Action namespace. For example, "DuelActionEndMainPhase" resolves
			// there, and a name with no such type yields null.
			var type = typeof(IDuelAction).Assembly.GetType("EvtaRel.Duel.Action." + actionName);

			return type != null ?
				JsonConvert.DeserializeObject(actionData, type) as IDuelAction :
				null;
		}

		/// <summary>
		/// Duel 내부 변화
		/// </summary>
		/// <param name="duel"></param>
		/// <param name="execution"></param>
		/// <returns></returns>
		private DuelExecutionItem ProcessExecution(Duel duel, IExecution execution) {
			// The execution is applied to the duel first and serialized afterwards, so the JSON
			// holds whatever the execution object contains after processing; its short class name
			// identifies it in the returned item.
			DuelProcessor.ProcessDuelExecution(duel, execution);
			var className = execution.GetType().Name;
			var serializedValue = JsonConvert.SerializeObject(execution, jsonSerializerSetting);
			return new DuelExecutionItem(className, serializedValue);
		}

		/// <summary>
		/// Auto adds type names only where a member's runtime type differs from its declared type;
		/// this one instance is shared by every ProcessExecution call.
		/// </summary>
		private static readonly JsonSerializerSettings jsonSerializerSetting = new JsonSerializerSettings {
			TypeNameHandling = TypeNameHandling.Auto
		};

		/// <summary>
		/// Returns a new list on each call, always in Player1, Player2 order.
		/// </summary>
		public static List<PlayerNo> GetPlayerNoList() {
			var playerNoList = new List<PlayerNo>
				{PlayerNo.Player1, PlayerNo.Player2};

			return playerNoList;
		}


		// 아래부터는  Duel 객체를 Serialize, Deserialize 관련 코드

		public static Duel Deserialize(string json, ICardFactory cardFactory, TriggerTable triggerTable, EvtaRel.Data.SynergyTable synergyTable, CardLevelEnhanceTable cardEnhanceTable, TurnByCosmicFragmentTable turnByCosmicFragmentTable) {
			// The duel type is read from the raw text before full deserialization so that a
			// Blitz-mode save becomes a BlitzDuel and all others become Duel.
			var duelType = GetDuelTypeByString(json);
			if (duelType.IsBlitzMode()) {
				return Deserialize<BlitzDuel>(json, cardFactory, triggerTable, synergyTable, cardEnhanceTable, turnByCosmicFragmentTable);
			}

			return Deserialize<Duel>(json, cardFactory, triggerTable, synergyTable, cardEnhanceTable, turnByCosmicFragmentTable);
		}

		public static T Deserialize<T>(string json, ICardFactory cardFactory, TriggerTable triggerTable, EvtaRel.Data.SynergyTable synergyTable, CardLevelEnhanceTable cardEnhanceTable, TurnByCosmicFragmentTable turnByCosmicFragmentTable) where T : Duel {
			var jsonSerializerSettings = new JsonSerializerSettings {
				TypeNameHandling = TypeNameHandling.All,
				PreserveReferencesHandling = PreserveReferencesHandling.Objects
			};

			// Type names and object references are read back with the same settings Serialize
			// writes. The result is cast with as, and the wiring step then receives the tables,
			// which were not part of the JSON.
			var deserializedDuel = JsonConvert.DeserializeObject(json, jsonSerializerSettings) as T;
			DuelCalculator.WiringAfterDeserialize(ref deserializedDuel, cardFactory, triggerTable, synergyTable, cardEnhanceTable, turnByCosmicFragmentTable);

			return deserializedDuel;
		}

		public static DuelType GetDuelTypeByString(string jsonDuel) {
			var head = "\"DuelType\":";
			var tail = ",";

			// Takes the text after the first "DuelType": key up to the next comma and strips
			// quotes. For example, "DuelType":"Infinity", gives Infinity, which is then parsed
			// case-sensitively.
			jsonDuel = jsonDuel.Substring(jsonDuel.IndexOf(head) + head.Length);
			var json = jsonDuel.Substring(0, jsonDuel.IndexOf(tail));
			json = json.Replace("\"", string.Empty);

			return Melvezo.EnumEx.Parse<DuelType>(json, false);
		}

		private class DuelContractResolver : DefaultContractResolver {
			/// <summary>
			/// Includes every instance property and field, public or not, and forces each to be
			/// both readable and writable. This way private setters and protected state survive a
			/// save and reload.
			/// </summary>
			protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization) {
				var bindingFlags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
				var properties = type.GetProperties(bindingFlags)
					.Select(p => CreateProperty(p, memberSerialization))
					.Union(type.GetFields(bindingFlags)
						.Select(f => CreateProperty(f, memberSerialization)))
					.ToList();

				properties.ForEach(p => {
					p.Writable = true;
					p.Readable = true;

					// 글로벌로 무시
					if (p.PropertyType == typeof(ICardFactory) || p.PropertyType == typeof(TriggerTable) || p.PropertyType == typeof(EvtaRel.Data.SynergyTable) || p.PropertyType == typeof(CardLevelEnhanceTable) || p.PropertyType == typeof(TurnByCosmicFragmentTable) || p.PropertyType == typeof(EvtaRel.Data.CardData)) {
						// Service objects and card data are never written, because Deserialize
						// receives them as arguments and wires them back in.
						p.ShouldSerialize = instacnce => false;
					}

					// Duel이 있어야 할 곳에 CardDesc가 있으면 무시
					if (type == typeof(Character) && p.PropertyType == typeof(CardDesc)) {
						p.ShouldSerialize = instacnce => false;
					}
				});

				return properties;
			}
		}

		/// <summary>
		/// Envelope for the binary form: the duel type plus the full duel JSON as one string.
		/// </summary>
		private class SavedDuel {
			[JsonConstructor]
			public SavedDuel(DuelType duelType, string jsonString) {
				DuelType = duelType;
				JsonString = jsonString;
			}

			[JsonProperty]
			public DuelType DuelType { get; private set; }

			[JsonProperty]
			public string JsonString { get; private set; }
		}

		public static Duel DeserializeFromBase64Encoded(string binaryJson, ICardFactory cardFactory, TriggerTable triggerTable, EvtaRel.Data.SynergyTable synergyTable, CardLevelEnhanceTable cardEnhanceTable, TurnByCosmicFragmentTable turnByCosmicFragmentTable) {
			// Reverses SerializeToBase64Encoded: base64 to bytes, BSON to the SavedDuel envelope,
			// then the inner JSON string goes through the normal Deserialize. The envelope's own
			// DuelType is not used, because Deserialize reads the type from the JSON text.
			var duelByte = Convert.FromBase64String(binaryJson);
			var memoryStream = new System.IO.MemoryStream(duelByte);

			var jsonReader = new BsonReader(memoryStream);

			var serializer = new JsonSerializer {
				TypeNameHandling = TypeNameHandling.All,
				PreserveReferencesHandling = PreserveReferencesHandling.Objects
			};

			var savedDuel = serializer.Deserialize<SavedDuel>(jsonReader);
			var duelJson = savedDuel.JsonString;

			return Deserialize(duelJson, cardFactory, triggerTable, synergyTable, cardEnhanceTable, turnByCosmicFragmentTable);
		}

		/// <summary>
		/// Uses the custom resolver with full type names and preserved object references, so shared
		/// objects such as cards referenced from several places are written once and linked by
		/// reference ids.
		/// </summary>
		public string Serialize() {
			var jsonSerializerSettings = new JsonSerializerSettings {
				ContractResolver = new DuelContractResolver(),
				TypeNameHandling = TypeNameHandling.All,
				PreserveReferencesHandling = PreserveReferencesHandling.Objects
			};

			var duelJson = JsonConvert.SerializeObject(this, jsonSerializerSettings);
			return duelJson;
		}

		/// <summary>
		/// The duel JSON is wrapped in a SavedDuel envelope, written as BSON with a plain
		/// serializer, and returned as base64 text.
		/// </summary>
		public string SerializeToBase64Encoded() {
			var duelJson = Serialize();
			var duelObject = new SavedDuel(DuelType, duelJson);

			var jsonSerializer = new JsonSerializer();

			var memoryStream = new System.IO.MemoryStream();
			var jsonWriter = new BsonWriter(memoryStream);

			jsonSerializer.Serialize(jsonWriter, duelObject);
			var duelByte = memoryStream.ToArray();
			var duelJson64 = Convert.ToBase64String(duelByte);

			return duelJson64;
		}

		/// <summary>
		/// 다음 Phase
		/// </summary>
		/// <returns>다음 페이즈</returns>
		public Phase GetNextPhase() {
			return GetNextPhase(Phase);
		}

		/// <returns>Phase의 다음 상태</returns>
		public virtual Phase GetNextPhase(Phase p) {
			// Standard turn cycle: TurnBegin, EveryTurnTrigger, Main, BattleLineAttack, Draw,
			// TurnEnd, then back to TurnBegin. It is virtual so other duel modes can supply their
			// own order.
			switch (p) {
				// 턴이 넘어 갔음
				case Phase.TurnBeginPhase:
					return Phase.EveryTurnTriggerPhase;
				case Phase.EveryTurnTriggerPhase:
					return Phase.MainPhase;
				case Phase.MainPhase:
					return Phase.BattleLineAttackPhase;
				case Phase.BattleLineAttackPhase:
					return Phase.DrawPhase;
				case Phase.DrawPhase:
					return Phase.TurnEndPhase;
				case Phase.TurnEndPhase:
					return Phase.TurnBeginPhase;
			}

			// Any phase outside the standard cycle, such as a Blitz, Elimination or SlotMachine
			// phase, maps to MainPhase here.
			return Phase.MainPhase;
		}

		/// <returns>Phase의 전 상태</returns>
		public virtual Phase GetBeforePhase(Phase p) {
			// Mirror of GetNextPhase: each standard phase maps to its predecessor, and the cycle
			// wraps from TurnBegin to TurnEnd; any other phase gives MainPhase.
			switch (p) {
				case Phase.TurnBeginPhase:
					return Phase.TurnEndPhase;
				case Phase.EveryTurnTriggerPhase:
					return Phase.TurnBeginPhase;
				case Phase.MainPhase:
					return Phase.EveryTurnTriggerPhase;
				case Phase.BattleLineAttackPhase:
					return Phase.MainPhase;
				case Phase.DrawPhase:
					return Phase.BattleLineAttackPhase;
				case Phase.TurnEndPhase:
					return Phase.DrawPhase;
			}

			return Phase.MainPhase;
		}

		/// <summary>
		/// 자동으로 실행되는 페이즈 여부 (유저입력 없이 연출된 뒤 넘어감)
		/// </summary>
		/// <returns>true : 자동, false / 그 외 : 수동</returns>
		public virtual bool IsAutoStartPhase(Phase p) {
			// BattleLineAttack, LeaderAutoAttack, Blitz and SlotMachine phases fall through to
			// false, as does any phase not listed.
			switch (p) {
				case Phase.TurnBeginPhase:
				case Phase.EveryTurnTriggerPhase:
				case Phase.MainPhase:
				case Phase.DrawPhase:
				case Phase.TurnEndPhase:
					return true;

				/* Elimination */
				case Phase.EliminationBeginPhase:
				case Phase.EliminationPreCombatTriggerPhase:
				case Phase.EliminationCombatPhase:
				case Phase.EliminationPostCombatTriggerPhase:
				case Phase.EliminationCleanUpPhase:
					return true;
			}

			return false;
		}

		public bool IsBlitzDuel() {
			return DuelType.IsBlitzMode();
		}

		#region DuelFinishRecord

		public DuelFinishRecord CreateFinishRecord() {
			return CreateFinishRecord(MyPlayerNo);
		}

		public DuelFinishRecord CreateFinishRecord(PlayerNo playerNo)
		{
			// No record exists until the duel has ended; callers get null before that.
			if (IsDuelEnd == false)
			{
				return null;
			}
			
			var player = GetPlayer(playerNo);
			var opponent = GetPlayer(playerNo.GetOppositePlayerNo());
			var isWin = player.PlayerNo == Winner;
			// The cast truncates the seconds, so a duel time of 95.8 seconds is recorded as 95.
			var durationTime = (int)DuelTime.TotalSeconds;
			// Passed below in the deal-damage position as the player's current HP.
			var dealDamage = player.HP;
			var turnCount = Turn;

			var knockoutNumber = player.Records.Get(ObjectiveType.KnockOut);
			var lineAttackNumber = player.Records.Get(ObjectiveType.LineAttack);
			var knockoutNumberEnemy = opponent.Records.Get(ObjectiveType.KnockOut);
			var lineAttackNumberEnemy = opponent.Records.Get(ObjectiveType.LineAttack);

			InfinityDuelOptions infinityOptions = null;
			if (DuelType == DuelType.Infinity)
			{
				// Only slots holding at least one resource are recorded, keyed by slot, so empty
				// slots are left out of the Infinity snapshot.
				Melvezo.EnumDictionary<SlotEnum, Slot> infinitySlots = Battlefield.GetSlots();
				Dictionary<SlotEnum, int> infinityFieldResource = new Dictionary<SlotEnum, int>();
				foreach (Slot slot in infinitySlots.Values)
				{
					int count = slot.GetResource();
					if (count > 0)
					{
						infinityFieldResource.Add(slot.SlotEnum, count);
					}
				}
				
				// The Infinity snapshot always reads UserPlayer, whichever playerNo was requested.
				// Its total turn adds this duel's turns to the earlier ones, for example 12
				// earlier plus 5 now gives 17.
				infinityOptions = new InfinityDuelOptions(
					StageID,
					UserPlayer.GetDeck(),
					UserPlayer.GetLibrary(),
					UserPlayer.GetUsedZone(),
					UserPlayer.GetHand(),
					UserPlayer.MaxHp,
					UserPlayer.HP,
					UserPlayer.ResourceCount,
					InfinityTotalTurn + Turn,
					ResourceTurn,
					infinityFieldResource);
			}

			// The player's knocked-out characters used for drop rewards are read here and passed
			// into the record.
			var characterList = player.GetKoCharactersForDropRewardList();

			return new DuelFinishRecord(
				isWin, 
				EnumImpl<LeaderName>.FromRawValue(player.Leader.Name),
				player.InitialHp,
				opponent.InitialHp,
				durationTime,
				turnCount,
				knockoutNumber,
				knockoutNumberEnemy,
				lineAttackNumber,
				lineAttackNumberEnemy,
				dealDamage,
				player.Records.Data,
				characterList,
				infinityOptions);
		}
		#endregion

		// 이벤트 팝업(InstructionEventPopup)의 선택지별 결과 액션 (1, 2, 3)
		public Dictionary<int, List<IDuelAction>> EventResultActions;
	}
}
