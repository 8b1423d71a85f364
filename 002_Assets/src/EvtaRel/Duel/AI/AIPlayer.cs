/*
 * Holds the AI side's mode, score weights, wave deck with a read cursor, recruit options, per-turn
 * recruit cap and action memory, and is serialized and cloned as a unit. GetWaveDeckData cycles
 * through the wave deck, and SetWaveDeck restarts the cycle. Recruit options are looked up by card
 * name or by card id, and the most recently added match wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvtaRel.Duel.Action;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.AI
{
  /// <summary>
  /// 듀얼 속 AI 측의 설정과 기억: 난이도(AIMode), 점수 가중치, 웨이브 덱, 모집 옵션, 한 턴 모집 수, 최근 고른 행동.
  /// </summary>
  public class AIPlayer : ICloneable
  {
    [JsonProperty]
    private readonly List<AIRecruitOption> recruitOptions;

    [JsonProperty]
    private int waveDeckIndex;

    [JsonProperty]
    private int? recruitCount;

    public AIPlayer(AIMode aiMode, AIScore aiScore)
    {
      AIMode = aiMode;
      AIScore = aiScore;
      recruitOptions = new List<AIRecruitOption>();
      AIActionRememberance = new AIActionRememberance();
    }

    [JsonConstructor]
    public AIPlayer(AIMode aiMode, AIScore aiScore, List<WaveDeckData> waveDeck, int waveDeckIndex, List<AIRecruitOption> recruitOptions, int? recruitCount, AIActionRememberance aiActionRememberance)
    {
      AIMode = aiMode;
      AIScore = aiScore;
      WaveDeck = waveDeck;
      this.waveDeckIndex = waveDeckIndex;
      this.recruitOptions = recruitOptions ?? new List<AIRecruitOption>();
      this.recruitCount = recruitCount;
      AIActionRememberance = aiActionRememberance ?? new AIActionRememberance();
    }

    [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
    public AIMode AIMode { get; set; }

    [JsonProperty]
    public AIScore AIScore { get; private set; }

    [JsonProperty]
    public List<WaveDeckData> WaveDeck { get; private set; }

    [JsonProperty]
    public AIActionRememberance AIActionRememberance { get; private set; }

    public void SetAIScore(AIScore aiScore)
    {
      AIScore = aiScore;
    }

    public void SetWaveDeck(List<WaveDeckData> waveDeck)
    {
      WaveDeck = waveDeck;
      waveDeckIndex = 0;
    }

    /// <summary>
    /// 웨이브 덱에서 다음 카드. 끝까지 가면 처음부터 다시.
    /// </summary>
    public WaveDeckData GetWaveDeckData()
    {
      if (WaveDeck == null || WaveDeck.Count == 0)
      {
        return null;
      }
      var data = WaveDeck[waveDeckIndex];
      // Example: with three cards and index 2, this returns card 2 and wraps the index back to 0.
      waveDeckIndex = (waveDeckIndex + 1) % WaveDeck.Count;
      return data;
    }

    public void AddRecruitOption(AIRecruitOption option)
    {
      recruitOptions.Add(option);
    }

    public void ClearRecruitOption()
    {
      recruitOptions.Clear();
    }

    public RecruitOption GetRecruitOption(string cardName)
    {
      // A name lookup only matches options without a CardId, so an id-bound option never answers a
      // name query. LastOrDefault lets a later AddRecruitOption override an earlier one for the
      // same name.
      var found = recruitOptions.LastOrDefault(option => option.CardId == null && option.CardName == cardName);
      return found == null ? null : found.Option;
    }

    public RecruitOption GetRecruitOptionByCardId(int cardId)
    {
      // A null CardId never equals cardId, so name-only options are not found here.
      var found = recruitOptions.LastOrDefault(option => option.CardId == cardId);
      return found == null ? null : found.Option;
    }

    public void SetRecruitCount(int count)
    {
      recruitCount = count;
    }

    /// <summary>
    /// 한 턴에 모집할 수 있는 수. 정하지 않았으면 제한 없음.
    /// </summary>
    public int GetRecruitCount()
    {
      return recruitCount ?? int.MaxValue;
    }

    public void EnqueueAIBestAction(IDuelAction action)
    {
      AIActionRememberance.Remember(action);
    }

    public object Clone()
    {
      // The lists are copied with ToList and the memory is cloned. AIScore and the list elements
      // are the same objects as in this instance.
      return new AIPlayer(AIMode, AIScore, WaveDeck == null ? null : WaveDeck.ToList(), waveDeckIndex, recruitOptions.ToList(), recruitCount, AIActionRememberance.Clone() as AIActionRememberance);
    }
  }
}
