using Newtonsoft.Json;

namespace ClientMV.Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class PVPMainRuleLaboratoryData : CompetitiveArenaData
    {  
        public PVPMainRuleLaboratoryData()
        {
        }
    }
}
