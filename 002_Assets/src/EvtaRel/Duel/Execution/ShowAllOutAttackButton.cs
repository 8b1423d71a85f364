/*
 * Carries whether to show an all-out attack button, along with the button's state and its attack
 * and damage texts, as JSON data.
 */
using System;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    class ShowAllOutAttackButton : ExecutionBase
    {
        [JsonProperty]
        public readonly bool IsShow;

        [JsonProperty]
        public readonly String ButtonState;

        [JsonProperty]
        public readonly String AttackText;

        [JsonProperty]
        public readonly String DamageText;

        /// <summary>
        /// The constructor parameter names match the field names exactly, which Json.NET uses to
        /// bind them.
        /// </summary>
        [JsonConstructor]
        public ShowAllOutAttackButton(bool IsShow, String ButtonState, String AttackText, String DamageText)
        {
            this.IsShow = IsShow;
            this.ButtonState = ButtonState;
            this.AttackText = AttackText;
            this.DamageText = DamageText;
        }

        /// <summary>
        /// Execute is empty, so applying this to a duel changes no duel state.
        /// </summary>
        public override void Execute(Duel duel)
        {
        }
    }
}
