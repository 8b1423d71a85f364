/*
 * Sub-quest messages: initialization carries a list of objective strings and an activation flag,
 * while progress updates carry objective and cleared arrays.
 */
using System.Collections.Generic;

namespace ClientMV.Presentation
{
    public class SetSubQuestProgressMessage : PresentationMessageBase
    {
        public string[] Objectives;
        public bool[] IsCleared;
    }

    public class InitializeSubQuestMessage : PresentationMessageBase
    {
        public List<string> Objectives;
        public bool IsActivateSubQuest;
    }    
}
