/*
 * Concrete sub-objectives, each built from an ID and string parameters and judged against the live
 * Duel. Numeric parameters are parsed with ToInt on every read rather than stored. Most failure
 * tests fire either when a limit is broken during play or when the duel ends without the goal met.
 * Because the base tests success first, a duel end that also meets the goal still counts as
 * Success.
 */
using Melvezo;
using EvtaRel;
using EvtaRel.Duel;
using System.Collections.Generic;

namespace ClientMV
{
    /// <summary>
    /// values[0] is the last allowed turn. With a limit of 5, opponent HP reaching 0 on turn 5
    /// succeeds, while reaching turn 6 first fails.
    /// </summary>
    public class DefeatOpponentLeaderInTurn : SubObjectiveBase
    {
        public DefeatOpponentLeaderInTurn(string subObjectiveID, string[] values_) : base(subObjectiveID, values_) { }

        private int LimitedTurn { get { return values[0].ToInt(); } }

        protected override bool CheckSuccess(Duel duel) {
            return duel.OpponentPlayer.HP <= 0 &&
                      !(duel.Turn > LimitedTurn);
        }

        protected override bool CheckFailure(Duel duel) {
            return CheckOpponentPlayerWin(duel) ||
                      duel.Turn > LimitedTurn;
        }
    }

    /// <summary>
    /// values[0] is the highest LineAttack count the user may have. Reaching opponent HP 0 at or
    /// under it succeeds, and going over it fails at once.
    /// </summary>
    public class DefeatOpponentLeaderWithAttacks : SubObjectiveBase
    {
        public DefeatOpponentLeaderWithAttacks(string subObjectiveID, string[] values_) : base(subObjectiveID, values_) { }

        private int NumberOfAttacks { get { return values[0].ToInt(); } }

        protected override bool CheckSuccess(Duel duel) {
            return duel.OpponentPlayer.HP <= 0 &&
                      !(duel.UserPlayer.Records.Get(ObjectiveType.LineAttack) > NumberOfAttacks);
        }

        protected override bool CheckFailure(Duel duel) {
            return CheckOpponentPlayerWin(duel) ||
                      duel.UserPlayer.Records.Get(ObjectiveType.LineAttack) > NumberOfAttacks;
        }
    }

    /// <summary>
    /// values[0] is the KnockOut count needed. Success can come mid-duel, but failure only at duel
    /// end.
    /// </summary>
    public class DefeatOpponentCharacters : SubObjectiveBase
    {
        public DefeatOpponentCharacters(string subObjectiveID, string[] values_) : base(subObjectiveID, values_) { }

        private int NumberOfCharacters { get { return values[0].ToInt(); } }

        protected override bool CheckSuccess(Duel duel) {
            return duel.UserPlayer.Records.Get(ObjectiveType.KnockOut) >= NumberOfCharacters;
        }

        protected override bool CheckFailure(Duel duel) {
            return duel.IsDuelEnd &&
                      duel.UserPlayer.Records.Get(ObjectiveType.KnockOut) < NumberOfCharacters;
        }
    }

    /// <summary>
    /// values[0] is the turn limit and values[1] the KnockOut count. With a limit of 3 and a count
    /// of 2, any check on turn 3 or earlier succeeds once two KnockOuts are recorded.
    /// </summary>
    public class DefeatOpponentCharactersInTurn : SubObjectiveBase
    {
        public DefeatOpponentCharactersInTurn(string subObjectiveID, string[] values_) : base(subObjectiveID, values_) { }

        private int LimitedTurn { get { return values[0].ToInt(); } }
        private int NumberOfCharacters { get { return values[1].ToInt(); } }

        protected override bool CheckSuccess(Duel duel) {
            return duel.Turn <= LimitedTurn &&
                      !(duel.UserPlayer.Records.Get(ObjectiveType.KnockOut) < NumberOfCharacters);
        }

        protected override bool CheckFailure(Duel duel) {
            return duel.Turn > LimitedTurn ||
                      (duel.IsDuelEnd && duel.UserPlayer.Records.Get(ObjectiveType.KnockOut) < NumberOfCharacters);
        }
    }

    /// <summary>
    /// Success needs a win with zero opponent LineAttack records. The first such record fails the
    /// objective before the duel ends.
    /// </summary>
    public class ClearWithoutBeAttacked : SubObjectiveBase
    {
        public ClearWithoutBeAttacked(string subObjectiveID, string[] values_) : base(subObjectiveID, values_) { }

        protected override bool CheckSuccess(Duel duel) {
            return CheckMyPlayerWin(duel) &&
                      duel.OpponentPlayer.Records.Get(ObjectiveType.LineAttack) == 0;
        }

        protected override bool CheckFailure(Duel duel) {
            return CheckOpponentPlayerWin(duel) ||
                      duel.OpponentPlayer.Records.Get(ObjectiveType.LineAttack) > 0;
        }
    }
    /// <summary>
    /// Same pattern as the previous objective, using the user's ReplaceCard records.
    /// </summary>
    public class ClearWithoutSwitchingCards : SubObjectiveBase
    {
        public ClearWithoutSwitchingCards(string subObjectiveID, string[] values_) : base(subObjectiveID, values_) { }

        protected override bool CheckSuccess(Duel duel) {
            int numberOfSwitchingCards = duel.UserPlayer.Records.Get(ObjectiveType.ReplaceCard);
            return CheckMyPlayerWin(duel) &&
                      numberOfSwitchingCards == 0;
        }

        protected override bool CheckFailure(Duel duel) {
            int numberOfSwitchingCards = duel.UserPlayer.Records.Get(ObjectiveType.ReplaceCard);
            return CheckOpponentPlayerWin(duel) ||
                      numberOfSwitchingCards > 0;
        }
    }
    /// <summary>
    /// Counts the entries that the user's UseCardRecords archive returns for the ActionCard name.
    /// Any entry fails the objective, while none plus a win succeeds.
    /// </summary>
    public class ClearWithoutUsingActionCards : SubObjectiveBase
    {
        public ClearWithoutUsingActionCards(string subObjectiveID, string[] values_) : base(subObjectiveID, values_) { }

        protected override bool CheckSuccess(Duel duel)
        {
            Archive archive = duel.UserPlayer.UseCardRecords;
            List<string> list = archive.GetList(new List<string>()
            {
                UseCardEnum.ActionCard.ToString()
            });

            return CheckMyPlayerWin(duel) &&
                      list.Count == 0;
        }

        protected override bool CheckFailure(Duel duel)
        {
            Archive archive = duel.UserPlayer.UseCardRecords;
            List<string> list = archive.GetList(new List<string>()
            {
                UseCardEnum.ActionCard.ToString()
            });
            return CheckOpponentPlayerWin(duel) ||
                      list.Count > 0;
        }

    }

    /// <summary>
    /// Compares the player's battlefield character slot count with values[0]. Reaching it at any
    /// check succeeds, and later losing characters does not undo that.
    /// </summary>
    public class FillMyCharactersInBattlefield : SubObjectiveBase
    {
        public FillMyCharactersInBattlefield(string subObjectiveID, string[] values_) : base(subObjectiveID, values_) { }

        private int NumberOfCharacters { get { return values[0].ToInt(); } }

        protected override bool CheckSuccess(Duel duel) {
            List<Slot> characterSlots = duel.Battlefield.GetCharacterSlots(duel.MyPlayerNo);
            return characterSlots.Count >= NumberOfCharacters;
        }

        protected override bool CheckFailure(Duel duel) {
            List<Slot> characterSlots = duel.Battlefield.GetCharacterSlots(duel.MyPlayerNo);
            return duel.IsDuelEnd &&
                      characterSlots.Count < NumberOfCharacters;
        }
    }


    /// <summary>
    /// At least one KnockOut must be recorded on either side, so a battlefield that is empty before
    /// any KnockOut does not count. Failure is a duel end without Success.
    /// </summary>
    public class MakeEmptyBattlefield : SubObjectiveBase
    {
        public MakeEmptyBattlefield(string subObjectiveID, string[] values_) : base(subObjectiveID, values_) { }

        protected override bool CheckSuccess(Duel duel) {
            var mostop = duel.UserPlayer.Records.Get(ObjectiveType.KnockOut);
            var strmost = duel.OpponentPlayer.Records.Get(ObjectiveType.KnockOut);
            return mostop + strmost > 0 && duel.Battlefield.GetCharacterSlots().Count == 0;
        }

        protected override bool CheckFailure(Duel duel) {
            return duel.IsDuelEnd && Result != SubObjectiveResult.Success;
        }

    }
    /// <summary>
    /// values[0] is the ResourceCount target for the player. Failure runs the success test again at
    /// duel end.
    /// </summary>
    public class CollectCosmicCube : SubObjectiveBase
    {
        public CollectCosmicCube(string subObjectiveID, string[] values_) : base(subObjectiveID, values_) { }

        private int TargetCount { get { return values[0].ToInt(); } }

        protected override bool CheckSuccess(Duel duel) {
            Player player = duel.GetPlayer(duel.MyPlayerNo);
            return player.ResourceCount >= TargetCount;
        }

        protected override bool CheckFailure(Duel duel) {
            return duel.IsDuelEnd && !CheckSuccess(duel);
        }

    }

    /// <summary>
    /// values[0] is a card cost, converted back to a string key for the UseCardCost record. Since
    /// success is tested first, opponent HP at 0 with no such card used succeeds even at duel end;
    /// any other duel end fails.
    /// </summary>
    public class ClearWithoutUsingNCostCard : SubObjectiveBase
    {
        public ClearWithoutUsingNCostCard(string subObjectiveID, string[] values_) : base(subObjectiveID, values_) { }

        private int DoNotUse { get { return values[0].ToInt(); } }

        protected override bool CheckSuccess(Duel duel) {
            Player player = duel.GetPlayer(duel.MyPlayerNo);
            int count = player.Records.Get(ObjectiveType.UseCardCost, DoNotUse.ToString());
            return duel.OpponentPlayer.HP <= 0 && count == 0;
        }

        protected override bool CheckFailure(Duel duel) {
            Player player = duel.GetPlayer(duel.MyPlayerNo);
            int count = player.Records.Get(ObjectiveType.UseCardCost, DoNotUse.ToString());
            return count > 0 || duel.IsDuelEnd;
        }

    }

    /// <summary>
    /// values[0] is the season key and values[1] the count needed. Reaching the count at any check
    /// succeeds.
    /// </summary>
    public class UseSeasonCard : SubObjectiveBase
    {
        public UseSeasonCard(string subObjectiveID, string[] values_) : base(subObjectiveID, values_) { }

        string Season { get { return values[0]; } }
        int Count { get { return values[1].ToInt(); } }

        protected override bool CheckSuccess(Duel duel) {
            Player player = duel.GetPlayer(duel.MyPlayerNo);
            int count = player.Records.Get(ObjectiveType.UseCardSeason, Season);
            return count >= Count;
        }

        protected override bool CheckFailure(Duel duel) {
            Player player = duel.GetPlayer(duel.MyPlayerNo);
            int count = player.Records.Get(ObjectiveType.UseCardCost, Season);
            return count < Count && duel.IsDuelEnd;
        }

    }

    /// <summary>
    /// Same pattern as the previous objective, keyed by card name through UseCardName records.
    /// </summary>
    public class UseNameCard : SubObjectiveBase
    {
        public UseNameCard(string subObjectiveID, string[] values_) : base(subObjectiveID, values_) { }

        string CardName { get { return values[0]; } }
        int Count { get { return values[1].ToInt(); } }

        protected override bool CheckSuccess(Duel duel) {
            Player player = duel.GetPlayer(duel.MyPlayerNo);
            int count = player.Records.Get(ObjectiveType.UseCardName, CardName);
            return count >= Count;
        }

        protected override bool CheckFailure(Duel duel) {
            Player player = duel.GetPlayer(duel.MyPlayerNo);
            int count = player.Records.Get(ObjectiveType.UseCardName, CardName);
            return count < Count && duel.IsDuelEnd;
        }

    }

    /// <summary>
    /// Same pattern, keyed by synergy through UseCardSynergy records.
    /// </summary>
    public class UseSynergyCard : SubObjectiveBase
    {
        public UseSynergyCard(string subObjectiveID, string[] values_) : base(subObjectiveID, values_) { }

        string Synergy { get { return values[0]; } }
        int Count { get { return values[1].ToInt(); } }

        protected override bool CheckSuccess(Duel duel) {
            Player player = duel.GetPlayer(duel.MyPlayerNo);
            int count = player.Records.Get(ObjectiveType.UseCardSynergy, Synergy);
            return count >= Count;
        }

        protected override bool CheckFailure(Duel duel) {
            Player player = duel.GetPlayer(duel.MyPlayerNo);
            int count = player.Records.Get(ObjectiveType.UseCardSynergy, Synergy);
            return count < Count && duel.IsDuelEnd;
        }

    }
    /// <summary>
    /// Succeeds once no battlefield slot is found for values[0]. This includes the very first check
    /// if no such slot exists yet.
    /// </summary>
    public class KnockOutTargetCharacter : SubObjectiveBase
    {
        public KnockOutTargetCharacter(string subObjectiveID, string[] values_) : base(subObjectiveID, values_) { }

        string CharacterName { get { return values[0]; } }

        protected override bool CheckSuccess(Duel duel) {
            List<Slot> slots = duel.Battlefield.FindSlots(CharacterName);
            return slots.Count == 0;
        }

        protected override bool CheckFailure(Duel duel) {
            return duel.IsDuelEnd && !CheckSuccess(duel);
        }

    }

    /// <summary>
    /// The HP threshold is fixed at 0 and no values are read. A duel end with opponent HP still
    /// above 0 fails.
    /// </summary>
    public class DefeatOpponentLeader : SubObjectiveBase
    {
        public DefeatOpponentLeader(string subObjectiveID, string[] values_) : base(subObjectiveID, values_) { }

        int OpponentLeaderHp { get { return 0; } }

        protected override bool CheckSuccess(Duel duel) {
            Player player = duel.OpponentPlayer;
            return player.HP <= OpponentLeaderHp;
        }

        protected override bool CheckFailure(Duel duel) {
            return duel.IsDuelEnd;
        }
    }
}
