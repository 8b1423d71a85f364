using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace ClientMV.Timeline
{
    /// <summary>
    /// MouseControlTrack 의 클립: 클립이 시작될 때 화면 좌표 Position 을 누르고 뗀 것(클릭)처럼 UI 에 보냅니다.
    /// </summary>
    internal class MouseClickPlayable : PlayableAsset, ITimelineClipAsset
    {
        public Vector2Int Position;

        public ClipCaps clipCaps => ClipCaps.None;

        public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
        {
            var playable = ScriptPlayable<MouseClickBehaviour>.Create(graph);
            playable.GetBehaviour().Initialize(Position);
            return playable;
        }
    }
}
