/*
 * Clip asset for a rotation shake: ShakeRotationBehaviour receives this asset as PlayableData and
 * reads its strength, vibrato, randomness and fade-out settings.
 */
namespace ClientMV.Timeline
{
    using UnityEngine;
    using UnityEngine.Playables;

    /// <summary>
    /// 바인딩된 오브젝트(카메라면 카메라)의 회전을 클립 길이 동안 흔듭니다.
    /// </summary>
    public class ShakeRotationPlayable : GeneratedAnimationPlayable
    {
        public float Strength = 90f;
        public int Vibrato = 10;
        public float Randomness = 90f;
        public bool IsFadeOut = true;

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<ShakeRotationBehaviour>.Create(graph);
            playable.GetBehaviour().PlayableData = this;
            return playable;
        }
    }
}
