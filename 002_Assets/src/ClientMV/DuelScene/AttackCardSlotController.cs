/*
 * Visual states of a card slot. Standard is 0, so it is the default state.
 */
using Silvervine.Client.NET;
using Silvervine.Client.NET.Data;
using ClientMV.Data;
using ClientMV.UI;
using EvtaRel.Data;
using EvtaRel.Duel;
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
