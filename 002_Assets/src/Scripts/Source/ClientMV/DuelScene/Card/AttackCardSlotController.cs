using Silvervine.Client.NET;
using Silvervine.Client.NET.Data;
using Silvervine.Client.NET.Extensions;
using ClientMV.Data;
using ClientMV.UI;
using EvtaRel.Data;
using EvtaRel.Definition;
using EvtaRel.Duel;
using EvtaRel.Duel.Data;
using EvtaRel.Duel.GameMaster;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ClientMV.DuelScene
{
  public enum CardSlotState
  {
    Standard,
    Selected,
    Neighboring,
    BackSide,
    Clear
  }
}
