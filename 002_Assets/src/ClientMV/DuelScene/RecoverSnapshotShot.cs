/*
 * Rebuilds the duel presentation from snapshot results. Both leaders' HP is set first. A networked
 * duel that has neither started nor ended gets only a restart message; any other duel gets a full
 * rebuild of hands, both battlefield sides, cosmic cube slots, turn and phase. An ended duel then
 * gets a final blow and its result, and a fixed 2.5-second tail closes the shot.
 */
using EvtaRel;
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.Protocol;
using EvtaRel.Duel.Execution;
using EvtaRel.Snapshot;
using Melvezo;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    public class RecoverSnapshotShot : PresentationShotBase
    {
        public RecoverSnapshotShot(EvtaRel.Duel.Duel duel, PlayerSnapshotResult myPlayerSnapshotResult, PlayerSnapshotResult opponentPlayerSnapshotResult, BattlefieldSnapshotResult battlefieldSnapshotResult, DuelValueSnapshotResult duelValueSnapshotResult)
        {
            AddPlayerHPMessage(myPlayerSnapshotResult);
            AddPlayerHPMessage(opponentPlayerSnapshotResult);
            // A duel counts as not started when its DuelStarted flag is absent, and only networked
            // duel types can take the restart path.
            bool isNetworkEmptended = duel.DuelType.IsNetworked() && duel.HasFlag(DuelFlag.DuelStarted) == false;
            if (isNetworkEmptended && !duel.IsDuelEnd)
            {
                messages.Add(duration, new RestartDuelMessage());
            }
            else
            {
                // Child shots are appended in this order: hands, then the battlefield sides,
                // cubes, turn and phase.
                Append(new AddMyCardShot(myPlayerSnapshotResult.hand.GetCardList(), myPlayerSnapshotResult.libraryCount));
                Append(new AddEnemyCardShot(opponentPlayerSnapshotResult.hand.GetCardList(), opponentPlayerSnapshotResult.libraryCount));

                BattlefieldSideSnapshotResult mySideResult = battlefieldSnapshotResult.mySideResult;
                AddBattlefieldMessage(duel, mySideResult);

                var opponentSideResult = battlefieldSnapshotResult.opponentSideResult;
                AddBattlefieldMessage(duel, opponentSideResult);

                var cubeConditions = battlefieldSnapshotResult.cosmicCubSlots;
                AddCosmicCubeConditionMessage(cubeConditions);

                Append(new SetTurnShot(duelValueSnapshotResult.turn, duel.HasFlag(DuelFlag.DisableTurnAnnouncement)));
                Append(CreatePhaseShot(duel, duelValueSnapshotResult.turnSide, duelValueSnapshotResult.phase));

                // This checks the duel's current phase, not the snapshot's, and only for PvP duel
                // types.
                if (duel.DuelType.IsPvp() && duel.Phase == Phase.MainPhase)
                {
                    messages.Add(duration, new RestartTurnTimerMessage());
                }
            }

            // An ended duel always takes the full rebuild first, because the restart branch
            // requires an unfinished duel. The FinalBlowQuery runs immediately during
            // construction, not on the timeline.
            if (duel.IsDuelEnd)
            {
                (new FinalBlowQuery { Player = duel.Winner })
                    .Query();

                // The result follows the final blow by FinalBlowDuration. It is Win only when the
                // winner is the local player; any other winner value gives Lose.
                var time = PresentationDataRepository.Data.AllOutAttack.FinalBlowDuration;
                messages.Add(duration, new ShowFinalBlowMessage() { Player = duel.Winner, IsSpeech = false });
                duration += time;

                messages.Add(duration, new ShowDuelResultMessage() { Result = duel.Winner == duel.MyPlayerNo ? PVPResult.Win : PVPResult.Lose });
            }

            duration += 2.5f;
        }

        private void AddPlayerHPMessage(PlayerSnapshotResult result)
        {
            messages.Add(duration,
                new SetLeaderHpMessage()
                {
                    Player = result.playerNo,
                    Hp = result.playerHP,
                    Damage = result.damage
                });
        }

        /// <summary>
        /// Each cube slot is restored directly in the Dropped state with its saved level. An empty
        /// dictionary adds nothing.
        /// </summary>
        private void AddCosmicCubeConditionMessage(EnumDictionary<SlotEnum, int> slots)
        {
            foreach (var (slotEnum, level) in slots)
            {
                Append(new DropCosmicCubeShot(slotEnum, DropCosmicCube.CubeState.Dropped, level, true));
            }
        }

        /// <summary>
        /// Appends one UpdateCharacterShot for each entry in the side's character table.
        /// </summary>
        private void AddBattlefieldMessage(EvtaRel.Duel.Duel duel, BattlefieldSideSnapshotResult sideResult)
        {
            foreach (var (slotEnum, character) in sideResult.characters)
            {
                Append(new UpdateCharacterShot(duel, slotEnum, character));
            }
        }

        /// <summary>
        /// Only three phases have dedicated shots, and any other phase falls through to
        /// SetPhaseShot. For DrawPhase the shot is told whether the turn side is the local player.
        /// </summary>
        private static IPresentationShot CreatePhaseShot(EvtaRel.Duel.Duel duel, PlayerNo playerNo, Phase phase)
        {
            switch (phase)
            {
                case Phase.EveryTurnTriggerPhase:
                    return new SetEveryTurnTrigerPhaseShot(playerNo);

                case Phase.MainPhase:
                    return new SetMainPhaseShot(playerNo);

                case Phase.DrawPhase:
                    return new SetDrawPhaseShot(playerNo,
                        duel.MyPlayerNo == playerNo);

                default:
                    return new SetPhaseShot(playerNo, phase);
            }
        }
    }
}
