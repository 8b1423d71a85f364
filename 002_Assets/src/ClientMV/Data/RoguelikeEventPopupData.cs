/*
 * Plain mutable data for a roguelike event popup: text keys, a speaker, and button entries keyed
 * by int. Each button holds a type, a card, a description key, a price as strings, and an action
 * type with its value.
 */
using System.Collections.Generic;
using EvtaRel;

namespace ClientMV.Data
{
    public class RoguelikeEventPopupData
    {
        public string TitleKey;
        public string DescriptionKey;
        public string SpeakerName;
        public string SpeakerSayKey;
        public Dictionary<int, RoguelikeEventPopupButtonData> EventButtonData;
    }
    
    public class RoguelikeEventPopupButtonData
    {
        public const int BUTTON_COUNT_MAX = 3;
        public string ButtonType;
        public string CardName;
        public string DescriptionKey;
        public string PriceType;
        public string PriceValue;
        public RoguelikeEventPopupActionType ActionType;
        public string ActionValue;
    }
}
