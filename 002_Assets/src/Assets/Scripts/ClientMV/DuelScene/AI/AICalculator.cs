using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.AI;
using System.Collections.Generic;
using System.Linq;

namespace ClientMV.DuelScene
{
    static class AICalculator
    {
        public static IDuelAction CreateReplaceAction(Duel duel, PlayerNo playerNo)
        {
            int playerResource = duel.GetPlayer(playerNo).ResourceCount;
            List<int> targetCardList = new List<int>();
            Hand hand = duel.GetPlayer(playerNo).GetHand();
            Player player = duel.GetPlayer(playerNo);

            if(player.HasFlag(PlayerFlag.CantNotDiscard)) return null;

            foreach(CardDesc cardDesc in hand.GetCardList())
            {
                if(cardDesc.IsAbleToReplace() == false) continue;

                int cardCost = player.GetCardCost(cardDesc.CardCost);
                if(cardCost > playerResource)
                    targetCardList.Add(cardDesc.CardId);
            }

            if(targetCardList.Any())
                return new ReplaceCard(playerNo, targetCardList);

            return null;
        }

        public static List<IDuelAction> FilterRecentAction(List<IDuelAction> actions, AIPlayer aiPlayer)
        {
            AIActionRememberance rememberance = aiPlayer.AIActionRememberance;

            List<IDuelAction> filterdAction = new List<IDuelAction>();
            foreach(IDuelAction action in actions)
            {
                if(rememberance.ContainsAction(action) == false)
                    filterdAction.Add(action);
            }

            return filterdAction;
        }
    }
}
