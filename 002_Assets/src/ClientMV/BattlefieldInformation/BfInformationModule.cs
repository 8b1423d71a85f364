/*
 * Builds read-only snapshots of the current duel for callers. Each method looks up the DuelModule
 * through GameSystem at call time and reads its Duel, then wraps a slot, a player, the area
 * conditions or an AI player's wave decks in an information object. No state is kept between
 * calls, so each result reflects the duel at the moment of the call.
 */
using System.Collections.Generic;
using System.Linq;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;

namespace ClientMV.BattlefieldInformation
{
    public class BfInformationModule : Module
    {
        public SlotInformation GetSlotInformation(SlotEnum slotEnum)
        {
            var duelModule = GameSystem.FindModule<DuelModule>();
            var duel = duelModule.Duel;

            var slot = duel.Battlefield.GetSlot(slotEnum);
            return new SlotInformation(slot);
        }

        public PlayerInformation GetPlayerInformation(PlayerNo playerNo)
        {
            var duelModule = GameSystem.FindModule<DuelModule>();

            var player = duelModule.Duel.GetPlayer(playerNo);
            return new PlayerInformation(duelModule.Duel, player);
        }

        public List<AreaConditionInformation> GetAreaConditionInformations()
        {
            var duelModule = GameSystem.FindModule<DuelModule>();
            var battlefield = duelModule.Duel.Battlefield;

            var infos = new List<AreaConditionInformation>();
            // Area conditions are collected in the order ForeachAreaCondition visits them; with
            // none the list comes back empty.
            battlefield.ForeachAreaCondition((condition) => { infos.Add(new AreaConditionInformation(condition)); });

            return infos;
        }

        public List<WaveDeckInformation> GetWaveDeckInformation(PlayerNo playerNo)
        {
            var duelModule = GameSystem.FindModule<DuelModule>();
            var infos = new List<WaveDeckInformation>();

            var duel = duelModule.Duel;

            // PvP duels have no AI player, so they return the empty list before GetAIPlayer is
            // reached.
            if (duel.DuelType.IsPvp())
                return infos;

            var waveDeck = duel.GetAIPlayer(playerNo).WaveDeck;

            // A missing wave deck also yields an empty list rather than null, so callers can
            // iterate the result without a check.
            if (waveDeck == null)
            {
                return infos;
            }

            infos = waveDeck.Select(waveDeckData => new WaveDeckInformation(waveDeckData)).ToList();

            return infos;
        }
    }
}
