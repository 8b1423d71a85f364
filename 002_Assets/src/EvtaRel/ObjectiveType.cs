/*
 * Objective kinds for lobby, battle and deck-building goals, grouped by section comments.
 */
namespace EvtaRel
{
    public enum ObjectiveType
    {
        // #LobbyTab
        CreateUser,
        /// <summary>
        /// The values are implicit and run on across all groups from CreateUser = 0, so WinStage is
        /// 13.
        /// </summary>
        CheckAttendance,
        LevelUpPlayer,
        LevelUpCard,
        CompleteDailyMission,
        DonateGuildCard,
        ClearEvent,
        BuyProduct,
        BuyShopItem,
        UseMoney,
        EarnCard,
        EarnPurchasePoint,
        CollectCollection,

        // #BattleTab
        WinStage,
        ClearStage,
        FinishStage,
        WinMode,

        WinModeWithLeader,
        WinWith,
        FinishMode,

        /// <summary>
        /// Inserting a member anywhere renumbers every member after it.
        /// </summary>
        ReachArenaTier,
        ReachBlitzTier,

        // #Battle, Lobby Related
        UseCardRarity,
        UseCardType,
        UseCardCost,
        KnockOut,
        AttackCharacter,
        LineAttack,
        AcquireResources,
        ReplaceCard,
        AcquireLoot,

        // #Deck Maker Related
        UseCardSeason,
        UseCardName,
        UseCardSynergy,
    }
}
