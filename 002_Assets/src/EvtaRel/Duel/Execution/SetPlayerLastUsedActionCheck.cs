/*
 * Marks the given player's last used action as checked.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class SetPlayerLastUsedActionCheck : ExecutionBase
    {
        [JsonProperty]
        private PlayerNo playerNo;

        [JsonConstructor]
        public SetPlayerLastUsedActionCheck(PlayerNo playerNo)
        {
            this.playerNo = playerNo;
        }

        /// <summary>
        /// Looks up the player by number and sets IsChecked to true on the LastUsedAction it
        /// returns. Nothing in this execution resets the flag.
        /// </summary>
        public override void Execute(Duel duel)
        {
            Player player = duel.GetPlayer(this.playerNo);
            LastUsedAction lastUsedAction = player.GetLastUsedAction();
            lastUsedAction.IsChecked = true;
        }
    }
}
