/*
 * Extends the duel with one card wheel per player and the slot-machine phase loop. The fresh-duel
 * constructor builds each wheel from its player's deck, empties both hands and sets the
 * battlefield to slot-machine type. The JSON constructor takes saved wheels, and the copy
 * constructor clones the source duel's wheels. The phase overrides define the loop: begin,
 * spinning, action card, main, then begin again.
 */
using EvtaRel.Data;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Types = EvtaRel.Duel;

namespace EvtaRel.Duel
{
    public class SlotMachineDuel : Duel
    {
        public enum RuleType
        {
            RuleTypeA,
            RuleTypeB,
            RuleTypeC,
        }

        /// <summary>
        /// Every constructor puts Player1's wheel at index 0 and Player2's at index 1, and
        /// GetCardWheel relies on that order.
        /// </summary>
        public readonly CardWheel[] CardWheels;

        public SlotMachineDuel(DuelParameter duelParameter,
                               ICardFactory cardFactory,
                               TriggerTable triggerTable,
                               SynergyTable synergyTable,
                               CardLevelEnhanceTable cardEnhanceTable,
                               TurnByCosmicFragmentTable turnByCosmicFragmentTable,
                               BattleConfigData battleConfig)
                : base(duelParameter, cardFactory, triggerTable, synergyTable,
                       cardEnhanceTable, turnByCosmicFragmentTable, battleConfig)
        {
            Player player1 = GetPlayer(PlayerNo.Player1);
            Player player2 = GetPlayer(PlayerNo.Player2);

            // The wheels are built after the base constructor has set up the players, because each
            // wheel reads its player's deck. Building a wheel also marks that deck's character
            // cards as not trigger-usable.
            CardWheels = new CardWheel[]
            {
                new CardWheel(this, player1.GetDeck()),
                new CardWheel(this, player2.GetDeck()),
            };

            // Both players start with an empty hand. In this mode, cards reach the hand through
            // SelectCardFromSlotMachine.
            InitializeHand(PlayerNo.Player1);
            InitializeHand(PlayerNo.Player2);

            Battlefield.SetBattlefieldType(BattlefieldType.SlotMachine);
        }

        [JsonConstructor]
        public SlotMachineDuel(int turn, int campaignStartTurn, PlayerNo turnSide, Phase phase, bool isDuelEnd, 
            PlayerNo winner, DuelType duelType, int stageID, Battlefield battlefield, 
            PlayerNo myPlayerNo, Queue<UsedEventCardInfo> usedEventCardInfos, Queue<UsedTriggerEventCardInfo> usedTriggerEventCardInfos, UsedEventCardInfo lastUsedEventCardInfo, 
            Player[] players, List<DuelFlag> flags, int conditionId, Wave wave, List<string> notToDrawCardsList, 
            List<AI.AIPlayer> aiPlayers, int campaignStep, Dictionary<string, string> dialogues, int[] initialPlayerResource, 
            int initialFieldResource, DateTime duelTimerStartTime, TimeSpan duelTime, DateTime mainPhaseEndTime, 
            int aiPanelty, bool isDebugUsable, int duelVersion, List<int> turnTimeTable, BattleConfigData battleConfig, 
            CardWheel[] cardWheels, List<UsedEventCardInfo> usedEventCardList)
            : base(turn, campaignStartTurn, turnSide, phase, isDuelEnd,
                   winner, duelType, stageID, battlefield, myPlayerNo, usedEventCardInfos, usedTriggerEventCardInfos, lastUsedEventCardInfo,
                   players, flags, conditionId, wave, notToDrawCardsList, aiPlayers, campaignStep, dialogues, initialPlayerResource,
                   initialFieldResource, duelTimerStartTime, duelTime, mainPhaseEndTime, aiPanelty, isDebugUsable, duelVersion, turnTimeTable, battleConfig)
        {
            // Only the first two saved wheels are used; fewer than two throws an
            // IndexOutOfRangeException.
            CardWheels = new CardWheel[] { cardWheels[0], cardWheels[1] };
        }

        public SlotMachineDuel(SlotMachineDuel inputDuel) : base(inputDuel)
        {
            // Each cloned wheel gets the matching player's deck as read from inputDuel, plus a
            // copy of that wheel's card IDs.
            Deck player1Deck = inputDuel.GetPlayer(PlayerNo.Player1).GetDeck();
            Deck player2Deck = inputDuel.GetPlayer(PlayerNo.Player2).GetDeck();

            CardWheels = new CardWheel[]
            {
                inputDuel.GetCardWheel(PlayerNo.Player1).Clone(player1Deck),
                inputDuel.GetCardWheel(PlayerNo.Player2).Clone(player2Deck),
            };
        }

        void InitializeHand(PlayerNo playerNo)
        {
            Player player = GetPlayer(playerNo);
            Hand hand = player.GetHand();

            hand.Clear();
        }

        public CardWheel GetCardWheel(PlayerNo playerNo)
        {
            // This casts playerNo straight to an index, so it works only while Player1 and Player2
            // convert to 0 and 1.
            return CardWheels[(int)playerNo];
        }

        public override Phase GetNextPhase(Phase p)
        {
            // Example: SlotMainPhase maps to SlotBeginPhase, which closes the loop. Any phase
            // outside the four returns SlotMainPhase.
            switch (p)
            {
                case Phase.SlotBeginPhase:
                    return Phase.SlotSpinningPhase;
                case Phase.SlotSpinningPhase:
                    return Phase.SlotActionCardPhase;
                case Phase.SlotActionCardPhase:
                    return Phase.SlotMainPhase;
                case Phase.SlotMainPhase:
                    return Phase.SlotBeginPhase;
            }

            return Phase.SlotMainPhase;
        }

        public override Phase GetBeforePhase(Phase p)
        {
            // SlotBeginPhase has no case and falls through to SlotMainPhase, matching the loop's
            // wrap-around.
            switch (p)
            {
                case Phase.SlotSpinningPhase:
                    return Phase.SlotBeginPhase;
                case Phase.SlotActionCardPhase:
                    return Phase.SlotSpinningPhase;
                case Phase.SlotMainPhase:
                    return Phase.SlotActionCardPhase;
            }

            return Phase.SlotMainPhase;
        }

        public override bool IsAutoStartPhase(Phase p)
        {
            // Of the four slot phases, only SlotActionCardPhase returns false; any other phase
            // also returns false.
            switch (p)
            {
                case Phase.SlotBeginPhase:
                case Phase.SlotSpinningPhase:
                case Phase.SlotMainPhase:
                    return true;
            }

            return false;
        }

        public override object Clone()
        {
            // The copy constructor clones the wheels along with the base state.
            // EndSlotMachineMainPhase runs attack executions on such a clone.
            SlotMachineDuel clone = new SlotMachineDuel(this);
            return clone;
        }
    }
}
