/*
 * Loads two lookup tables from encoded JSON bundles once, in the constructor, and answers lookups
 * from them. Artifact entries are keyed by the ArtifactName enum and slot entries by plain
 * strings. If a load returns null, that table becomes an empty dictionary, so lookups never touch
 * a null table. An unknown key logs a warning and returns null.
 */
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Data;
using Melvezo;
using IxmeZa;
using Newtonsoft.Json;

namespace ClientMV.Data
{
    public class ArtifactDataRepository
    {
        private Dictionary<ArtifactName, ArtifactData> artifactDataDic;
        private Dictionary<string, ArtifactSlotData> artifactSlotDataDic;

        private readonly string artifactDataPath = "Data/ArtifactData";
        private readonly string artifactSlotDataPath = "Data/ArtifactSlotData";
        
        public ArtifactDataRepository()
        {
            Load();
        }

        private void Load()
        {
            artifactDataDic = BundleResources.LoadEncodedJson<Dictionary<ArtifactName, ArtifactData>>(artifactDataPath);
            if (artifactDataDic == null) artifactDataDic = new Dictionary<ArtifactName, ArtifactData>();

            artifactSlotDataDic = BundleResources.LoadEncodedJson<Dictionary<string, ArtifactSlotData>>(artifactSlotDataPath);
            if (artifactSlotDataDic == null) artifactSlotDataDic = new Dictionary<string, ArtifactSlotData>();
        }

        public ArtifactData FindArtifactData(string name)
        {
            // The string is converted to an ArtifactName through EnumImpl before the lookup; a
            // miss leaves artifactData null.
            artifactDataDic.TryGetValue(EnumImpl<ArtifactName>.FromRawValue(name), out var artifactData);

            if (artifactData == null)
            {
                DebugSystem.LogWarning($"{name}을 찾을 수 없습니다.");
            }
            
            return artifactData;
        }

        public Dictionary<ArtifactName, ArtifactData> GetAllArtifactData()
        {
            // Returns the live dictionary, not a copy, so any change a caller makes shows up in
            // later lookups.
            return artifactDataDic;
        }

        public ArtifactSlotData GetArtifactSlotData(string slotType)
        {
            artifactSlotDataDic.TryGetValue(slotType, out var artifactSlotData);

            if (artifactSlotData == null)
            {
                DebugSystem.LogWarning($"{slotType}을 찾을 수 없습니다.");
            }
            
            return artifactSlotData;
        }
    }
}
