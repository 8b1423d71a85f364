/*
 * Holds one side of a duel: HP, leader, resources, a deck with the library, hand and used zone
 * built over it, plus flags, conditions, synergy counts, token cards and logs. The Duel
 * constructor fills the library from the deck and deals the opening hand; the JSON constructor
 * restores saved state as given; the copy constructor, used by Clone, rebuilds the zones on a
 * cloned deck and token list. Flags are a list of pairs, so one flag can be present several times
 * and its count matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using EvtaRel.Data;
using Newtonsoft.Json;
using Melvezo;

namespace EvtaRel.Duel
{
	public class Player : ICloneable
	{
		public readonly int InitialHp;

		private Deck deck;
		private Library library;
		private UsedZone usedZone;
		private Hand hand;

		/// <summary>
		/// The same list object is handed to all three zones, so tokens added here resolve inside
		/// them.
		/// </summary>
		[JsonProperty(IsReference = true)]
		private List<CardDesc> tokenCardList;
		/// <summary>
		/// Last token id handed out; GetNextTokenId pre-increments it, so Player1's first token id
		/// is 10001.
		/// </summary>
		private int tokenId;
		
		/// <summary>
		/// A list rather than a dictionary, so repeated flags pile up; GetFlagCount counts them and
		/// ResetFlag removes them all.
		/// </summary>
		private readonly List<KeyValuePair<PlayerFlag, int>> flags = new List<KeyValuePair<PlayerFlag, int>>();

		private readonly List<PlayerCondition> conditions = new List<PlayerCondition>();

		private readonly Dictionary<string, int> synergys = new Dictionary<string, int>();

		/// <summary>
		/// AddDeadList uses Dictionary.Add, so a slot holds one entry until RemoveAtDeadList clears
		/// it and a second add for it throws.
		/// </summary>
		private Dictionary<SlotEnum, int> deadCharacterListForLeaderSkill;

		private Dictionary<CardRarity,List<string>> koCharactersForDropReward;

		public static readonly int Player1TokenStartId = 10000;
		public static readonly int Player2TokenStartId = 20000;

		public readonly int Level;

		/// <summary>
		/// PlayerNo is assigned before Init because Init reads it to choose the token id base.
		/// </summary>
		public Player(Duel duel, PlayerNo playerNo_, int hp_, int maxHp, Leader leader, Deck deck, int level)
		{
			PlayerNo = playerNo_;
			InitialHp = hp_;
			HP = hp_;
			MaxHp = maxHp;
			Leader = leader;
			Level = level;
			Init(duel, deck);
		}

		/// <summary>
		/// Restores saved state as given without rebuilding zones; IgnoreDamage and
		/// IgnoreConsumeResource always start false here, while LastUsedAction and ActingPower keep
		/// their defaults.
		/// </summary>
		[JsonConstructor]
		public Player(int initialHp, int hp, int maxHp, PlayerRecords records, Leader leader,
			Deck deck, PlayerNo playerNo, List<CardDesc> tokenCardList, int tokenId, Library library, UsedZone usedZone, Hand hand,
			List<KeyValuePair<PlayerFlag, int>> flags, List<PlayerCondition> conditions,
			Dictionary<string,int> synergys, Archive useCardRecords,
			Dictionary<string, int> showedCardRecords, Dictionary<SlotEnum, int> deadCharacterListForLeaderSkill, 
			Dictionary<CardRarity, List<string>> koCharactersForDropReward, Dictionary<string, bool> battleConfig,
			List<ActionLogBase> actionLogList, int maxResourceCount
			, int resourceCount, bool ableToGetReward, int level)
		{
			InitialHp = initialHp;
			HP = hp;
			Leader = leader;
			MaxHp = maxHp;
			PlayerNo = playerNo;
			Records = records;

			this.deck = deck;
			this.tokenCardList = tokenCardList;
			this.tokenId = tokenId;
			this.library = library;
			this.usedZone = usedZone;
			this.hand = hand;
			this.flags = flags;
			this.conditions = conditions;
			this.synergys = synergys;
			this.deadCharacterListForLeaderSkill = deadCharacterListForLeaderSkill;
			this.koCharactersForDropReward = koCharactersForDropReward;
			UseCardRecords = useCardRecords;
			ShowedCardRecords = showedCardRecords;
			ActionLogList = actionLogList;
			MaxResourceCount = maxResourceCount;
			ResourceCount = resourceCount;
			AbleToGetReward = ableToGetReward;
			IgnoreDamage = false;
			IgnoreConsumeResource = false;
			Level = level;
			BattleConfig = battleConfig;
		}

		public Player(Player inputPlayer)
		{
			InitialHp = inputPlayer.InitialHp;
			Records = inputPlayer.Records.Clone() as PlayerRecords;

			MaxHp = inputPlayer.MaxHp;
			PlayerNo = inputPlayer.PlayerNo;
			HP = inputPlayer.HP;
			MaxHp = inputPlayer.MaxHp;
			// Leader and ShowedCardRecords are shared with the source player, not copied, so
			// changes to those objects show up in both.
			Leader = inputPlayer.Leader;
			Level = inputPlayer.Level;
			UseCardRecords = inputPlayer.UseCardRecords.Clone() as Archive;
			ShowedCardRecords = inputPlayer.ShowedCardRecords;

			deck = inputPlayer.GetDeck().Clone();

			tokenCardList = CopyCollection.Clone(inputPlayer.tokenCardList) as List<CardDesc>;
			tokenId = inputPlayer.tokenId;
			// The zones are cloned onto the new deck and token list so they resolve ids against
			// this player's objects and not the source's.
			library = inputPlayer.GetLibrary().Clone(deck, tokenCardList);
			usedZone = inputPlayer.GetUsedZone().Clone(deck, tokenCardList);
			hand = inputPlayer.GetHand().Clone(deck, tokenCardList);
			// SetFlags appends into this object's own empty list, so the clone gets separate pair
			// entries.
			SetFlags(inputPlayer.GetFlags());
			conditions = CopyCollection.Clone(inputPlayer.GetConditions()) as List<PlayerCondition>;
			SetSynergys(inputPlayer.synergys);

			deadCharacterListForLeaderSkill = CopyCollection.Copy(inputPlayer.deadCharacterListForLeaderSkill);
			// Each rarity gets its own list from ToList, so later knockouts recorded on one player
			// do not appear in the other's lists.
			koCharactersForDropReward = new Dictionary<CardRarity, List<string>>();
			foreach (var pair in inputPlayer.koCharactersForDropReward)
			{
				koCharactersForDropReward.Add(pair.Key, CopyCollection.Clone(pair.Value).ToList());
			}

			ActionLogList = CopyCollection.Clone(inputPlayer.ActionLogList) as List<ActionLogBase>;

			MaxResourceCount = inputPlayer.MaxResourceCount;
			ResourceCount = inputPlayer.ResourceCount;

			IgnoreDamage = inputPlayer.IgnoreDamage;
			IgnoreConsumeResource = inputPlayer.IgnoreConsumeResource;

			AbleToGetReward = inputPlayer.AbleToGetReward;
			LastUsedAction = inputPlayer.LastUsedAction?.Clone() as LastUsedAction;
			ActingPower = inputPlayer.ActingPower;
			BattleConfig = inputPlayer.BattleConfig == null ? null : new Dictionary<string, bool>(inputPlayer.BattleConfig);
		}

		public int HP { get; private set; }

		public int MaxHp { get; set; }

		public PlayerRecords Records { get; set; }

		public int MaxResourceCount { get; private set; }

		public int ResourceCount { get; set; }

		public PlayerNo PlayerNo { get; private set; }

		public Leader Leader { get; private set; }

		public Archive UseCardRecords { get; set; }


		//플레이어가 보유한 카드 중 상황에 따라 보여진 카드 저장
		//stage setting에 필요 - 듀엘시작시 초기화 / 듀엘 진행중에 카드가 보여지면 수정
		public Dictionary<string, int> ShowedCardRecords { get; set; }

		public List<ActionLogBase> ActionLogList { get; set; }

		public bool AbleToGetReward { get; private set; }

		public bool IgnoreDamage { get; private set; }

		public bool IgnoreConsumeResource { get; private set; }

		private void Init(Duel duel, Deck inputDeck)
		{
			Records = new PlayerRecords();
			// A new Deck is filled from the given one through SetDeck, and every zone is built
			// over the new object.
			deck = new Deck();
			deck.SetDeck(inputDeck);
			tokenCardList = new List<CardDesc>();
			tokenId = PlayerNo == PlayerNo.Player1 ? Player1TokenStartId : Player2TokenStartId;
			library = new Library(duel, deck, tokenCardList);
			usedZone = new UsedZone(deck, tokenCardList);
			hand = new Hand(deck, tokenCardList);
			UseCardRecords = new Archive();
			ShowedCardRecords = new Dictionary<string, int>();
			deadCharacterListForLeaderSkill = new Dictionary<SlotEnum, int>();
			koCharactersForDropReward = new Dictionary<CardRarity, List<string>>();
			ActionLogList = new List<ActionLogBase>();

			MaxResourceCount = DuelConstant.DefaultResourceCountMax;
			ResourceCount = 0;

			IgnoreDamage = false;
			IgnoreConsumeResource = false;
			AbleToGetReward = false;

			// Runs last because it draws from the library built above.
			InitializeHand();
		}

		/// <summary>
		/// Each deck card takes the Level of the last same-named entry in inputDeck; cards with no
		/// match keep their level.
		/// </summary>
		public void SetDeckLevel(List<CardDesc> inputDeck)
		{
			var Cards = deck.GetCards();
			foreach(var card in Cards)
			{
				foreach(var card2 in inputDeck)
				{
					if(card2.Name == card.Name)
					{
						card.Level = card2.Level;
					}
				}
			}
		}

		public void SetHand(Hand hand_)
		{
			hand = hand_;
		}

		public void SetLibrary(Library library_)
		{
			library = library_;
		}

		public void SetUsedZone(UsedZone usedZone_)
		{
			usedZone = usedZone_;
		}

		public void SetLibrary(List<CardDesc> cards)
		{
			library.Clear();
			library.AddRange(cards);
		}

		public void SetUsedZone(List<CardDesc> cards)
		{
			usedZone.Clear();
			usedZone.AddRange(cards);
		}

		/// <summary>
		/// Capped at MaxHp with no lower bound, so HP can go below 0.
		/// </summary>
		public void SetHp(int hp)
		{
			HP = Math.Min(MaxHp, hp);
		}

		public Deck GetDeck()
		{
			return deck;
		}

		public void SetDeck(Deck deck_)
		{
			deck = deck_;
		}

		public void AddDeadList(SlotEnum slotEnum, int id)
		{
			deadCharacterListForLeaderSkill.Add(slotEnum, id);
		}

		public void RemoveAtDeadList(SlotEnum slotEnum)
		{
			deadCharacterListForLeaderSkill.Remove(slotEnum);
		}

		public Dictionary<SlotEnum, int> GetDeadList()
		{
			return deadCharacterListForLeaderSkill;
		}

		public void AddKoCharacterForDropReward(CardRarity rarity, string characterName)
		{
			if (koCharactersForDropReward.ContainsKey(rarity) == false)
			{
				koCharactersForDropReward.Add(rarity, new List<string>());
			}
			koCharactersForDropReward[rarity].Add(characterName);
		}

		public int GetKoCountByRarity(CardRarity rarity)
		{
			if (koCharactersForDropReward.ContainsKey(rarity) == false)
			{
				return 0;
			}
			return koCharactersForDropReward[rarity].Count;
		}

		public Dictionary<CardRarity, List<string>> GetKoCharactersForDropReward()
		{
			return koCharactersForDropReward;
		}

		/// <summary>
		/// Converts each stored name with EnumImpl&lt;CardName&gt;.FromRawValue, skipping rarities
		/// whose list is null.
		/// </summary>
		public List<CardName>  GetKoCharactersForDropRewardList()
		{
			List<CardName> result = new List<CardName>();
			foreach( var item in koCharactersForDropReward)
			{
				if (item.Value == null)
					continue;
				foreach (var card in item.Value)
				{
					result.Add(EnumImpl<CardName>.FromRawValue(card));
				}
			}
			return result;
		}


		/// <summary>
		/// Does nothing when the IgnoreUseUserDeck flag is set. Otherwise the smallest card id in
		/// the current deck (int.MaxValue for an empty deck) goes to the new Deck as its start id,
		/// the library is rebuilt and shuffled, and a fresh hand is dealt; the used zone is left as
		/// it was.
		/// </summary>
		public void SetNewDeck(Duel duel, DeckInfo deckInfo)
		{
			if (HasFlag( PlayerFlag.IgnoreUseUserDeck ) == true )
			{
				return;
			}
			var acceptStartCardId = int.MaxValue;
			var cards = deck.GetCards();
			foreach ( var card in cards )
			{
				if (acceptStartCardId > card.CardId)
				{
					acceptStartCardId = card.CardId;
				}
			}

			deck.SetDeck( new Deck(duel, deckInfo, PlayerNo, acceptStartCardId));
			library = new Library(duel, deck, tokenCardList);
			InitializeHand();
		}

		public void SetNewLeader(Leader leader)
		{
			Leader = leader;
		}

		public Library GetLibrary()
		{
			return library;
		}

		public UsedZone GetUsedZone()
		{
			return usedZone;
		}

		public Hand GetHand()
		{
			return hand;
		}

		public void AddHandCard(CardDesc card)
		{
			AddHandCard(card.CardId);
		}

		/// <summary>
		/// Each call appends another DrawCard entry with value -1, so
		/// GetFlagCount(PlayerFlag.DrawCard) grows by one per card added this way.
		/// </summary>
		private void AddHandCard(int cardId)
		{
			// 카드를 뽑으면 핸드 최대 매수가 하나 줄어든다.
			SetFlag(PlayerFlag.DrawCard, -1);

			hand.AddCard(cardId);
		}

		public List<KeyValuePair<PlayerFlag, int>> GetFlags()
		{
			return flags;
		}

		/// <summary>
		/// Appends without clearing, so flags already on this player stay.
		/// </summary>
		public void SetFlags(List<KeyValuePair<PlayerFlag, int>> inputFlags)
		{
			foreach (var flag in inputFlags)
			{
				flags.Add( new KeyValuePair<PlayerFlag, int>(flag.Key, flag.Value));
			}
		}

		public bool HasFlag(PlayerFlag flag)
		{
			foreach (var kvp in flags)
			{
				if (kvp.Key == flag)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Always adds a new entry, even when the flag is already present.
		/// </summary>
		public void SetFlag(PlayerFlag flag, int value = -1)
		{
			flags.Add(new KeyValuePair<PlayerFlag, int>(flag, value));
		}

		public int GetFlagCount(PlayerFlag flag)
		{
			int count = 0; 
			foreach (var player in flags)
			{
				if (player.Key == flag)
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Returns the value of the first BattleLineTaunt entry; SetBattleLineTauntFlag clears
		/// earlier ones first, so it keeps just one.
		/// </summary>
		public int? GetTauntCardId()
		{
			foreach (var kvp in flags)
			{
				if (kvp.Key == PlayerFlag.BattleLineTaunt)
				{
					return kvp.Value;
				}
			}
			return null;
		}

		public void SetBattleLineTauntFlag(int tauntCardId)
		{
			if (HasFlag( PlayerFlag.BattleLineTaunt))
			{
				ResetFlag(PlayerFlag.BattleLineTaunt);
			}
			var flag = new KeyValuePair<PlayerFlag,int>(PlayerFlag.BattleLineTaunt, tauntCardId);
			flags.Add(flag);
		}

		public void ResetFlag(PlayerFlag flag)
		{
			// Walks backward so a removal does not skip the next entry; every entry with this key
			// is removed.
			for (int i = flags.Count - 1; i >= 0; --i)
			{
				if (flags[i].Key == flag)
				{
					flags.Remove(flags[i]);
				}
			}
		}

		/// <summary>
		/// Removes only the last matching entry. A value of -1 matches any value; example: with
		/// [(A,3),(A,5)], UnsetFlag(A,3) skips (A,5) and removes (A,3).
		/// </summary>
		public bool UnsetFlag(PlayerFlag flag, int value = -1)
		{
			for (int i = flags.Count - 1; i >= 0; --i)
			{
				var kvp = flags[i];
				if (kvp.Key == flag)
				{
					if (value != -1 && value != flags[i].Value)
					{
						continue;
					}
					flags.Remove(flags[i]);
					return true;
				}
			}
			return false;
		}

		public void SetCondition(PlayerCondition playerCondition)
		{
			conditions.Add( playerCondition );
		}

		public List<PlayerCondition> GetConditions()
		{
			return conditions;
		}

		/// <summary>
		/// Updates every condition with this id, while RemoveCondition removes only the last one.
		/// </summary>
		public void SetConditionElapsedTurn(int conditionId, int turn)
		{
			foreach ( var condition in conditions )
			{
				if (condition.ConditionId != conditionId)
				{
					continue;
				}
				condition.ElapsedTurn = turn;
			}
		}

		public void RemoveCondition(Duel duel, int conditionId)
		{
			for (int i = conditions.Count - 1; i >= 0; --i)
			{
				if (conditions[i].ConditionId != conditionId)
				{
					continue;
				}

				conditions.RemoveAt(i);
				break;
			}
		}

		/// <summary>
		/// Returns the first condition that is a T or derives from T, or null.
		/// </summary>
		public T FindCondition<T>() where T:PlayerCondition
		{
			foreach (var condition in conditions)
			{
				T conditionT = condition as T;
				if (conditionT != null)
				{
					return conditionT;
				}
			}
			return null;
		}

		public PlayerCondition FindConditionById(int conditionId)
		{
			foreach (var condition in conditions)
			{
				if (condition.ConditionId == conditionId)
				{
					return condition;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns a new list, empty when nothing matches.
		/// </summary>
		public List<ActionLogBase> GetActionLogList(ActionLogType logType)
		{
			var logList = new List<ActionLogBase>();
			if (ActionLogList.Count > 0)
			{
				logList = ActionLogList.FindAll(log => log.Type == logType);
			}
			return logList;
		}

		public List<ActionLogBase> GetActionLogList(int turn)
		{
			var logList = new List<ActionLogBase>();
			if (ActionLogList.Count > 0)
			{
				logList = ActionLogList.FindAll(log => log.Turn == turn);
			}
			return logList;
		}

		public List<ActionLogBase> GetActionLogList(ActionLogType logType, int turn)
		{
			var logList = new List<ActionLogBase>();
			if (ActionLogList.Count > 0)
			{
				logList = ActionLogList.FindAll(log => log.Type == logType && log.Turn == turn);
			}
			return logList;
		}

		/// <summary>
		/// tokenId is set to the added token's id, so the next GetNextTokenId returns that id plus
		/// one.
		/// </summary>
		public void AddTokenCard(CardDesc tokenCard)
		{
			tokenCardList.Add(tokenCard);
			tokenId = tokenCard.CardId;
		}

		public int GetNextTokenId()
		{
			return ++tokenId;
		}

		public CardDesc FindTokenCardById(int cardId)
		{
			return tokenCardList.FirstOrDefault((card) => card.CardId == cardId);
		}

		public CardDesc FindTokenCardByName(string cardName)
		{
			return tokenCardList.FirstOrDefault((card) => card.Name == cardName);
		}

		public List<CardDesc> GetTokenCardList()
		{
			return tokenCardList;
		}

		public void SetResourceCount(int count)
		{
			ResourceCount = count;
		}

		public void SetMaxResourceCount(int maxCount)
		{
			MaxResourceCount = maxCount;
		}

		/// <summary>
		/// The winner always qualifies and a forced loss never does; anyone else qualifies once the
		/// duel has lasted DuelConstant.MinimumRewradGameSecond seconds, or before that only when
		/// HP is 0 or less.
		/// </summary>
		public void UpdatePlayerRewardStatus(Duel duel, TimeSpan duelTime, bool isForceLose = false)
		{
			if (duel.Winner == PlayerNo)
			{
				AbleToGetReward = true;
			}
			else if(isForceLose == true)
			{
				AbleToGetReward = false;
			}
			else
			{
				if (duelTime.TotalSeconds >= DuelConstant.MinimumRewradGameSecond)
				{
					AbleToGetReward = true;
				}
				else
				{
					AbleToGetReward = HP <= 0 ? true : false;
				}
			}
		}

		public void ChangeLedaer(Leader ledaer)
		{
			Leader = ledaer;
		}

		public object Clone()
		{
			var player = new Player(this);
			return player;
		}

		public void SetIgnoreDamage(bool ignoreDamage)
		{
			IgnoreDamage = ignoreDamage;
		}

		public void SetIgnoreConsumeResource(bool ignoreConsume)
		{
			IgnoreConsumeResource = ignoreConsume;
		}


		/// <summary>
		/// Walks from the newest flag back, so the oldest entries are applied last: cost 3 with
		/// flags [Raise, Zero, Raise] becomes 4, then 0, then 1.
		/// </summary>
		public int GetCardCost(int cost)
		{
			var finalCost = cost;
			for (int i = flags.Count - 1; i >= 0; --i)
			{
				var kvp = flags[i];
				if (kvp.Key == PlayerFlag.CardCostRaise)
				{
					finalCost += 1;
				}
				else if (flags[i].Key == PlayerFlag.CardCostZero)
				{
					finalCost = 0;
				}
			}
			return finalCost;
		}

		/// <summary>
		/// Takes cards from the top of the library until the hand reaches MaxHandAfterDraw or the
		/// library runs out. Ids are gathered first and moved afterwards so removals do not shift
		/// the indexes being read; example: max 5, hand 3, library 1 moves one card.
		/// </summary>
		public void DrawCardsToMaxHand()
		{
			var cardIdToDraw = new List<int>();
			for (int i = 0; i < hand.MaxHandAfterDraw - hand.Count; i++)
			{
				if (i >= library.Count)
				{
					break;
				}

				cardIdToDraw.Add(library[i]);
			}
			foreach (var cardId in cardIdToDraw)
			{
				hand.AddCard(cardId);
				library.RemoveCard(cardId);
			}
		}

		/// <summary>
		/// Refills the library in deck order without shuffling and leaves the hand untouched.
		/// </summary>
		public void ChangeCardInfo(Duel duel, PlayerNo playerNo, List<CardInfo> cardInfos, int startId)
		{
			deck.ChangeCardInfo(duel, playerNo, cardInfos, startId);
			library.Clear();
			var cardList = deck.GetCards();
			foreach (var card in cardList)
			{
				library.Enqueue(card.CardId);
			}
		}

		/// <summary>
		/// Cards already in hand are dropped, not returned to the library; the top MaxHandAfterDraw
		/// library cards replace them, or fewer if the library is shorter.
		/// </summary>
		private void InitializeHand()
		{
			var cardIdToDraw = new List<int>();

			for (int i = 0; i < hand.MaxHandAfterDraw; i++)
			{
				if (i >= library.Count )
				{
					break;
				}

				cardIdToDraw.Add(library[i]);
			}
			hand.Clear();
			foreach (var cardId in cardIdToDraw)
			{
				hand.AddCard(cardId);
				library.RemoveCard(cardId);
			}
		}

		public bool HasSynergy( string synergy )
		{
			return synergys.ContainsKey(synergy);
		}

		public int GetSynergyCount( string synergy)
		{
			int result = 0;
			// A missing synergy leaves result at 0.
			synergys.TryGetValue(synergy, out result);
			return result;
		}

		/// <summary>
		/// Returns the key with the highest count, keeping the first one reached on ties; empty
		/// string when no count is above 0.
		/// </summary>
		public string GetMostHaveSynergy()
		{
			int maxValue = 0;
			string result = string.Empty;
			foreach (var kvp in synergys)
			{
				if( maxValue < kvp.Value)
				{
					result = kvp.Key;
					maxValue = kvp.Value;
				}
			}
			return result;
		}

		/// <summary>
		/// A sum of exactly 0 deletes the entry so HasSynergy turns false; negative sums are
		/// stored.
		/// </summary>
		public void AddSynergyCount(string synergy, int value)
		{
			int currentSynergyValue = GetSynergyCount(synergy);
			currentSynergyValue += value;
			if( currentSynergyValue == 0)
			{
				synergys.Remove(synergy);
			}
			else
			{
				synergys[synergy] = currentSynergyValue;
			}
		}

		private void SetSynergys(Dictionary<string, int> inputSynergys)
		{
			synergys.Clear();
			foreach ( var kvp in inputSynergys )
			{
				synergys.Add( kvp.Key, kvp.Value);
			}
		}

		public void ResetSynergys()
		{
			synergys.Clear();
		}

		// 이 플레이어가 마지막으로 한 행동 (AddUsedAction/SetPlayerLastUsedAction 이 설정, ClearLastUsedAction 이 지움)
		public LastUsedAction LastUsedAction { get; set; }

		public LastUsedAction GetLastUsedAction()
		{
			return LastUsedAction;
		}

		// 이 플레이어가 기절시킨 캐릭터 수 (KnockOutRecord 가 기록)
		public int KoCount
		{
			get { return Records.Get(ObjectiveType.KnockOut); }
		}

		// 이 플레이어가 상대 리더를 공격(전열 공격)한 횟수 (AllOutAttack 이 기록)
		public int AttackCount
		{
			get { return Records.Get(ObjectiveType.LineAttack); }
		}

		/// <summary>
		/// Percentage as a decimal; example: HP 30 of MaxHp 120 gives 25, and MaxHp 0 throws
		/// DivideByZeroException.
		/// </summary>
		public decimal GetHpRatio()
		{
			return (decimal)HP / MaxHp * 100;
		}

		// 사카아르 아레나: 이번 턴에 남은 행동력 (SetActingPower 가 설정)
		public int ActingPower { get; set; }

		// 이 플레이어에게만 적용되는 전투 설정 (SetPlayerBattleConfig 가 설정)
		public Dictionary<string, bool> BattleConfig { get; set; }
	}
}
