/*
 * Key art entries bound from JSON by field, loaded once from an encoded bundle into a dictionary
 * keyed by KeyArtName.
 */
using System.Collections.Generic;
using EvtaRel;
using IxmeZa;
using Newtonsoft.Json;

namespace ClientMV.Data
{
    [JsonObject(MemberSerialization.Fields)]
    public class KeyArtData
    {
        public readonly string Name;
        public readonly string DisplayNameKey;
        public readonly string ResourcePath;
    }

    public class KeyArtDataRepository
    {
        public Dictionary<KeyArtName, KeyArtData> Data { get; private set; }

        public KeyArtDataRepository()
        {
            Data = BundleResources.LoadEncodedJson<Dictionary<KeyArtName, KeyArtData>>("Data/KeyArtData");
        }

        public KeyArtData Get(KeyArtName name)
        {
            // A missing name leaves ret at its default, so Get returns null instead of throwing.
            Data.TryGetValue(name, out var ret);
            return ret;
        }
    }
}
