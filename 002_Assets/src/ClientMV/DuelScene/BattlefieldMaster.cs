/*
 * Internal battlefield ground-effect kinds. None is 0, so it is the default value.
 */
using ClientMV.Presentation;
using Silvervine.Client.NET;
using Silvervine.Client.NET.Data;
using EvtaRel.Data;
using EvtaRel.Duel;
using UnityEngine;

namespace ClientMV.DuelScene
{
  internal enum BattlefieldEffectType
  {
    None,
    FlameGround,
    FrozenGround,
  }
}
