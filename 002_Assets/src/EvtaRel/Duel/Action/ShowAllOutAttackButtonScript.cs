/*
 * A scripted action that shows or hides the all-out attack button, with a given button state,
 * attack text and damage text. Validate rejects PVP duels. Process turns the stored values into
 * one ShowAllOutAttackButton execution.
 */
using System.Collections.Generic;
using UnityEngine;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class ShowAllOutAttackButtonScript : DuelActionBase
    {
        /// <summary>
        /// JsonProperty makes Newtonsoft.Json include these private readonly fields when the action
        /// is serialized.
        /// </summary>
        [JsonProperty]
        private readonly bool IsShow;
        [JsonProperty]
        private readonly string ButtonState;
        [JsonProperty]
        private readonly string AttackText;
        [JsonProperty]
        private readonly string DamageText;

        public ShowAllOutAttackButtonScript(PlayerNo playerNo, bool IsShow, string ButtonState, string AttackText, string DamageText) : base(playerNo)
        {
            this.IsShow = IsShow;
            this.ButtonState = ButtonState;
            this.AttackText = AttackText;
            this.DamageText = DamageText;
        }

        public override bool Validate(Duel duel)
        {
            if(DuelTypeExtMethod.IsPvp(duel.DuelType))
            {
                return false;
            }
            return true;
        }

        public override List<IExecution> Process(Duel duel)
        {
            List<IExecution> specImplemention = new List<IExecution>();
            specImplemention.Add(new ShowAllOutAttackButton(IsShow, ButtonState, AttackText, DamageText));
            return specImplemention;
        }
    }
}
