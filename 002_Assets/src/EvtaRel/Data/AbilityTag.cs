
/*
 * Tags for a card's ability trigger or effect; None is 0 and the default.
 */
namespace EvtaRel.Data
{
    public enum AbilityTag {
        None,
        /// <summary>
        /// The OnEntered, OnTurnEnded and OnKnockOut suffixes name the moment the tagged effect
        /// fires.
        /// </summary>
        AttackOnEntered,
        MultiAttackOnEntered,
        AttackOnTurnEnded,
        AbilityOnTurnEnded,
        DenialOnEntered,
        MultiDenialOnEntered,
        Etc,
        AttackOnKnockOut,
        AbilityOnKnockOut,
        EnhanceCharacter,
        CallReinforcement,
        Transform,
    }
}
