/*
 * Loads the solo-mode guide entries, keyed by string, and serves them by key, by player level, or
 * as a list sorted by Index.
 */
using System.Collections.Generic;
using IxmeZa;
using Newtonsoft.Json;
using System.Linq;

[JsonObject(MemberSerialization.Fields)]
public class ModeGuideData
{
    //솔로 모드 가이드 하이브, 번역 시트의 텍스트 키와 매핑되는 데이터들
    public readonly int Index;
    public readonly int PlayerLevel;
    public readonly string Target;
    public readonly string Progress;
    public readonly string GuideTerm;
    public readonly string BubbleType; //말풍선 타입
    public readonly string GuideKey;
}

public class ModeGuideDataRepository
{
    private readonly Dictionary<string, ModeGuideData> data;

    public ModeGuideDataRepository()
    {
        data = BundleResources.LoadEncodedJson<Dictionary<string, ModeGuideData>>("Data/ModeGuideData");
    }

    public ModeGuideData GetData(string key)
    {
        // Plain indexer lookup, so a missing key throws KeyNotFoundException.
        return data[key];
    }

    public ModeGuideData GetData(int userLevel)
    {
        // Among the entries sorted by Index, returns the last one whose PlayerLevel the user has
        // reached. For example, with Index 1 at level 1 and Index 2 at level 5, level 3 gets Index
        // 1. Returns null if no entry qualifies.
        ModeGuideData match = data.Values.OrderBy(x => x.Index).LastOrDefault(x => userLevel >= x.PlayerLevel);
        return match;
    }

    public List<ModeGuideData> GetDatas()
    {
        var list = data.Values.OrderBy(x => x.Index).ToList();

        return list;
    }
}
