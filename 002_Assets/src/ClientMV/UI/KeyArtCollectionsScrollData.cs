/*
 * Scroll data for a key-art collection, holding the key art names shown one per slot.
 */
using System.Collections.Generic;
using EvtaRel;
using Melvezo;
using UnityEngine;

namespace ClientMV.UI
{
    public class KeyArtCollectionsScrollData : CollectionsScrollData
    {
        public List<KeyArtName> KeyArtNames
        {
            get;
            set;
        }
    }
}
