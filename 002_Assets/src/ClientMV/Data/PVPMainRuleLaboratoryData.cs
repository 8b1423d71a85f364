/*
 * Declares a JSON data type that adds nothing to CompetitiveArenaData; Newtonsoft serializes its
 * fields, not its properties.
 */
using Newtonsoft.Json;

namespace ClientMV.Data
{
    [JsonObject(MemberSerialization.Fields)]
    public class PVPMainRuleLaboratoryData : CompetitiveArenaData
    {  
        public PVPMainRuleLaboratoryData()
        {
        }
    }
}
