using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace ClientMV.Timeline
{
    /// <summary>
    /// MouseControlTrack 의 클립: 클립 동안 화면 좌표 StartPosition 에서 EndPosition 까지 끄는 것처럼 UI 에 보냅니다.
    /// </summary>
    internal class MouseDragPlayable : PlayableAsset, ITimelineClipAsset
    {
        public Vector2Int StartPosition;
        public Vector2Int EndPosition;

        public ClipCaps clipCaps => ClipCaps.None;

        public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
        {
            var playable = ScriptPlayable<MouseDragBehaviour>.Create(graph);
            playable.GetBehaviour().Initialize(StartPosition, EndPosition);
            return playable;
        }
    }
}
