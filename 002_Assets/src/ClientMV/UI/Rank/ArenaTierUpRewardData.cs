/*
 * Scroll-row payload: a PVP tier plus flags marking the player's current tier and the blitz
 * ladder.
 */
using ClientMV.Data;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.UI.StateSelector;
using Melvezo;
using ClientMV.Sound;

namespace ClientMV.UI.Rank
{
    public class ArenaTierUpRewardData : IScrollItemData
    {
        public PVPTierData TierData;
        public bool IsCurrent;
        public bool IsBlitz;
    }
}
