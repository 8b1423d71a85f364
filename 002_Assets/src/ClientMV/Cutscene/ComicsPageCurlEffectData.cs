using UnityEngine;
using static ClientMV.Presentation.Transition;

namespace ClientMV.Cutscene
{
    /// <summary>
    /// PageCurl 연출에 필요한 데이터
    /// </summary>
    public class ComicsPageCurlEffectData : EffectData
    {
        // 페이지 컬의 뒷장에 필요한 섀도우용 데이터
        public PageShadow PageShadow;

        // 페이지 컬용 이미지 Mesh 데이터 평면
        public PagePlane ImagePlane;

        // 유저가 화면을 터치했을 때의 화면 위치
        public Vector2 TouchStartPosition;

        // 이전 프레임의 화면 터치 위치
        public Vector2 TouchPrevPosition;

        // 이전 프레임과 현 프레임의 화면 터치 위치의 위치 차 벡터
        public Vector2 PrevDeltaPosition;

        /// <summary>
        /// Cloned per transit or touch. Touch tracking edits ConeApexEnd and SkewBias on this copy
        /// without changing the global defaults.
        /// </summary>
        public ComicsPageCurlProperties PageCurlProperties;

        /// <summary>
        /// Set only in OnTouchBegin. The tracking and release handlers read it afterwards.
        /// </summary>
        public ComicsPageTouchTrackingProperties TouchTrackingProperties;
    } // end of class: ComicsPageCurlEffectData
}
