/*
 * Holds one collection as a settable record: its name and type, localization keys next to their
 * display text, its card names, its progress rewards and a completion product image.
 */
using System;
using System.Collections.Generic;
using ClientMV.Protocol;
using EvtaRel.Data;

namespace ClientMV.Data
{
    public class CollectionData
    {
        public CollectionData()
        {
        }

        public string Name { get; set; }

        public CollectionType Type { get; set; }

        /// <summary>
        /// The key and its resolved text are separate properties, and nothing here fills one from
        /// the other.
        /// </summary>
        public string DisplayNameKey { get; set; } 

        public string DisplayName { get; set; }

        public string TeamDescriptionKey { get; set; }

        public string TeamDescription { get; set; }

        public List<string> CardNameList { get; set; }

        public ProgressRewardData Rewards { get; set; }

        public string CompleteProductImage { get; set; }
    }
}
