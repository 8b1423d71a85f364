/*
 * Hands a card over to another player by calling SetController on the card's description, passing
 * the duel and the new PlayerNo.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// キャラクターのプレイヤー操作権を変更するExecution
    /// </summary>
    public class SetCharacterController : ExecutionBase
    {
        [JsonProperty] public readonly int CardId;
        [JsonProperty] public readonly PlayerNo NewController;
        /// <summary>
        /// Defaults to true when the constructor argument is omitted.
        /// </summary>
        [JsonProperty] public readonly bool IsPresentation;

        [JsonConstructor]
        public SetCharacterController(int cardId, PlayerNo newController, bool isPresentation = true)
        {
            this.CardId = cardId;
            this.NewController = newController;
            this.IsPresentation = isPresentation;
        }

        #region Implementation of IExecution
        public override void Execute(Duel duel)
        {
            // The lookup goes through FindCardDesc, so it works on the card description rather
            // than on a slot's character.
            CardDesc cardDesc = duel.FindCardDesc(this.CardId);
            cardDesc.SetController(duel, this.NewController);
        }
        #endregion
    }
}
