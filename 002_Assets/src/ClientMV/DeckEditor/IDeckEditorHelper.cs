/*
 * Deck kinds, and the contract a deck editor relies on for its card and leader lists, which
 * filters and buttons to show, and loading and saving its filter and sort choices.
 */
using System.Collections.Generic;
using UnityEngine;
using ClientMV.Data;
using ClientMV.EditMenu;
using ClientMV.UI;

namespace ClientMV.DeckEditor
{
  public enum DeckType
  {
    Default,
    Laboratory_Arena,
    Blitz,
    Elimination,
    Sakaar,
    Laboratory_Roulette,
  };

  public interface IDeckEditorHelper
  {
    DeckType DeckType { get; }

    List<FilterType> UsedFilterList { get; }
    
    bool ViewUpgradeButton { get; }
    bool ViewDecomposeButton { get; }
    bool VIewGetInfoButton { get; }
    
    List<CardElement> GetBinderList();
    List<LeaderData> GetLeaderList();
    
    FilterData LoadFilterData();
    void SaveFilterData(FilterData filterData);
    
    SortType LoadSortData();
    void SaveSortData(SortType sortType);
  }
}
