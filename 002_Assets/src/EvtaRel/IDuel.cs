/*
 * Running duel: turn, phase, end state and winner, plus a way to apply actions.
 */
using System.Collections.Generic;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;

namespace EvtaRel
{
    public interface IDuel
    {
        PlayerNo TurnSide { get; }
        Phase Phase { get; }
        bool IsDuelEnd { get; }
        PlayerNo Winner { get; }
        int Turn { get; }

        Phase GetNextPhase();
        /// <summary>
        /// Both ExecuteAction overloads apply one action, given either as a name and data string or
        /// as an IDuelAction, and return the resulting execution items.
        /// </summary>
        List<DuelExecutionItem> ExecuteAction(string actionName, string actionData);
        IDuelAction CreateEndPhaseAction(bool byTimeout);
        IDuelAction CreateConcedeDuelAction(PlayerNo playerNo);
        List<DuelExecutionItem> ExecuteAction(IDuelAction action);

        /// <summary>
        /// Per-player queries cover loss rewards, timeout counts and the finish record.
        /// </summary>
        bool AbleToGetLoseReward(PlayerNo playerNo);

        List<DuelExecutionItem> ForceLose(PlayerNo loserPlayerNo);

        int GetTimeoutCount(PlayerNo playerNo);

        bool IsAutoStartPhase(Phase phase);

        Phase GetNextPhase(Phase phase);

        bool IsBlitzDuel();

        DuelFinishRecord CreateFinishRecord(PlayerNo playerNo);

        /// <summary>
        /// Turns the duel's state into a string.
        /// </summary>
        string Serialize();
    }
}
