/*
 * Turns mission target and condition strings into display text. The constructor loads a table from
 * target string to description key. GetTargetDesc picks a source by objective type: stage, card,
 * synergy, event and collection repositories reached through DB, each translated through the
 * localization repository. Any case that finds nothing ends in GetDesc, which uses that table or
 * the raw target.
 */
using EvtaRel;
using Melvezo;
using Newtonsoft.Json;
using System.Collections.Generic;
using ClientMV.Data;

[JsonObject(MemberSerialization.Fields)]
public class MissionTargetData
{
    public string DescKey; // 백틱앤 백틱 문자열로 쌩으로 들어가니까 되도록이면 문구 수정해주기
}


public class MissionTargetDataRepository
{
    private readonly Dictionary<string, MissionTargetData> Data;

    public MissionTargetDataRepository()
    {
        Data = IxmeZa.BundleResources.LoadEncodedJson<Dictionary<string, MissionTargetData>>("Data/MissionTargetData");
    }

    /// <summary>
    /// 사용 횟수, 승리 횟수 등 대상이 설명에 들어가 있을 경우
    /// </summary>
    public string GetTargetDesc(ObjectiveType type, string target)
    {
        // Cases that return inside their block never reach the fallback. Cases that break fall
        // through to GetDesc(target).
        switch (type)
        {
            case ObjectiveType.WinStage:
            case ObjectiveType.ClearStage:
            case ObjectiveType.FinishStage:
                {
                    // The target may list several stage IDs separated by commas, and each one is
                    // turned into text in turn.
                    string[] stageIdList = target.Split(',');

                    string result = string.Empty;
                    foreach (string stageIdString in stageIdList)
                    {
                        int stageId = stageIdString.ToInt();
                        string stageResult = string.Empty;

                        // The ID's hundred-thousands digit picks the stage family. For example,
                        // 123456 / 100000 = 1, which formats as the translated Story label plus
                        // chapter-stage. A digit with no case leaves the text empty, and that ID
                        // is skipped.
                        switch (stageId / 100000)
                        {
                            case 1:
                                {
                                    string stageString = "Story";
                                    int storyChapterIndex = DB.CampaignStageDataManager.GetChapterNumByStageID(stageId);
                                    int storyStageIndex = DB.CampaignStageDataManager.GetStageDataByID(stageId).Number;
                                    stageResult = string.Format("{0} {1}-{2}", GetDesc(stageString), storyChapterIndex, storyStageIndex);
                                }
                                break;
                            case 2:
                                {
                                    string stageString = "SpecialOps";
                                    int specialChapterIndex = DB.SpecialMissionDataManager.GetChapterNumberByID(stageId);
                                    int specialStageIndex = DB.SpecialMissionDataManager.GetStageOrderByID(stageId);
                                    stageResult = string.Format("{0} {1}-{2}", GetDesc(stageString), specialChapterIndex, specialStageIndex);
                                }
                                break;
                            case 4:
                                stageResult = DB.LocalizationDataRepository.TranslateText(DB.EventModeDataRepository.GetStageData(stageId).TitleKey);
                                break;
                            case 6:
                                {
                                    string stageString = "Infinity";
                                    int max = DB.InfinityModeDataRepository.GetStageData(stageId).Number;
                                    stageResult = string.Format("{0} {1}", GetDesc(stageString), max);

                                }
                                break;
                        }

                        // A piece is skipped when it equals everything gathered so far. For
                        // example, "Story 1-1,Story 1-1" collapses to one entry, and other pieces
                        // are joined with ", ".
                        if (!stageResult.IsNullOrEmpty() && result != stageResult)
                        {
                            if (!result.IsNullOrEmpty())
                                result += ", ";
                            result += stageResult;
                        }
                    }

                    return result;
                }
            case ObjectiveType.UseCardSeason:
                {
                    // The season target forms the localization key under Text/SeasonName/.
                    string seasonTextKey = string.Format("Text/SeasonName/{0}", target);
                    return DB.LocalizationDataRepository.TranslateText(seasonTextKey);
                }
            case ObjectiveType.UseCardName:
                {
                    var cardData = DB.CardDataRepository.GetCardData(target);
                    return DB.LocalizationDataRepository.TranslateText(cardData.currentAliasKey);
                }
            case ObjectiveType.UseCardSynergy:
                {
                    var signatureData = DB.SynergyDataRepository.GetSynergyData(target);
                    return DB.LocalizationDataRepository.TranslateText(signatureData.DisplayNameKey);
                }
            case ObjectiveType.ReachArenaTier:
            case ObjectiveType.ReachBlitzTier:
                {
                    // The stored tier is zero-based, so "0" shows as "1". Text that does not parse
                    // breaks out to the GetDesc fallback.
                    int tierIndex;
                    if (int.TryParse(target, out tierIndex))
                    {
                        int displayTier = tierIndex + 1;
                        return displayTier.ToString();
                    }
                }
                break;
            case ObjectiveType.ClearEvent:
                {
                    ClientMV.EventQuestGroupData questData;
                    // An event ID that is not found falls through to GetDesc instead of throwing.
                    if (DB.EventQuestDataRepository.EventQuestGroupDatas.TryGetValue(target, out questData))
                    {
                        return DB.LocalizationDataRepository.TranslateText(questData.TitleKey);
                    }
                }
                break;
            case ObjectiveType.CollectCollection:
                {
                    CollectionData collectionData;


                    if (DB.CollectionDataRepository.CollectionDictionary.TryGetValue(target, out collectionData))
                    {
                        return DB.LocalizationDataRepository.TranslateText(collectionData.DisplayNameKey);
                    }
                }
                break;
        }

        // Reached by types without a case, or when a lookup above finds nothing.
        return GetDesc(target);
    }

    /// <summary>
    /// 업적 이름은 있겠지만 미션에 쓰기에는 길어서 대표 카드 이름만 나옴.
    /// </summary>
    public string GetConditionDesc(ObjectiveType type, string condition)
    {
        // Only a leader win turns the condition into a card name. A missing card, or any other
        // type, returns the condition unchanged.
        switch (type)
        {
            case ObjectiveType.WinModeWithLeader:
                {
                    var cardData = DB.CardDataRepository.GetCardData(condition);
                    if (cardData != null)
                    {
                        return DB.LocalizationDataRepository.TranslateText(cardData.currentAliasKey);
                    }
                }
                break;
        }

        return condition;
    }

    /// <summary>
    /// 사용하는데 있어 이름을 번역하지 않으면 나오지 않는 경우
    /// </summary>
    private string GetDesc(string target)
    {
        // A null target gives an empty string. A target in the table gives its translated
        // description. Any other target is returned as it is.
        if (target != null)
        {
            MissionTargetData data;
            if (Data.TryGetValue(target, out data))
            {
                return DB.LocalizationDataRepository.TranslateText(data.DescKey);
            }
            else
            {
                return target;
            }
        }

        return string.Empty;
    }
}
