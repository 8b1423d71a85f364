/*
 * Timeline clip asset whose playable hands the player, slot, card name and quick-recruit flag to a
 * RecruitActionBehaviour when the graph is built; the clip declares no blending or other clip
 * capabilities.
 */
using EvtaRel;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace ClientMV.Timeline
{
    /// <summary>
    /// DuelActionTrack 의 클립: 클립이 시작될 때 슬롯에 카드를 (디버그로) 모집합니다.
    /// </summary>
    public class RecruitActionPlayable : PlayableAsset, ITimelineClipAsset
    {
        /// <summary>
        /// Defaults to the first player.
        /// </summary>
        public PlayerNo PlayerNo = PlayerNo.Player1;
        public SlotEnum SlotEnum;
        public string CardName;
        public bool IsQuickRecruit;

        public ClipCaps clipCaps => ClipCaps.None;

        public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
        {
            var playable = ScriptPlayable<RecruitActionBehaviour>.Create(graph);
            playable.GetBehaviour().Initialize(PlayerNo, SlotEnum, CardName, IsQuickRecruit);
            return playable;
        }
    }
}
