/*
 * Carries one deck's index, contents, current flag and close callback to a deck select list row.
 */
using EvtaRel;
using Melvezo;
using System;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class DeckSelectDetailData : IScrollItemData
    {
        public int Index;
        public DeckInfo DeckInfo;
        public bool IsCurrent;
        public Action OnClose;
    }
}
