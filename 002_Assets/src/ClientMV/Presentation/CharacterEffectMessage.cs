/*
 * Card-targeted presentation messages for floating text, shield creation and removal, and synergy
 * stat bonuses; creating a shield uses a condition type, while removing one uses a shield type.
 */
using ClientMV.Data;
using EvtaRel;
using EvtaRel.Duel;
using UnityEngine;

namespace ClientMV.Presentation
{
    public class SetCharacterFloatingEffectMessage : CardIdMessageBase
    {
        public string Text;
    }

    public class CreateShieldMessage : CardIdMessageBase
    {
        public ConditionType ShieldType;
    }

    public class DestroyShieldMessage : CardIdMessageBase
    {
        public ShieldType ShieldType;
    }

    public class SynergyBonusMessage : CardIdMessageBase
    {
        public int PowerBonus;
        public int LifeBonus;
    }
}
