/*
 * Captures what a replay needs: a cloned duel parameter, the user's hand, each action with the
 * local time it was added, and executions in the order they arrive.
 */
using System;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Execution;
using Melvezo;
using Newtonsoft.Json;

namespace ClientMV
{
    internal class ObserveDataModule : Module
    {
        public override void OnRegistered()
        {
            ObserveData = new ObserveData();
        }

        [JsonProperty] public ObserveData ObserveData;

        public void SetDuelParameter(DuelParameter duelParameter, Duel duel)
        {
            ObserveData.DuelParameter = duelParameter.Clone() as DuelParameter;

            // The hand is cloned against a cloned deck together with the current hand card list.
            var deck = duel.UserPlayer.GetDeck().Clone();
            var hand = duel.UserPlayer.GetHand().GetCardList();
            ObserveData.Hand = duel.UserPlayer.GetHand().Clone(deck, hand);
        }

        public void AddAction(IDuelAction action)
        {
            ObserveData.AddAction(DateTime.Now, action);
        }

        public void AddExecution(IExecution execution)
        {
            ObserveData.AddExecution(execution);
        }
    }
}
