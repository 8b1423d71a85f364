/*
 * Adds no members beyond CompetitiveArenaData and is bound from JSON by field.
 */
using EvtaRel;
using IxmeZa;
using Newtonsoft.Json;

namespace ClientMV.Data
{
    [JsonObject(MemberSerialization.Fields)]
    public class PVPBattleRuleLaboratoryData : CompetitiveArenaData
    {
    }
}
