/*
 * Rebuilds client-side duel inputs from an existing Duel: the duel parameter, cloned hands for
 * both players, and a scene parameter chosen by duel type. Every per-player array lists Player1
 * first and Player2 second. Each hand is cloned against a clone of that player's deck.
 */
using System.Collections.Generic;
using ClientMV.Protocol;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.AI;
using DuelType = EvtaRel.Duel.DuelType;

namespace ClientMV.DuelScene
{
    public static class ServerLogDuelFactory 
    {
        public static EvtaRel.Duel.DuelParameter CreateDuelParameterFromDuel( EvtaRel.Duel.Duel duel)
        {
            // The duel type is reduced to BlitzPVE or ServerPVE, and both players get
            // AIMode.Default with a new AIScore. Every other value is read from the duel.
            var param = new DuelParameter(
                GetPVEDuelType( duel.DuelType ),
                duel.MyPlayerNo,
                new[] { duel.GetPlayer( PlayerNo.Player1 ).Leader, duel.GetPlayer( PlayerNo.Player2 ).Leader },
                new[] { duel.GetPlayer( PlayerNo.Player1 ).InitialHp, duel.GetPlayer( PlayerNo.Player2 ).InitialHp },
                new[] { duel.GetPlayer( PlayerNo.Player1 ).MaxHp, duel.GetPlayer( PlayerNo.Player2 ).MaxHp },
                new[] { duel.GetPlayer( PlayerNo.Player1 ).Level, duel.GetPlayer( PlayerNo.Player2 ).Level },
                new[] { Deck.DeckToDeckInfo(duel.GetPlayer( PlayerNo.Player1 ).GetDeck() ), Deck.DeckToDeckInfo(duel.GetPlayer( PlayerNo.Player2 ).GetDeck()) },
                new[] { AIMode.Default, AIMode.Default },
                new[] { new AIScore(), new AIScore() },
                duel.AIPanelty,
                duel.InitialPlayerResource,
                duel.InitialFieldResource,
                duel.TurnTimeTable, 
                duel.IsDebugUsable );
            return param;
        }

        public static List<EvtaRel.Duel.Hand> CreateHandList( EvtaRel.Duel.Duel duel)
        {
            var results = new List<EvtaRel.Duel.Hand>();

            // Each hand is cloned with that player's cloned deck and current card list, Player1
            // before Player2.
            var deck = duel.GetPlayer( PlayerNo.Player1 ).GetDeck().Clone();
            var cardList = duel.GetPlayer( PlayerNo.Player1 ).GetHand().GetCardList();
            results.Add( duel.GetPlayer( PlayerNo.Player1 ).GetHand().Clone( deck, cardList ) );

            deck = duel.GetPlayer( PlayerNo.Player2 ).GetDeck().Clone();
            cardList = duel.GetPlayer( PlayerNo.Player2 ).GetHand().GetCardList();
            results.Add( duel.GetPlayer( PlayerNo.Player2 ).GetHand().Clone( deck, cardList ) );
            return results;
        }
        
        public static DuelSceneParameter CreateDuelSceneParameter( EvtaRel.Duel.Duel duel, PVPRoomInfo roomInfo )
        {
            switch ( duel.DuelType )
            {
                case DuelType.RandomPVP:
                case DuelType.FriendPVP:
                case DuelType.RankingPVP:
                case DuelType.ServerPVE:
                case DuelType.RankingPVE:
                case DuelType.BlitzServerPVE:
                case DuelType.BlitzPVP:
                case DuelType.LabArena:
                case DuelType.SakaarArena:
                {
                    // For all of these types, playerA of the room info is taken as the local name
                    // and playerB as the opponent.
                    var myPlayerName = roomInfo.playerA;
                    var opponentName = roomInfo.playerB;
                    return new PVPDuelSceneParameter( myPlayerName.userName, opponentName.userName,roomInfo );
                }
                case DuelType.Infinity:
                    {
                        // Infinity keeps the duel's stage id, uses "player1" as the name and
                        // leaves the opponent name null.
                        return new InfinityDuelSceneParameter( "player1", null, duel.StageID);
                    }
                case DuelType.Challenge:
                {
                    // Both challenge types get the fixed names "player1" and "player2" and new,
                    // empty tier info.
                    return new ChallengeDuelSceneParameter("player1", "player2", new ChallengeDuelSceneParameter.TierInfo(), new ChallengeDuelSceneParameter.TierInfo());
                }
                case DuelType.BlitzChallenge:
                {
                    return new BlitzChallengeDuelSceneParameter("player1", "player2", new BlitzChallengeDuelSceneParameter.TierInfo(), new BlitzChallengeDuelSceneParameter.TierInfo());
                }
                default:
                    // Any unlisted type, BlitzPVE included, gets a parameterless scene parameter.
                    return new DuelSceneParameter();
            }
        }

        private static DuelType GetPVEDuelType( DuelType duelType )
        {
            // Every blitz-mode type becomes BlitzPVE and every other type becomes ServerPVE,
            // whether the original was PVP or PVE.
            if ( duelType.IsBlitzMode() == true )
                return DuelType.BlitzPVE;
            else
                return DuelType.ServerPVE;
        }
    }
}
