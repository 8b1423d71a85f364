/*
 * Copies one AI wave deck entry: target slots, name, level, notice and optional recruit options.
 */
using EvtaRel;
using EvtaRel.Duel;
using System.Collections.Generic;
using System.Linq;

namespace ClientMV.BattlefieldInformation
{
    public class WaveDeckInformation
    {
        public readonly List<SlotEnum> SlotList;
        public readonly string Name;
        public readonly int Level;
        public readonly int Notice;
        public readonly RecruitOption RecruitOption;

        public WaveDeckInformation(WaveDeckData waveDeck)
        {
            // ToList gives the snapshot its own list; a null SlotList becomes an empty list.
            SlotList = waveDeck.SlotList != null ? waveDeck.SlotList.ToList() : new List<SlotEnum>();
            Name = waveDeck.Name;
            Notice = waveDeck.Notice;
            Level = waveDeck.Level;

            // The recruit option is rebuilt field by field, and its FlagList gets the same
            // null-to-empty copy as SlotList.
            if (waveDeck.Option != null)
            {
                RecruitOption = new RecruitOption()
                {
                    Hp = waveDeck.Option.Hp,
                    BaseAtk = waveDeck.Option.BaseAtk,
                    Tag = waveDeck.Option.Tag,
                    FlagList = waveDeck.Option.FlagList != null ? waveDeck.Option.FlagList.ToList() : new List<CharacterFlag>(),
                    IsQuickRecruit = waveDeck.Option.IsQuickRecruit,
                    WaveOrder = waveDeck.Option.WaveOrder
                };
            }
            else
            {
                // With no Option in the data, RecruitOption is null and callers must test it.
                RecruitOption = null;
            }
        }
    }
}
