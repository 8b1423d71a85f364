/*
 * Posts one debug text message at the shot's start, adding no time to the timeline.
 */
using ClientMV.Presentation;
using UnityEngine;

using Melvezo;
using EvtaRel.Duel.Execution;

using ClientMV.Data;
using EvtaRel;

namespace ClientMV.DuelScene {
class DebugOutShot : PresentationShotBase
{
  public DebugOutShot (string debugString)
  {
    var msg = new DebugOutMessage();
  
    msg.DebugString = debugString;
  
    this.messages.Add(this.duration, msg);
  }
}
}
