/*
 * Computes starting life totals for duels and builds the DuelParameter used at battle start. Both
 * life helpers add a level bonus from LevelBonusTableData to a base value, and the single and
 * quest version also adds a leader bonus. Create gathers every card name from the decks, records
 * them through the CardModule found via GameSystem, and then passes its arguments on together with
 * DB.TurnTime and a debug-action flag. The shorter Create overload forwards to the full one with a
 * field resource of zero.
 */
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.AI;
using Melvezo;

namespace ClientMV.DuelScene
{
    public static class DuelParameterFactory
    {
        
        /// <summary>
        /// シングル、クエスト戦のライフ計算
        /// </summary>
        public static int GetPlayerHp(int   baseHp,
                                      int   playerLevel,
                                      int   leaderAdditionalHp
        )
        {
            // A level of zero or below skips the table and gives no bonus, and a positive level is
            // used directly as the table key.
            int bonusLife = 
                      playerLevel <= 0
                ? 0
                : LevelBonusTableData.LevelBonusTable[playerLevel].BonusHp;
            
            // For example, base 20 plus a table bonus of 3 plus a leader bonus of 2 gives 25.
            return baseHp + bonusLife + leaderAdditionalHp;
        }
        
        /// <summary>
        /// ブリッツマッチ戦のライフ計算
        /// </summary>
        public static int GetBlitzPlayerHp(
                      int baseHp,
                      int playerLevel
        )
        {
            // This uses the same level-bonus rule as GetPlayerHp.
            int bonusLife = 
                        playerLevel <= 0
                    ? 0
                    : LevelBonusTableData.LevelBonusTable[playerLevel].BonusHp;

                // No leader bonus is added here, so base 20 with a bonus of 3 gives 23.
                return baseHp + bonusLife;
        }

        /// <summary>
        /// バトル開始時のパラメーター生成
        /// </summary>
        public static DuelParameter Create(DuelType          type,
                                           PlayerNo          myPlayerNo,
                                           EvtaRel.Duel.Leader[] leaders,
                                           int[]             hps,
                                           int[]             maxHps,
                                           int[]             levels,
                                           DeckInfo[]        deckInfos,
                                           AIMode[]          aiModes,
                                           AIScore[]         aiScores,
                                           int               aiPenaltyStat,
                                           int[]             initialPlayerResources,
                                           int               initialFieldResource
        )
        {
            // デッキのカード名リストを取得
            var cardStrs = new List<string>();
            // Names from all decks are flattened into one list, so a card that appears more than
            // once stays in the list more than once.
            foreach( var deck in deckInfos )
                cardStrs.AddRange( deck.Cards.Select( x => x.CardName ) );
            
            // 使用カードをコレクションに追加
            var cardModule = GameSystem.FindModule<CardModule>();
            // Cards are recorded as seen before the parameter exists, so this happens even if the
            // duel never starts; the second argument is null.
            cardModule.AddSeenCard( cardStrs, null );

            // Debug duel actions are enabled when the duel type allows debugging or when the
            // EnableDebugDuelAction feature is On.
            return new DuelParameter( type,
                                      myPlayerNo,
                                      leaders,
                                      hps,
                                      maxHps,
                                      levels,
                                      deckInfos,
                                      aiModes,
                                      aiScores,
                                      aiPenaltyStat,
                                      initialPlayerResources,
                                      initialFieldResource,
                                      DB.TurnTime,
                                          type.IsDebugUsable()
                                        ||
                                        FeatureMatrix.Get( "EnableDebugDuelAction" ) ==
                                          FeatureOption.On
                                    );
        }

        /// <summary>
        /// バトル開始時のパラメーター生成 (the form that the other version's callers use: teamBalance is the AI's penalty stat, no field resource)
        /// </summary>
        public static DuelParameter Create(DuelType          type,
                                           PlayerNo          myPlayerNo,
                                           EvtaRel.Duel.Leader[] leaders,
                                           int[]             hps,
                                           int[]             maxHps,
                                           int[]             levels,
                                           DeckInfo[]        deckInfos,
                                           AIMode[]          aiModes,
                                           AIScore[]         aiScores,
                                           int               teamBalance,
                                           int[]             initialResources
        )
        {
            // teamBalance becomes aiPenaltyStat and initialResources becomes
            // initialPlayerResources, and this overload also records the seen cards.
            return Create( type, myPlayerNo, leaders, hps, maxHps, levels, deckInfos, aiModes, aiScores, teamBalance, initialResources, 0 );
        }
    }

}
