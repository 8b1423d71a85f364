using Newtonsoft.Json;

namespace EvtaRel.Duel.AI
{
  /// <summary>
  /// AI 가 카드(이름 또는 CardId)를 모집할 때 쓸 RecruitOption
  /// </summary>
  public class AIRecruitOption
  {
    [JsonProperty]
    public string CardName { get; set; }

    [JsonProperty]
    public int? CardId { get; set; }

    [JsonProperty]
    public RecruitOption Option { get; set; }
  }
}
