namespace ClientMV.Worldmap
{
    // WorldmapTransition 의 시간과 넘김 신호: 장면 사이 쉬는 시간, 같은 지역 안에서 카메라가 옮겨 가는 시간.
    public partial class WorldmapTransition
    {
        /// <summary>
        /// Pause in game seconds before the first scene, before each region change, and around the
        /// closing fade.
        /// </summary>
        private const float TRANSITION_DELAY = 0.3f;
        private const float CAMERA_MOVE_DURATION = 1.0f;

        /// <summary>
        /// One instance is reused for every wait on a tween or fade.
        /// </summary>
        private readonly ContinueMessage continueMessage = new ContinueMessage();
    }
}
