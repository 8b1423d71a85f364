/*
 * A plain data message holding a source slot, a card description, and attack and HP values for a
 * transform display.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class TransformCharacterTriggerMessage : PresentationMessageBase
    {
        public Slot From;        
        public CardDesc CardDesc;
        public int Attack;
        public int Hp;
    }
}
