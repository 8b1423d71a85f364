/*
 * Holds the comics page-transition and page-curl settings: a static global store plus two
 * serializable property classes with defaults. UpdatePropertyValues copies values from the
 * presentation data into fresh instances once the database is initialized. It also downgrades a
 * PageCurl global transition to SlideLeft when either curl shader cannot be loaded. ComicsPage
 * reads UseGlobalTransitionType and GlobalTransitionType when choosing its transition. Both
 * property classes offer Clone, and the curl properties add a field-by-field Equals.
 */
using DG.Tweening;
using IxmeZa;
using UnityEngine;
using ClientMV.Presentation;
using ClientMV.Data;
using System.Linq;
using Melvezo;
using System;

///
/// PageCurl 사용시 properties 구조체
/// 전역 설정/개별 설정이 있음
/// 
namespace ClientMV.Cutscene
{
    public static class GlobalComicsPageProperties
    {
        /// <summary>
        /// Until UpdatePropertyValues runs with an initialized DB, these keep the defaults below.
        /// </summary>
        public static bool UseGlobalTransitionType = false;
        public static Transition.EffectType GlobalTransitionType = Transition.EffectType.PageCurl;
        public static ComicsPageCurlProperties PageCurlProperties = new ComicsPageCurlProperties();
        public static ComicsPageTouchTrackingProperties TouchTrackingProperties = new ComicsPageTouchTrackingProperties();

        /// <summary>
        /// Does nothing before the database is initialized, so earlier values stay in place; it
        /// must be called again after initialization to pick up the data.
        /// </summary>
        public static void UpdatePropertyValues()
        {
            if (DB.IsInitialized)
            {
                ComicsPresentationData data = DB.PresentationDataRepository.Data.ComicsPresentationData;

                UseGlobalTransitionType = data.UseGlobalTransitionType;
                GlobalTransitionType = data.GlobalTransitionType;

                /// 쉐이더 파일 로드가 불가한 경우 PageCurl -> SlideLeft 로 변경, 안그러면 화이트아웃 됨
                if (GlobalTransitionType == Transition.EffectType.PageCurl && !IsShadersAreLoadable())
                {
                    Debug.LogWarning("Failed to Load Comics Shaders. Now Use SlideLeft Instead");
                    GlobalTransitionType = Transition.EffectType.SlideLeft;
                }

                // Whole new instances replace the old ones, so anyone holding the previous object
                // keeps the previous values.
                PageCurlProperties = new ComicsPageCurlProperties()
                {
                    PageCurlEaseType = data.PageCurlEaseType,
                    PageCurlDuration = data.PageCurlDuration,

                    BackfaceContrast = data.BackfaceContrast,
                    BackfaceBrightness = data.BackfaceBrightness,
                    PageCurlShadowGradient = data.PageCurlShadowGradient,

                    VertexPerEdge = data.VertexPerEdge,

                    IsPerspective = data.IsPerspective,
                    CurlAngle = data.CurlAngle,
                    ConeApexStart = data.ConeApexStart,
                    ConeApexEnd = data.ConeApexEnd,
                    SkewBias = data.SkewBias,
                    PerspectiveBias = data.PerspectiveBias,
                    ScrollBias = data.ScrollBias,
                    ScrollBurst = data.ScrollBurst
                };


                // PageRollbackSnapThreshold is not taken from the data and keeps its default of
                // 0.001.
                TouchTrackingProperties = new ComicsPageTouchTrackingProperties()
                {
                    ForcePageTurnThreshold = data.ForcePageTurnThreshold,
                    JudgeAsPageTurnThreshold = data.JudgeAsPageTurnThreshold,
                    JudgeAsSlidedThreshold = data.JudgeAsSlidedThreshold,
                    TouchTrackiingSensitivity = data.TouchTrackiingSensitivity,
                    HorizontalFriction = data.HorizontalFriction,
                    VerticalFriction = data.VerticalFriction,
                    TouchStartPositionRelativeCalibration = data.TouchStartPositionRelativeCalibration,
                    BendingMildnessAlongYOffset = data.BendingMildnessAlongYOffset,
                    SkewFactorAlongYOffset = data.SkewFactorAlongYOffset,
                    PageRollbackSpeed = data.PageRollbackSpeed
                };
            }
        }

        /// <summary>
        /// True only when both curl shaders load from the bundle; one missing shader counts as
        /// failure.
        /// </summary>
        private static bool IsShadersAreLoadable()
        {
            Shader curlEffect = BundleResources.Load<Shader>("Shaders/ComicsPageCurlEffect");
            Shader shadowEffect = BundleResources.Load<Shader>("Shaders/ComicsPageCurlShadow");

            return curlEffect != null && shadowEffect != null;
        }
    }

    /// <summary>
    /// PageCurl 프로퍼티 원형
    /// </summary>
    [Serializable]
    public class ComicsPageCurlProperties
    {
        /// <summary>
        /// Range attributes only bound the inspector sliders; values assigned in code, such as
        /// those copied from the data, are not clamped.
        /// </summary>
        public Ease PageCurlEaseType = Ease.Linear;

        public float PageCurlDuration = 1f;

        [Range(0f, 10f)] public float BackfaceContrast = 1f;
        [Range(0f, 1f)] public float BackfaceBrightness = 0f;

        public Gradient PageCurlShadowGradient = new Gradient();

        /// <summary>
        /// Used as PagePlane's grid size: 10 means a 10 by 10 grid of 100 vertices.
        /// </summary>
        public int VertexPerEdge = 10;

        public bool IsPerspective = true;
        /// <summary>
        /// In radians; the default PI / 3 is 60 degrees, and the range tops out near 2 PI.
        /// </summary>
        [Range(0.01f, 6.28f)] public float CurlAngle = Mathf.PI / 3;
        [Range(0.01f, 2000f)] public float ConeApexStart;
        [Range(0.01f, 3000f)] public float ConeApexEnd = 100f;
        [Range(0.01f, 1f)] public float SkewBias = 0.28f;
        [Range(1f, 10f)] public float PerspectiveBias = 3f;
        [Range(0.01f, 1000f)] public float ScrollBias;

        [Range(0f, 10f)] public float ScrollBurst = 1f;

        public ComicsPageCurlProperties()
        {

        }

        /// <summary>
        /// This is an overload, not an override of object.Equals, so == and collections still
        /// compare references. Floats are compared with Approximately, and the gradient matches
        /// only with the same alpha keys, color keys and mode, keys in the same order.
        /// </summary>
        public bool Equals(ComicsPageCurlProperties other)
        {
            if (other == null)
            {
                return false;
            }
            else
            {
                bool result =
                    other.IsPerspective == IsPerspective &&
                    other.BackfaceContrast.Approximately(BackfaceContrast) &&
                    other.BackfaceBrightness.Approximately(BackfaceBrightness) &&
                    other.ConeApexEnd.Approximately(ConeApexEnd) &&
                    other.ConeApexStart.Approximately(ConeApexStart) &&
                    other.CurlAngle.Approximately(CurlAngle) &&
                    other.PageCurlDuration.Approximately(PageCurlDuration) &&
                    other.PageCurlEaseType == PageCurlEaseType &&
                    other.PerspectiveBias.Approximately(PerspectiveBias) &&
                    other.ScrollBias.Approximately(ScrollBias) &&
                    other.ScrollBurst.Approximately(ScrollBurst) &&
                    other.SkewBias.Approximately(SkewBias) &&
                    other.VertexPerEdge == VertexPerEdge &&
                    other.PageCurlShadowGradient.alphaKeys.SequenceEqual(PageCurlShadowGradient.alphaKeys) &&
                    other.PageCurlShadowGradient.colorKeys.SequenceEqual(PageCurlShadowGradient.colorKeys) &&
                     other.PageCurlShadowGradient.mode == PageCurlShadowGradient.mode;
                return result;
            }
        }

        /// <summary>
        /// The clone gets its own Gradient holding copies of the key arrays, so editing one
        /// gradient leaves the other alone.
        /// </summary>
        public ComicsPageCurlProperties Clone()
        {
            var clone = new ComicsPageCurlProperties();

            clone.BackfaceContrast = BackfaceContrast;
            clone.BackfaceBrightness = BackfaceBrightness;

            clone.PageCurlEaseType = PageCurlEaseType;
            clone.PageCurlDuration = PageCurlDuration;

            clone.VertexPerEdge = VertexPerEdge;

            clone.IsPerspective = IsPerspective;
            clone.CurlAngle = CurlAngle;
            clone.ConeApexStart = ConeApexStart;
            clone.ConeApexEnd = ConeApexEnd;
            clone.SkewBias = SkewBias;
            clone.PerspectiveBias = PerspectiveBias;
            clone.ScrollBias = ScrollBias;
            clone.ScrollBurst = ScrollBurst;

            clone.PageCurlShadowGradient.alphaKeys = PageCurlShadowGradient.alphaKeys.Clone() as GradientAlphaKey[];
            clone.PageCurlShadowGradient.colorKeys = PageCurlShadowGradient.colorKeys.Clone() as GradientColorKey[];
            clone.PageCurlShadowGradient.mode = PageCurlShadowGradient.mode;

            return clone;
        }
    }

    /// <summary>
    /// TouchTracking 프로퍼티 원형
    /// </summary>
    [Serializable]
    public class ComicsPageTouchTrackingProperties
    {
        [Range(0f, 1f)] public float ForcePageTurnThreshold = 0.8f;
        [Range(0f, 1f)] public float JudgeAsPageTurnThreshold = 0.5f;
        [Range(0f, 1f)] public float JudgeAsSlidedThreshold = 0.01f;

        [Range(1f, 30f)] public float TouchTrackiingSensitivity = 3.5f;

        [Range(0f, 1f)] public float HorizontalFriction = 0.9f;
        [Range(0f, 1f)] public float VerticalFriction = 0.2f;

        [Range(0f, 2f)] public float TouchStartPositionRelativeCalibration = 0.5f;

        [Range(100f, 1000f)] public float BendingMildnessAlongYOffset = 500f;
        [Range(0.1f, 1f)] public float SkewFactorAlongYOffset = 0.25f;

        [Range(0.00f, 1.5f)] public float PageRollbackSpeed = 1.2f;
        [Range(0.0f, 0.1f)] public float PageRollbackSnapThreshold = 0.001f;

        public ComicsPageTouchTrackingProperties()
        {

        }

        /// <summary>
        /// Copies every field, PageRollbackSnapThreshold included.
        /// </summary>
        public ComicsPageTouchTrackingProperties Clone()
        {
            var clone = new ComicsPageTouchTrackingProperties();

            clone.ForcePageTurnThreshold = ForcePageTurnThreshold;
            clone.JudgeAsPageTurnThreshold = JudgeAsPageTurnThreshold;
            clone.JudgeAsSlidedThreshold = JudgeAsSlidedThreshold;

            clone.TouchTrackiingSensitivity = TouchTrackiingSensitivity;

            clone.HorizontalFriction = HorizontalFriction;
            clone.VerticalFriction = VerticalFriction;

            clone.TouchStartPositionRelativeCalibration = TouchStartPositionRelativeCalibration;

            clone.BendingMildnessAlongYOffset = BendingMildnessAlongYOffset;
            clone.SkewFactorAlongYOffset = SkewFactorAlongYOffset;

            clone.PageRollbackSpeed = PageRollbackSpeed;
            clone.PageRollbackSnapThreshold = PageRollbackSnapThreshold;

            return clone;
        }
    }
}
