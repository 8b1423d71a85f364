/*
 * Tier repository for blitz PVP that only passes its own resource path to the
 * PVPTierDataRepository base constructor.
 */
using ClientMV.Data;
using Melvezo;
using IxmeZa;
using UnityEngine;

namespace ClientMV.Data
{
    public class BlitzPVPTierDataRepository : PVPTierDataRepository
    {
        private static readonly string dataPath = "Data/BlitzTierData";

        public BlitzPVPTierDataRepository()
            : base(dataPath)
        {
        }
    }
}
