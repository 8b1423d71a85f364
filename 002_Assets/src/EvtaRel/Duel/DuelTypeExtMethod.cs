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
  }
}
