namespace ClientMV.Timeline
{
    using UnityEngine.Playables;

    /// <summary>
    /// 코드로 만든 애니메이션(흔들기 등)의 공통 동작.
    /// 클립의 설정(PlayableData)을 들고, 클립에 들어설 때마다 한 번만 실행되도록 IsEntered를 둡니다.
    /// </summary>
    public class GeneratedAnimationBehaviour : PlayableBehaviour
    {
        public GeneratedAnimationPlayable PlayableData;

        protected bool IsEntered;

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            IsEntered = false;
        }
    }
}
