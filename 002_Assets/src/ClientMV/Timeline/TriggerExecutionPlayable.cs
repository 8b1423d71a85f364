/*
 * Clip asset that builds its behaviour only through the SchedulerTrack overload. The standard
 * CreatePlayable returns Playable.Null, so the clip produces nothing on any other track. The
 * scheduler overload passes the track, source slot, trigger type, action type and target slots to
 * TriggerExecutionBehaviour.Initialize.
 */
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Data;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace ClientMV.Timeline
{
    /// <summary>
    /// TriggerExecutionTrack 의 클립: 슬롯의 캐릭터가 트리거를 발동하는 연출. SchedulerTrack 위에서만 연출을 만듭니다.
    /// </summary>
    public class TriggerExecutionPlayable : PlayableAsset, ITimelineClipAsset, ISchedulerTrackPlayable
    {
        public SlotEnum SourceSlotEnum;
        public TriggerType TriggerType;
        public ActionType ActionType;
        /// <summary>
        /// This same list object is passed to the behaviour.
        /// </summary>
        public List<SlotEnum> TargetSlotEnums = new List<SlotEnum>();

        public ClipCaps clipCaps => ClipCaps.None;

        public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
        {
            return Playable.Null;
        }

        public Playable CreatePlayable(PlayableGraph graph, SchedulerTrack track)
        {
            var playable = ScriptPlayable<TriggerExecutionBehaviour>.Create(graph);
            playable.GetBehaviour().Initialize(track, SourceSlotEnum, TriggerType, ActionType, TargetSlotEnums);
            return playable;
        }
    }
}
