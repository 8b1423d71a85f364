/*
 * Timeline asset holding a combat shot's source slot, target slot, combat data type and
 * leader-target flag; the scheduler track overload passes them to a new CombatShotBehaviour.
 */
using EvtaRel;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace ClientMV.Timeline
{
    /// <summary>
    /// CombatShotTrack 의 클립: 소스 슬롯의 캐릭터가 대상 슬롯(또는 상대 리더)을 치는 전투 연출. SchedulerTrack 위에서만 연출을 만듭니다.
    /// </summary>
    public class CombatShotPlayable : PlayableAsset, ITimelineClipAsset, ISchedulerTrackPlayable
    {
        public SlotEnum SourceSlotEnum;
        public SlotEnum TargetSlotEnum;
        public ClientMV.DuelScene.CombatDataType CombatDataType;
        public bool IsLeaderTarget;

        /// <summary>
        /// Offers the editor no clip capabilities such as blending, looping or speed changes.
        /// </summary>
        public ClipCaps clipCaps => ClipCaps.None;

        public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
        {
            // The standard build path yields an empty playable.
            return Playable.Null;
        }

        public Playable CreatePlayable(PlayableGraph graph, SchedulerTrack track)
        {
            var playable = ScriptPlayable<CombatShotBehaviour>.Create(graph);
            playable.GetBehaviour().Initialize(track, SourceSlotEnum, TargetSlotEnum, CombatDataType, IsLeaderTarget);
            return playable;
        }
    }
}
