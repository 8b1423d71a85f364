namespace EvtaRel.Duel
{
  public static class DuelTypeExtMethod
  {
    public static bool IsPvp(this DuelType duelType)
    {
      switch (duelType)
      {
        case DuelType.RandomPVP:
        case DuelType.FriendPVP:
        case DuelType.RankingPVP:
        case DuelType.BlitzPVP:
        case DuelType.LabArena:
          return true;
      }
      return false;
    }

    public static bool IsBlitzMode(this DuelType duelType)
    {
      switch (duelType)
      {
        case DuelType.BlitzPVE:
        case DuelType.BlitzServerPVE:
        case DuelType.BlitzPVP:
        case DuelType.BlitzTrial:
          return true;
      }
      return false;
    }

    public static bool IsEliminationMode(this DuelType duelType)
    {
      return duelType == DuelType.Elimination;
    }

    public static bool IsInfinityMode(this DuelType duelType)
    {
      return duelType == DuelType.Infinity;
    }

    public static bool IsSakaarArena(this DuelType duelType)
    {
      return duelType == DuelType.SakaarArena;
    }

    // 스테이지 데이터(시나리오)로 진행되는 듀얼인지: 캠페인, 스페셜 미션, 작전, 오리지널 스토리, 무한 모드, 블리츠 PVE
    public static bool IsScripted(this DuelType duelType)
    {
      switch (duelType)
      {
        case DuelType.CampaignStage:
        case DuelType.SpecialMission:
        case DuelType.Trial:
        case DuelType.OriginalStory:
        case DuelType.Infinity:
        case DuelType.BlitzPVE:
        case DuelType.BlitzTrial:
          return true;
      }
      return false;
    }

    // 개발용·시나리오 스크립트 행동(카드 뽑기, 손패 채우기, 컷신, 웨이브 시작 ...)을 쓸 수 있는 듀얼인지: 다른 플레이어와 겨루는 PVP 가 아닌 듀얼
    public static bool IsDebugUsable(this DuelType duelType)
    {
      return !duelType.IsPvp();
    }

    // 시나리오/모드 스크립트 행동(DuelScriptActionBase)을 쓸 수 있는 듀얼인지: 스테이지 데이터로 진행되는 듀얼과 로그라이크
    public static bool IsScriptActionUsable(this DuelType duelType)
    {
      return duelType.IsScripted() || duelType == DuelType.Roguelike;
    }

    // 스테이지 리더(적 리더 교체 연출)가 나오는 듀얼인지: 스테이지 데이터로 진행되는 듀얼
    public static bool IsStageLeaderApear(this DuelType duelType)
    {
      return duelType.IsScripted();
    }

    // 서버와 주고받으며 진행되는 듀얼인지: PVP 와 서버 PVE
    public static bool IsNetworked(this DuelType duelType)
    {
      return duelType.IsPvp() || duelType == DuelType.ServerPVE || duelType == DuelType.BlitzServerPVE;
    }

    // 일반 턴 표시를 끄는 듀얼인지: 블리츠 모드는 자기 턴 표시(BlitzTurnMarker)를 쓴다
    public static bool IsTurnMarkerOff(this DuelType duelType)
    {
      return duelType.IsBlitzMode();
    }
  }
}
