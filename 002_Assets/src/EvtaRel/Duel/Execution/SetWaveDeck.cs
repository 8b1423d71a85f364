/*
 * Gives the AI player for the given number its wave deck list through AIPlayer.SetWaveDeck.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using EvtaRel.Duel.AI;

namespace EvtaRel.Duel.Execution {
  class SetWaveDeck : ExecutionBase {
    [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
    private readonly PlayerNo aiPlayerNo;
    [JsonProperty]
    private readonly List<WaveDeckData> waveDeck;

    [JsonConstructor]
    public SetWaveDeck(PlayerNo aiPlayerNo, List<WaveDeckData> waveDeck) {
      this.aiPlayerNo = aiPlayerNo;
      this.waveDeck = waveDeck;
    }

    public override void Execute(Duel duel) {
      AIPlayer aiPlayer = duel.GetAIPlayer(aiPlayerNo);
      aiPlayer.SetWaveDeck(waveDeck);
    }
  }
}
