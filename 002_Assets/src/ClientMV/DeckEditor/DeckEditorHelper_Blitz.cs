/*
 * Configures the Blitz deck editor. It keeps the base filter list, binder and leaders, hides the
 * upgrade, decompose and get-info buttons, and stores filter and sort settings under keys starting
 * with "Blitz".
 */
namespace ClientMV.DeckEditor
{
    using SELRINOR.Network;
    using ClientMV.Protocol;
    using EvtaRel.Data;
    using System.Collections.Generic;
    using UI;

    public class DeckEditorHelper_Blitz : DeckEditorHelper
    {
        public override DeckType DeckType
        {
            get { return DeckType.Blitz; }
        }

        public DeckEditorHelper_Blitz()
        {
            UsedFilterList = new List<FilterType>(new FilterType[]
                {
                    FilterType.Cost,
                    FilterType.Rarity,
                    FilterType.Level,
                    FilterType.CardType,
                    FilterType.Ability,
                    FilterType.Season,
                });

            // These flags replace the true values set by the base constructor.
            ViewUpgradeButton = false;
            ViewDecomposeButton = false;
            VIewGetInfoButton = false;
        }
    }
}
