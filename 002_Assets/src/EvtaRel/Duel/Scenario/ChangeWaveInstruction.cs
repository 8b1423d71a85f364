/*
 * Ends a wave for one player by queuing actions that discard the whole hand, return used cards to
 * the library, pass the turn to EndSide and draw a new hand. The draw list is built in two passes
 * over the player's library: first the cards named in DrawCardNames, then library cards in library
 * order until the hand limit is reached. These actions are appended after whatever base.Process
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Execution;
using Debug = UnityEngine.Debug;
using Hand = EvtaRel.Duel.Hand;
using Newtonsoft.Json;
using PlayerPrefs = UnityEngine.PlayerPrefs;


namespace EvtaRel.Duel.Scenario
{
    public class ChangeWaveInstruction : Instruction
    {
        /// <summary>
        /// The side that SetTurnSide hands the turn to when the wave changes.
        /// </summary>
        [JsonProperty]
        public PlayerNo EndSide;

        /// <summary>
        /// Card names placed at the front of the draw list. Names the library cannot find are
        /// skipped.
        /// </summary>
        [JsonProperty]
        public List<string> DrawCardNames;

        public ChangeWaveInstruction(PlayerNo playerNo, Wave.Number waveNumber, Phase phase) : base(playerNo, waveNumber, phase)
        {
        }

        public override List<IDuelAction> Process(Duel duel)
        {
            List<IDuelAction> actions = base.Process(duel);
            Player player = duel.GetPlayer(PlayerNo);

            Hand hand = player.GetHand();

            // Copies the hand's ids into a separate list, so the discard action holds its own list
            // rather than the hand's collection.
            List<int> handCardIdList = new List<int>();
            foreach (int cardId in hand.CardIdList)
            {
                handCardIdList.Add(cardId);
            }

            actions.Add(new DuelActionDiscardCard(PlayerNo, handCardIdList));
            actions.Add(new AddExecutionScript(PlayerNo, new AddCardToLibraryFromUsedZone(PlayerNo)));
            actions.Add(new AddExecutionScript(PlayerNo, new SetTurnSide(EndSide)));

            List<int> drawCardIdList = new List<int>();

            Library library = player.GetLibrary();

            // Named cards come first. When FindCardByName returns null, that name is dropped
            // silently.
            foreach (string cardName in DrawCardNames)
            {
                CardDesc cardDesc = library.FindCardByName(cardName);
                if (cardDesc != null)
                {
                    drawCardIdList.Add(cardDesc.CardId);
                }
            }
            
            int maxHandAfterDraw = hand.MaxHandAfterDraw;
            int libraryMax = library.Count;
            // Fills from the library in its own order until the list has maxHandAfterDraw entries,
            // skipping ids already chosen by name. If the named cards alone reach the limit,
            // nothing more is added. If they exceed it, the list stays longer than the limit.
            foreach (int cardId in library.CardIdList)
            {
                if (drawCardIdList.Count >= maxHandAfterDraw)
                {
                    break;
                }

                if (!drawCardIdList.Contains(cardId))
                {
                    drawCardIdList.Add(cardId);
                }
            }

            // library.Count is read here, while Process builds the list, before any queued action
            // has run. For example, 30 cards with a limit of 5 give drawCount 25.
            int drawCount = libraryMax - maxHandAfterDraw;
            
            int usedHandMax = player.GetHand().MaxHandAfterDraw;
            
            // usedHandMax comes from the same hand, so it equals maxHandAfterDraw. handMaxCount is
            // therefore the smaller of (library size minus limit) and the limit. With a limit of
            // 5, 30 cards give 5 and 7 cards give 2. A library smaller than the limit gives a
            // negative count.
            int min = Math.Min(drawCount, usedHandMax);
            int handMaxCount = Math.Min(drawCount, min);

            // DrawCard receives the full candidate list together with handMaxCount.
            actions.Add(new AddExecutionScript(PlayerNo, new DrawCard(PlayerNo, drawCardIdList, handMaxCount, false)));
            return actions;
        }
    }
}
