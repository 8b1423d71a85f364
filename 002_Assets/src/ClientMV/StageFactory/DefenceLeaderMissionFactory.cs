/*
 * Sets up a defence wave. The player wins once MissionTurnCount wave turns have elapsed and loses
 * through a LeaderDamaged objective. A StartWave script carrying those objectives is then queued
 * on the wave instruction. SetStagePlan calls SetObjective first, so the objective lists exist
 * before StartWave is built.
 */
using System.Collections.Generic;
using System.Text;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Objective;
using EvtaRel.Duel.Scenario;
using EvtaRel.Duel.Execution;

namespace ClientMV.StageFactory
{
    internal class DefenceLeaderMission : InstructionFactoryBase
    {
        public DefenceLeaderMission()
        {
            EndPhase = Phase.TurnBeginPhase;
        }

        public override void SetObjective(PlayerNo player, PlayerNo enemy)
        {
            // Without a turn count the error is logged and the objective lists are not rebuilt.
            // SetStagePlan still goes on to build StartWave from whatever the lists hold.
            if (Data.Objective.MissionTurnCount == null)
            {
                Melvezo.Trace.Error("Invalid Json Data " + ToString());
                return;
            }
            string missionSuccessText = TranslateMissionSuccessText();
            string missionFailedText = TranslateMissionFailedText();
            ObjectiveToWin = new List<IObjective>();
            ObjectiveToLose = new List<IObjective>();
            ObjectiveToWin.Add(new WaveTurnElapsed(missionSuccessText, Data.Objective.MissionTurnCount.Value, IsFirstWave));
            // LeaderDamaged is built for the enemy side with a value of 1.
            ObjectiveToLose.Add(new LeaderDamaged(enemy, missionFailedText, 1));
        }

        public override void SetStagePlan(PlayerNo player, PlayerNo enemy)
        {
            // EndSide is set to the player before the objectives and wave are built.
            EndSide = player;
            SetObjective(player, enemy);
            StringBuilder waveMessage = new StringBuilder();
            waveMessage.Append(MissionMessage(true));
            StartWave firstWave = new StartWave(Data.WaveNumber, waveMessage.ToString(), WaveMessage,
                                                               ObjectiveToWin, ObjectiveToLose, enemy, Data.WaveDeck);
            WaveInstruction.AddAction(new AddExecutionScript(player, firstWave));
        }
    }
}
