/*
 * Clip asset for a combined position-and-rotation shake: the created ShakePosRotBehaviour gets
 * this asset as PlayableData and reads two separate groups of settings from it, one with the Pos
 * prefix and one with the Rot prefix.
 */
namespace ClientMV.Timeline
{
    using UnityEngine;
    using UnityEngine.Playables;

    /// <summary>
    /// 바인딩된 오브젝트의 위치와 회전을 함께 클립 길이 동안 흔듭니다.
    /// </summary>
    public class ShakePosRotPlayable : GeneratedAnimationPlayable
    {
        public float PosStrength = 1f;
        public int PosVibrato = 10;
        public float PosRandomness = 90f;
        public bool IsPosSnapping = false;
        public bool IsPosFadeOut = true;

        /// <summary>
        /// The rotation group has no snapping option, unlike the position group.
        /// </summary>
        public float RotStrength = 90f;
        public int RotVibrato = 10;
        public float RotRandomness = 90f;
        public bool IsRotFadeOut = true;

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<ShakePosRotBehaviour>.Create(graph);
            playable.GetBehaviour().PlayableData = this;
            return playable;
        }
    }
}
