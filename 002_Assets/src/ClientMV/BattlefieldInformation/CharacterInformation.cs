/*
 * Takes a snapshot of one character at construction: owner and controller, current and maximum HP,
 * name, card id, attack, turn, token status, flags, conditions and whether its trigger can be
 * used, all held in readonly fields.
 */
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;
using System.Collections.Generic;

namespace ClientMV.BattlefieldInformation
{
    public class CharacterInformation
    {
        public readonly PlayerNo Owner;
        public readonly PlayerNo Controller;

        public readonly int Hp;
        public readonly int MaxHp;
        public readonly string Name;

        public readonly int Id;
        public readonly int Atk;
        public readonly int Turn;
        public readonly bool IsToken;
        public readonly bool IsTriggerUsable;
        
        public readonly EnumDictionary<CharacterFlag, int> Flags;
        public readonly List<Condition> Conditions;

        public CharacterInformation(Character character)
        {
            Owner = character.Owner;
            Controller = character.Controller;

            // Hp and Atk come from the getter methods and MaxHp from the MaxHP property, so the
            // three may be worked out in different ways.
            Hp = character.GetHp();
            Id = character.CardId;
            MaxHp = character.MaxHP;
            Name = character.Name;
            Atk = character.GetAttack();
            Turn = character.Turn;
            IsToken = character.IsToken;
            
            // Flags is a new EnumDictionary built from GetFlags.
            Flags = new EnumDictionary<CharacterFlag, int>(character.GetFlags());
            // Conditions is not wrapped in a new collection here; it holds whatever
            // GetConditionList returns.
            Conditions = character.GetConditionList();

            IsTriggerUsable = character.IsTriggerUsable();
        }
    }
}
