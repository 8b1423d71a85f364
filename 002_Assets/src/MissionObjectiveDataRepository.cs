/*
 * Loads the objective table, keyed by objective name, and returns each objective type's
 * description key.
 */
using EvtaRel;
using Newtonsoft.Json;
using System.Collections.Generic;

[JsonObject(MemberSerialization.Fields)]
public class MissionObjectiveData
{
    public string DescKey; // 설명 밑에 설명
}


public class MissionObjectiveDataRepository
{
    private readonly Dictionary<string, MissionObjectiveData> Data;

    public MissionObjectiveDataRepository()
    {
        Data = IxmeZa.BundleResources.LoadEncodedJson<Dictionary<string, MissionObjectiveData>>("Data/MissionObjectiveData");
    }

    public string GetObjectiveDescKey(ObjectiveType type)
    {
        MissionObjectiveData data;
        // The enum's name is the lookup key. A type that is not in the table gives an empty string
        // instead of throwing.
        if (Data.TryGetValue(type.ToString(), out data))
        {
            return data.DescKey;
        }

        return string.Empty;
    }
}
