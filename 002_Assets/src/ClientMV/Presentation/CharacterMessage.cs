/*
 * Message types for character presentation, each derived from CardIdMessageBase: a defense value,
 * advance and return presentation data with step counts, a final-attack flag, and a list of
 * synergy names for blinking.
 */
using System.Collections.Generic;
using ClientMV.Data;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;
using IxmeZa;
using UnityEngine;

namespace ClientMV.Presentation
{
    public class SetCharacterDefenseMessage : CardIdMessageBase
    {
        public int Defense;
    }
    
    public class AdvanceCharacterMessage : CardIdMessageBase
    {
        public CharacterAdvanceMelee PresentationData;
        public int Step;    // 실제 적용된 step 수
        public bool IsFinalAttack;
    }
    
    public class ReturnCharacterMessage : CardIdMessageBase
    {
        public CharacterReturn PresentationData;
        public int Step;
    }
    
    public class SynergyBlinkMessage : CardIdMessageBase
    {
        public List<string> SynergyList;
    }
}
