/*
 * Plain data for one operation scroll row: user name, level, deck, clear flag, an index and an id.
 */
using EvtaRel;
using Melvezo;

namespace ClientMV.UI.Operation
{
    public class OperationScrollData
    {
        public int Index;
        public int Id;
        public string UserName;
        public int Level;
        public DeckInfo DeckInfo;
        public bool IsClear;
    }
}
