/*
 * Enums for comic cutscene playback: the internal page states, how a shot may be skipped, speech
 * bubble and narration styles, yield kinds, and the layout, corner and background of character
 * boxes.
 */
using System;
using ClientMV.Presentation;
using Silvervine.Client.NET;
using UnityEngine;
using UnityEngine.EventSystems;
using Spine.Unity;

namespace ClientMV.Cutscene
{
  /// <summary>
  /// Internal to this assembly. None is 0, so it is the default page state.
  /// </summary>
  internal enum ComicsPageState
  {
    None,
    PreparePlaying,
    Playing,
    PlayingEnd,
    WaitingCut,
    Waiting,
    TouchBegin,
    TouchTracking,
    TouchReleased,
    MoveToNextPage,
    Transiting
  }

  public enum CutsceneShotType
  {
    Unskippable,
    Yield,
    Omittable,
    FastForwardable
  }

  public enum SpeechBubbleType
  {
    Talk,
    Think,
    Shout,
    Radios,
    ShoutNegative,
    Machine,
    Auto
  }

  public enum NarrationLocation
  {
    Top,
    Center,
    Bottom
  }

  public enum YieldType
  {
    Action,
    UI
  }

  /// <summary>
  /// Numbered by position, so inserting a layout renumbers the later ones. World1Duo is 0 and
  /// Battlefield4 is 12.
  /// </summary>
  public enum CharacterBoxType
  {
    World1Duo,
    World1TrioLeftWeighted,
    World1TrioRightWeighted,
    World2Duo,
    World2Trio,
    World3,
    World4,
    Battlefield1Duo,
    Battlefield1Trio,
    Battlefield2Duo,
    Battlefield2Trio,
    Battlefield3,
    Battlefield4,
  }

  public enum CharacterBoxPlacement
  {
    LeftTop,
    RightTop,
    LeftBottom,
    RightBottom
  }

  public enum CharacterBoxBackgroundType
  {
    BattlefieldBackground,
    Color,
    Image
  }
}
