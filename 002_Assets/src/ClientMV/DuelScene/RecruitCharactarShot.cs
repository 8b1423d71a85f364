/*
 * Builds the shots that place a character card into a slot. RecruitCharacterShot handles a card
 * played from hand: it shows or discards the card depending on whose it is, then adds a battle log
 * and the recruit message. After the card's recruit duration it adds the attack and HP messages.
 * RecruitCharacterScriptShotBase works out base HP and attack once from the card data and the
 * enhance table, and builds the three messages from them. RecruitCharacterScriptShot and the
 * trigger variant build on that base. They differ only in how they choose sound and the wait
 * between the recruit message and the stats.
 */
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Data;
using ClientMV.Data;
using ClientMV.Presentation;
using System.Linq;

namespace ClientMV.DuelScene
{
	using static ClientMV.Data.DB;
	public class RecruitCharacterShot : PresentationShotBase {
		/// <summary>
		/// Passes a null option to the full constructor.
		/// </summary>
		public RecruitCharacterShot(Duel duel, PlayerNo playerNo, SlotEnum slotEnum, CardDesc card, int getResourceCount) : this(duel, playerNo, slotEnum, card, getResourceCount, null)
		{
		}

		/// <summary>
		/// Each message is added at whatever duration holds at that moment. The order of the
		/// duration increases below therefore decides when each step plays.
		/// </summary>
		public RecruitCharacterShot(Duel duel, PlayerNo playerNo, SlotEnum slotEnum, CardDesc card, int getResourceCount, RecruitOption option) : base()
		{
			EffectPreload.TryLoadCardEffects(card.Name, isEtb:false);

			// The two sides differ. The local player's card is shown in the center only when an
			// observer module is present. The opponent's card is always discarded and shown in the
			// center.
			if (duel.MyPlayerNo == playerNo)
			{
                if(Melvezo.GameSystem.FindModule<ObserverDuelModule>() != null)
                {
                    messages.Add(duration, new ShowCenterCardFromHandMessage {
                        Player = playerNo,
                        CardToShow = card,
                        Option = option
                    });
                    // The three waits add up. With, say, 0.5, 1.0 and 0.3, the discard and every
                    // later message go in 1.8 later.
                    duration += ClientMV.Data.DB.PresentationDataRepository.Data.PlayerHand.CenterPositionDuration;     //大きく見せる
                    duration += ClientMV.Data.DB.PresentationDataRepository.Data.Common.ShowCenterCardWaitDuration;
                    duration += ClientMV.Data.DB.PresentationDataRepository.Data.Common.ShowCenterCardFadeOutDuration;
                }

				// Added after the center display when that display ran; otherwise added at the
				// starting duration.
				messages.Add(duration, new DiscardMyCardMessage {
					CardIdToDiscard = card.CardId
				});
				var hand = duel.GetPlayer(playerNo).GetHand();
				var handIds = hand.CardIdList.ToList();
				handIds.Remove(card.CardId);
			}
			else {
                // The penalty ratio is read from the duel only in Challenge duels; every other
                // duel type passes 0.
                var aiPanelty = 0;
                if (duel.DuelType == DuelType.Challenge) {
                    aiPanelty = duel.AIPanelty;
                }
                messages.Add(duration, new DiscardOpponentCardMessage {
                    CardsToDiscard = new List<CardDesc> { card }
                });
                // Shares the discard's duration, so the discard and the center display start
                // together.
                messages.Add(duration, new ShowCenterCardFromHandMessage {
                    Player = playerNo,
                    CardToShow = card,
                    AIPenaltyAddStatRatioAIPenalty = aiPanelty,
                    Option = option                        
                });
                duration += ClientMV.Data.DB.PresentationDataRepository.Data.PlayerHand.CenterPositionDuration; //大きく見せる
                duration += ClientMV.Data.DB.PresentationDataRepository.Data.Common.ShowCenterCardWaitDuration;
                duration += ClientMV.Data.DB.PresentationDataRepository.Data.Common.ShowCenterCardFadeOutDuration;
			}

			// The log, the recruit message and the stat values all come after any center-display
			// waits added above.
			var logText = BattleLogFactory.Recruit(card.Name, getResourceCount);
			messages.Add(duration, new ShowBattleLog(logText));
			var cardData = CardDataRepository.GetCardData(card.Name);

			// Uses the same base HP and attack calculation as RecruitCharacterScriptShotBase, so
			// both recruit paths give a card the same stats.
			var recruitHP = EvtaRel.Duel.Character.CalculateBaseHp(duel.DuelType, card, cardData, duel.CardEnhanceTable.EnhanceTable);
			var recruitAttack = EvtaRel.Duel.Character.CalculateBaseAttack(duel.DuelType, card, cardData, duel.CardEnhanceTable.EnhanceTable);
			messages.Add(duration, new RecruitCharacterMessage {
				SlotEnum = slotEnum,
				CardToRecruit = card,
				Hp = recruitHP,
				PresentationData = CardDataRepository.GetCardPresentationData(card.Name).Common.Appear,
            });

			// Stats are set only after the card's recruit duration has passed, so they appear once
			// the entry presentation is over.
			var data = CardDataRepository.GetCardPresentationData(card.Name);
			duration += data.GetRecruitDuration();

			messages.Add(duration, new SetCharacterAttackMessage {
				CardID = card.CardId,
				Attack = recruitAttack
			});
			messages.Add(duration, new SetCharacterHpMessage {
				CardID = card.CardId,
                Hp = recruitHP
			});
		}
    }

    /// <summary>
    /// Keeps the slot, the card and the base stats computed at construction. Every message an
    /// instance creates later therefore carries the same values, however many times the helpers are
    /// called.
    /// </summary>
    public class RecruitCharacterScriptShotBase : PresentationShotBase {
	    private readonly CardDesc cardDesc;
	    private readonly int baseHp;
	    private readonly int baseAttack;
	    private readonly SlotEnum slotEnum;
	    
	    /// <summary>
	    /// Looks up the card data by the card's name. Base HP and attack depend on the duel type
	    /// and on the duel's enhance table.
	    /// </summary>
	    public RecruitCharacterScriptShotBase(Duel duel, SlotEnum slotEnum, CardDesc cardDesc) {
		    var cardData= ClientMV.Data.DB.CardDataRepository.GetCardData(cardDesc.Name);
		    baseHp = EvtaRel.Duel.Character.CalculateBaseHp(duel.DuelType, cardDesc, cardData, duel.CardEnhanceTable.EnhanceTable);
		    baseAttack = EvtaRel.Duel.Character.CalculateBaseAttack(duel.DuelType, cardDesc, cardData, duel.CardEnhanceTable.EnhanceTable);
		    this.slotEnum = slotEnum;
		    this.cardDesc = cardDesc;
	    }
	    
        /// <summary>
        /// スロットにキャラを登場させるMessageを作成。
        /// 演出とキャラのステータスセットを分離する場合はこれを使う
        /// </summary>
        protected RecruitCharacterMessage CreateRecruitCharacterMessage(CharacterAppear presData, bool playSound)
        {
            return new RecruitCharacterMessage
            {
                SlotEnum = slotEnum,
                CardToRecruit = cardDesc,
                Hp = baseHp,
                PresentationData = presData,
                PlaySound = playSound
            };
        }
        
        /// <summary>
        /// キャラの攻撃力セットを行うMessageを作成
        /// </summary>
        protected SetCharacterAttackMessage CreateSetCharacterAttackMessage()
        {
	        return new SetCharacterAttackMessage {
		        CardID = cardDesc.CardId,
		        Attack = baseAttack
	        };
        }
        
        /// <summary>
        /// キャラの体力セットを行うMessageを作成
        /// </summary>
        protected SetCharacterHpMessage CreateSetCharacterHpMessage()
        {
	        return new SetCharacterHpMessage {
		        CardID = cardDesc.CardId,
		        Hp = baseHp
	        };
        }
    }
    
    /// <summary>
	/// スクリプトからの召喚ショット
	/// </summary>
    public class RecruitCharacterScriptShot: RecruitCharacterScriptShotBase {

        /// <param name="isQuickRecruit">複数キャラクターの一括召喚かどうか</param>
        public RecruitCharacterScriptShot(
	        Duel duel,
	        SlotEnum slotEnum,
	        CardDesc card,
	        bool isQuickRecruit = false,
	        WaveOrder waveOrder = WaveOrder.None) : base(duel, slotEnum, card)
        {
            // The effect preload is skipped for stage IDs up to and including the last tutorial
            // stage.
            if (duel.StageID > AssetBundle.AssetBundleModule.LastStageOfTutorial)
            {
               EffectPreload.TryLoadCardEffects(card.Name, isEtb: false);
            }
            var data = CardDataRepository.GetCardPresentationData(card.Name);
            var appear = data.Common.Appear;
            
            //キャラクタースロットにカードを配置
            var playSound = isQuickRecruit ? waveOrder == WaveOrder.First : true;
            // In a quick recruit, only the First wave plays the sound: First gives true, Last
            // gives false. Outside a quick recruit, sound always plays.
            messages.Add(duration, CreateRecruitCharacterMessage(appear, playSound));

            //まとまったキャラを召喚している時は掴み演出を繋げる
            var dur = isQuickRecruit && waveOrder != WaveOrder.Last
                ? PresentationDataRepository.Data.Common.MultipleCharacterSummonDelay
                : data.GetRecruitDuration();
            // In a quick recruit, each unit except the Last waits only the shorter multiple-summon
            // delay, so the next recruit follows quickly. The Last unit, or a lone recruit, waits
            // the full recruit duration before its stats are set.
            duration += dur;
            
            messages.Add(duration, CreateSetCharacterAttackMessage());
            messages.Add(duration, CreateSetCharacterHpMessage());
        }
	}
}
