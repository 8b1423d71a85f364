/*
 * Debug execution that makes both Player1 and Player2 ignore damage and resource consumption. It
 * stores no fields, so every run sets the same four flags.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class ChangeIngameStatusForDebug : ExecutionBase
    {
        [JsonConstructor]
        public ChangeIngameStatusForDebug()
        {
        }

        public override void Execute(Duel duel)
        {
            // Execute呼び出し側でインゲームステータスが変更されてしまうので、
            // ここでイグノア状態を上書きしておく
            var player1 = duel.GetPlayer(PlayerNo.Player1);
            player1.SetIgnoreDamage(true);
            player1.SetIgnoreConsumeResource(true);

            // Player2 gets the same two settings as Player1, so both players end in the same
            // state.
            var player2 = duel.GetPlayer(PlayerNo.Player2);
            player2.SetIgnoreDamage(true);
            player2.SetIgnoreConsumeResource(true);
        }
    }
} // namespace
