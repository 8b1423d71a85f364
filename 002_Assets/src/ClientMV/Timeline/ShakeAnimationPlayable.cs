/*
 * Clip asset for a position shake: each created ShakeAnimationBehaviour gets this asset as its
 * PlayableData and reads the strength, vibrato, randomness, snapping and fade-out settings from it
 * during playback.
 */
namespace ClientMV.Timeline
{
    using UnityEngine;
    using UnityEngine.Playables;

    /// <summary>
    /// 바인딩된 오브젝트의 위치를 클립 길이 동안 흔듭니다.
    /// </summary>
    public class ShakeAnimationPlayable : GeneratedAnimationPlayable
    {
        public float Strength = 1f;
        public int Vibrato = 10;
        public float Randomness = 90f;
        public bool IsSnapping = false;
        public bool IsFadeOut = true;

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<ShakeAnimationBehaviour>.Create(graph);
            playable.GetBehaviour().PlayableData = this;
            return playable;
        }
    }
}
