/*
 * Enums for presentation targets and blink styles. In the duel scene there are enums for hand
 * permissions, effect UI anchors, interrupt timing and battleline attack options, plus an
 * interface that accepts a list of executions to present.
 */
using System.Collections.Generic;
using Spine.Unity;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.EventSystems;
using Spine;
using Silvervine.Client.NET;
using Silvervine.Client.NET.Data;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;

namespace ClientMV.Presentation
{
  /// <summary>
  /// Internal, so it is usable only inside this assembly.
  /// </summary>
  internal enum TargetType
  {
    ParticleSystem,
    Image,
    ColorSelector
  }

  public enum TargetBlinkType
  {
    Effect,
    White,
    Hit,
    None
  }
}

namespace ClientMV.DuelScene
{
  public enum HandModulePermissionType
  {
    DetailCardPopup
  }

  public enum EffectUIPosition
  {
    Library,
    CardStack,
    ResourcesIcon,
    LifeGauge,
    FrontLayer,
    Root,
    SlotLayer
  }

  public interface IPresentationInterpreter
  {
    void AddPresentation(List<IExecution> executions);
  }

  public enum InterruptTiming
  {
    FirstAttack,
    SecondAttack,
    LastAttack
  }

  /// <summary>
  /// UseAssistCallOut is an alias with the same value as UseLeaderPopup, which is 0, so a switch
  /// can't list both as case labels.
  /// </summary>
  public enum BattlelineAttackType
  {
    UseLeaderPopup,
    UseGroupPanel,
    UseSideCutIn,
    UseLastCharacterPanel,
    UseOnomatopoeicEffect,
    UseInitiationOnomatopoeic,
    UseAttackCount,
    UseAttackCountOnomatopoeic,
    UseSmashOnomatopoeic,
    // 다른 판이 리더 팝업(어시스트 콜아웃)을 부르는 이름
    UseAssistCallOut = UseLeaderPopup
  }
}
