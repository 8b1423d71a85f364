/*
 * Builds timed presentation sequences for the slot-machine duel mode by adding messages to the
 * inherited messages timeline at the current duration, which the steps advance as they go. The
 * recruit shot runs its local actions in a fixed order: stop both wheels, show the wheel
 * characters, recruit both players' characters slot pair by slot pair, add non-character picks to
 * the local hand, then clear both portals. The combat shot walks per-slot results and hands each
 * hit to the combat shot factory or to the direct leader attack shot, whose static side flag is
 * shared by every instance.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
	/// <summary>
	/// Entries whose SlotEnum has a value are matched to board slots below; the hand step reads
	/// only CardId and IsCharacterCard.
	/// </summary>
	public class RecruitCharacterFromSlotMachineShot : PresentationShotBase
	{
		public RecruitCharacterFromSlotMachineShot(global::EvtaRel.Duel.Duel duel,
			List<SelectedCardInfo> player1SlotEnumCardPair, List<SelectedCardInfo> player2SlotEnumCardPair)
		{

			// Each local action writes to the shot's own duration, so calls made later in the
			// constructor see the time advanced by earlier ones.
			var addCardToSlotMachine = new System.Action<global::EvtaRel.Duel.Duel, PlayerNo>((_duel, playerNo) =>
			{
				var cardList = (playerNo == PlayerNo.Player1) ? player1SlotEnumCardPair : player2SlotEnumCardPair;

				// An empty list adds no stop message for that player.
				if (cardList.Count > 0)
				{
					// Integer halving picks the middle entry: 5 cards give index 2 and 4 cards
					// also give index 2, the same entry flagged IsCenter in the next action.
					int _index = cardList.Count / 2;
					string _name = _duel.FindCardDesc(cardList[_index].CardId).Name;
					messages.Add(duration, new StopWheelAtMessage()
					{
						Player = playerNo,
						CardName = _name,
					});
				}
			});

			var addCharacterToSlotMachine = new System.Action<global::EvtaRel.Duel.Duel, PlayerNo>((_duel, playerNo) =>
			{
				var cardList = (playerNo == PlayerNo.Player1) ? player1SlotEnumCardPair : player2SlotEnumCardPair;

				// Every entry shares one start time, and exactly one per non-empty list gets
				// IsCenter.
				int _index = cardList.Count / 2;
				for (int i = 0; i < cardList.Count; i++)
				{
					var cardPair = cardList[i];
					var cardName = _duel.FindCardDesc(cardPair.CardId).Name;
					messages.Add(duration, new SelectCharacterFromCardWheelMessage()
					{
						Player = playerNo,
						CardName = cardName,
						IsCenter = (i == _index)
					});

				}
			});

			// Queues the log, recruit, attack and HP messages at the current time without
			// advancing it; HP and attack are base values from the duel type, the card, its master
			// data and the enhance table, and the same HP goes to both the recruit and the HP
			// message.
			var recruitCharacter = new System.Action<SlotEnum, CardDesc>((slotEnum, card) =>
			{
				//雑魚召喚ログ
				string log = BattleLogFactory.Recruit(card.Name, 0);
				messages.Add(duration, new ShowBattleLog(log));
				CardData masterData = DB.CardDataRepository.GetCardData(card.Name);
				var hp = EvtaRel.Duel.Character.CalculateBaseHp(duel.DuelType, card, masterData, duel.CardEnhanceTable.EnhanceTable);
				var attack = EvtaRel.Duel.Character.CalculateBaseAttack(duel.DuelType, card, masterData, duel.CardEnhanceTable.EnhanceTable);
				messages.Add(duration, new RecruitCharacterMessage()
				{
					SlotEnum = slotEnum,
					CardToRecruit = card,
					Hp = hp,
					PresentationData = DB.CardDataRepository.GetCardPresentationData(card.Name).Common.Appear//召喚演出を渡す
				});
				messages.Add(duration, new SetCharacterAttackMessage()
				{
					CardID = card.CardId,
					Attack = attack
				});
				messages.Add(duration, new SetCharacterHpMessage()
				{
					CardID = card.CardId,
					Hp = hp
				});
			});

			//遅延分を入れないと召喚演出が見えない為
			int recruitCount = 0;
			
			// Recruits the first player1 entry whose slot matches player1SlotEnum and the first
			// player2 entry matching player2SlotEnum; a pair with no match on either side still
			// advances the timeline but is not counted in recruitCount.
			var recruitCharacterFromWheel = new System.Action<global::EvtaRel.Duel.Duel, SlotEnum, SlotEnum>((_duel, player1SlotEnum, player2SlotEnum) =>
			{
				//プレイヤーがもっていて、相手がもっていないからCPUが召喚する必要がある
				float init = duration;
				bool recruited = false;

				var card = (CardDesc)null;
				foreach (var selectedCardInfo in player1SlotEnumCardPair)
				{
					if (selectedCardInfo.SlotEnum.HasValue && selectedCardInfo.SlotEnum.Value == player1SlotEnum)
					{
						card = _duel.FindCardDesc(selectedCardInfo.CardId);
						break;
					}
				}

				if (card != null)
				{
					recruitCharacter(player1SlotEnum, card);
					recruited = true;
				}

				var cpuCard = (CardDesc)null;
				foreach (var selectedCardInfo in player2SlotEnumCardPair)
				{
					if (selectedCardInfo.SlotEnum.HasValue && selectedCardInfo.SlotEnum.Value == player2SlotEnum)
					{
						cpuCard = _duel.FindCardDesc(selectedCardInfo.CardId);
						break;
					}
				}

				if (cpuCard != null)
				{
					// Rewinds to the start time so the second player's recruit lines up with the
					// first player's.
					duration = init;
					recruitCharacter(player2SlotEnum, cpuCard);
					recruited = true;
				}

				if (recruited)
				{
					recruitCount++;
				}
				
				// Staggers consecutive slot pairs by 0.2s; the three calls below add 0.6s in
				// total.
				duration += .2f;
			});
			
			//手札に加える演出
			var showCardDrawForSlotMachine = new System.Action<global::EvtaRel.Duel.Duel, List<SelectedCardInfo>>((_duel, _selectedCardInfo) =>
			{
				// Starts from the local player's current hand size and counts each queued card, so
				// with room for one more card only the first non-character pick is shown and the
				// rest are skipped.
				var cardCount = duel.GetPlayer(_duel.MyPlayerNo).GetHand().Count;
				foreach (var pair in _selectedCardInfo)
				{
					if (!pair.IsCharacterCard)
					{
						//手札が溢れている場合は演出しない
						if (cardCount >= DuelConstant.BlitzHandMaxCount)
						{
							continue;
						}
						var resultCard = _duel.FindCardDesc(pair.CardId);

						AddMyHandCardMessage message;
						message = new AddMyHandCardMessage()
						{
							CardToAdd = resultCard,
							Level = resultCard.Level,
							ShowAnimation = true,
						};
						messages.Add(duration, message);

						// Each shown card delays the next by the configured add-to-hand duration,
						// so cards arrive one after another.
						duration += DB.PresentationDataRepository.Data.PlayerHand.AddMyHandCardDuration;

						cardCount++;
					}
				}
			});

			addCardToSlotMachine(duel, PlayerNo.Player1);
			addCardToSlotMachine(duel, PlayerNo.Player2);

			// スロットマシン表示演出
			duration += 0.8f;

			addCharacterToSlotMachine(duel, PlayerNo.Player1);
			addCharacterToSlotMachine(duel, PlayerNo.Player2);

			// ドラフト＆スロットマシン表示演出
			duration += DB.PresentationDataRepository.Data.BlitzModeData.RecruitPortalWaitDuration;
			
			// Pairs player1's Slot4 to Slot6 with player2's Slot1 to Slot3 in order, one pair per
			// call.
			recruitCharacterFromWheel(duel, SlotEnum.Slot4, SlotEnum.Slot1);
			recruitCharacterFromWheel(duel, SlotEnum.Slot5, SlotEnum.Slot2);
			recruitCharacterFromWheel(duel, SlotEnum.Slot6, SlotEnum.Slot3);
			
			// Only the local player's picks are shown entering the hand.
			var playerSelected = duel.MyPlayerNo == PlayerNo.Player1 ? player1SlotEnumCardPair : player2SlotEnumCardPair;
			showCardDrawForSlotMachine(duel, playerSelected);

			// The wait grows with recruited pairs: with three pairs recruited, 0.5 + 3 × 0.2 =
			// 1.1s before both portals are cleared.
			duration += 0.5f + recruitCount * 0.2f;
			
			// Both removals share one time and carry no CardName, unlike
			// RemoveCharacterFromCardWheelShot.
			messages.Add(duration, new RemoveCharacterFromCardPortalMessage()
			{
				Player = PlayerNo.Player1
			});
			messages.Add(duration, new RemoveCharacterFromCardPortalMessage()
			{
				Player = PlayerNo.Player2
			});
		}
	}

	class RemoveCharacterFromCardWheelShot : PresentationShotBase
	{
		public RemoveCharacterFromCardWheelShot(PlayerNo playerNo, string cardName)
		{
			messages.Add(duration, new RemoveCharacterFromCardPortalMessage()
			{
				Player = playerNo,
				CardName = cardName
			});
		}
	}

	class SetCardWheelShot : PresentationShotBase
	{
		public SetCardWheelShot(PlayerNo playerNo, List<CardDesc> cardList)
		{
			// Only name and level of each card are sent, in the order of cardList.
			var deck = new List<CardInfo>();
			foreach (var card in cardList)
			{
				deck.Add(new CardInfo(card.Name, card.Level));
			}

			messages.Add(duration, new SetCardPortalMessage()
			{
				Player = playerNo,
				Deck = deck
			});
		}
	}

	/// <summary>
	/// Plays per-slot combat results in list order, 0.6s apart, then waits 0.5s more.
	/// </summary>
	class SlotMachineCombatShot : PresentationShotBase
	{
		public SlotMachineCombatShot(PlayerNo side, PlayerNo myPlayerNo, List<ICombatPerSlotResult> combatResultList)
		{
			//攻撃者以外を立体表示する
			var shotFactory = Melvezo.GameSystem.FindModule<CombatShotFactory>();

			foreach (var combatPerSlotResult in combatResultList)
			{
				var combatPerSlotLeaderResult = combatPerSlotResult as CombatPerSlotLeaderResult;
				if (combatPerSlotLeaderResult != null)
				{
					// A leader result that leaves no HP plays the all-out cut-in and then the
					// finishing leader shot, and break ends the loop, so later results are not
					// played and this iteration's 0.6s step is skipped.
					if (combatPerSlotLeaderResult.LeaderResult.HpRemains <= 0)
					{
						var isMyAttack = combatPerSlotLeaderResult.AttackerPlayerNo == myPlayerNo;
						// duration takes Merge's return value here, so the leader shot below is
						// placed after the cut-in.
						duration = Merge(new AllOutAttackPlayCharacterCutInShot(isMyAttack, combatPerSlotLeaderResult.Attacker.CardName), duration);

						Merge(shotFactory.CreateShot(combatPerSlotLeaderResult, true), duration);
						break;
					}
					else
					{
						// Non-fatal leader hits always pass true for isMyAttack, whichever side
						// attacks.
						Merge(new DirectLeaderAttackForSlotMachineModeShot(combatPerSlotLeaderResult, true), duration);
					}
				}

				// A result that is neither type adds no shot but still advances 0.6s.
				var combatPerSlotCharacterResult = combatPerSlotResult as CombatPerSlotCharacterResult;
				if (combatPerSlotCharacterResult != null)
				{
					Merge(shotFactory.CreateEachOtherShot(combatPerSlotCharacterResult), duration);
				}

				//演出の円滑化
				duration += 0.6f;
			}

			//演出の円滑化
			duration += 0.5f;
		}
	}
	
	class DirectLeaderAttackForSlotMachineModeShot : PresentationShotBase
	{
		/// <summary>
		/// Static, so it persists across instances: each cut-in flips it, alternating left and
		/// right over successive direct attacks.
		/// </summary>
		public static bool IsRight = false;

		public DirectLeaderAttackForSlotMachineModeShot(CombatPerSlotLeaderResult combatPerSlotLeaderResult, bool isMyAttack)
		{
			messages.Add(duration, new CommonSideCutInMessage()
			{
				CardName = combatPerSlotLeaderResult.Attacker.CardName,
				IsRightSide = IsRight,
				IsMyAttack = isMyAttack,
			});

			IsRight = !IsRight;
			duration += 0.55f;

			var shotFactory = Melvezo.GameSystem.FindModule<CombatShotFactory>();
			var shot = shotFactory.CreateShot(combatPerSlotLeaderResult, false);
			Merge(shot, duration);
			// Advances to the shot's hit timing so the camera shake lands on the hit.
			duration += shot.GetHitTiming();

			TriggerMessage.PlayCameraShake(messages, duration, 0.3f, 0.3f, 60);

			// Leaves 1s after the hit before anything merged later.
			duration += 1;
		}
	}

	class StartSlotMachineTimerShot : PresentationShotBase
	{
		public StartSlotMachineTimerShot(PlayerNo playerNo, float time, bool showTimer, System.Action stopAction)
		{
			// EndTime is fixed from the UTC clock when the shot is built, so any delay before the
			// message plays shortens the visible countdown.
			messages.Add(duration, new StartSlotTimerMessage()
			{
				Player = playerNo,
				EndTime = System.DateTime.UtcNow + System.TimeSpan.FromSeconds(time),
				ShowTimer = showTimer,
				StopAction = stopAction
			});
		}
	}
}
