/*
 * Builds a new Wave from serialized settings and installs it on the duel. Execute creates the wave
 * at the current turn and copies the win and lose objectives into it. It then points the AI
 * player's deck at the wave deck, and only after that replaces duel.Wave, so the old wave stays in
 * place while the AI is updated.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using EvtaRel;

namespace EvtaRel.Duel.Execution
{
    public class StartWave : ExecutionBase
    {
        [JsonProperty]
        public readonly Wave.Number WaveNumber;

        [JsonProperty]
        public readonly string MissionText;

        [JsonProperty]
        public readonly string StageNumberText;

        [JsonProperty]
        public readonly List<EvtaRel.Duel.Objective.IObjective> ObjectiveToWin;

        [JsonProperty]
        public readonly List<EvtaRel.Duel.Objective.IObjective> ObjectiveToLose;

        /// <summary>
        /// The field is private but marked JsonProperty, so it is serialized like the public
        /// fields.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        readonly private PlayerNo aiPlayerNo;
        [JsonProperty]
        public readonly List<WaveDeckData> WaveDeck;

        [JsonConstructor]
        public StartWave(
            Wave.Number waveNumber,
            string missionText,
            string stageNumberText,
            List<EvtaRel.Duel.Objective.IObjective> objectiveToWin,
            List<EvtaRel.Duel.Objective.IObjective> objectiveToLose,
            PlayerNo aiPlayerNo,
            List<WaveDeckData> waveDeck
        )
        {
            WaveNumber = waveNumber;
            MissionText = missionText;
            StageNumberText = stageNumberText;
            ObjectiveToWin = objectiveToWin;
            ObjectiveToLose = objectiveToLose;
            this.aiPlayerNo = aiPlayerNo;
            WaveDeck = waveDeck;
        }

        public override void Execute(Duel duel)
        {
            var wave = new Wave(WaveNumber, duel.Turn);
            // AddRange copies the objective references into the wave's own lists. A null list here
            // would throw.
            wave.ObjectiveToWin.AddRange(ObjectiveToWin);
            wave.ObjectiveToLose.AddRange(ObjectiveToLose);

            // AI의 덱을 현재 Wave의 호출 덱으로 Setting한다.
            AI.AIPlayer aiPlayer = duel.GetAIPlayer(aiPlayerNo);
            aiPlayer.SetWaveDeck(WaveDeck);

            duel.Wave = wave;
        }
    }
}
