/*
 * Holds the tuning values for the comic page view: zoom and move easing, page-curl mesh and
 * shading, touch and drag thresholds, friction and page rollback. Newtonsoft builds it through the
 * JSON constructor, and the JsonProperty attributes let it also fill the private setters, such as
 * the two global transition properties that have no constructor parameter. Ease and transition
 * enums are stored by name through StringEnumConverter. The page-curl shadow gradient is built in
 * code inside the JSON constructor rather than read from the values passed in.
 */
using DG.Tweening;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

namespace ClientMV.Data
{
    public class ComicsPresentationData
    {
        /// <summary>
        /// A public field, not a property. Only the JSON constructor assigns it, so an instance
        /// made with the parameterless constructor starts with it null.
        /// </summary>
        public Gradient PageCurlShadowGradient;

        // PresentationData.Init 이 항목이 없을 때 만든다.
        public ComicsPresentationData() { }

        /// <summary>
        /// Each argument is copied into the property of the same name. After that, the shadow
        /// gradient is rebuilt from fixed keys, so every deserialized instance gets the same
        /// gradient.
        /// </summary>
        [JsonConstructor]
        public ComicsPresentationData(
            Ease scaleZoomEase, Ease moveEase, float zoomDuration,
            Ease pageCurlEaseType, float pageCurlDuration, float backfaceContrast, float backfaceBrightness,
            int vertexPerEdge, bool isPerspective, float curlAngle, float coneApexStart, float coneApexEnd, float skewBias, float perspectiveBias, float scrollBias, float scrollBurst,
            float forcePageTurnThreshold, float judgeAsPageTurnThreshold, float judgeAsSlidedThreshold, float touchTrackiingSensitivity, float horizontalFriction, float verticalFriction, float touchStartPositionRelativeCalibration,
            float bendingMildnessAlongYOffset, float skewFactorAlongYOffset, float pageRollbackSpeed, float pageRollbackSnapThreshold)
        {
            ScaleZoomEase = scaleZoomEase;
            MoveEase = moveEase;
            ZoomDuration = zoomDuration;
            PageCurlEaseType = pageCurlEaseType;
            PageCurlDuration = pageCurlDuration;
            BackfaceContrast = backfaceContrast;
            BackfaceBrightness = backfaceBrightness;
            VertexPerEdge = vertexPerEdge;
            IsPerspective = isPerspective;
            CurlAngle = curlAngle;
            ConeApexStart = coneApexStart;
            ConeApexEnd = coneApexEnd;
            SkewBias = skewBias;
            PerspectiveBias = perspectiveBias;
            ScrollBias = scrollBias;
            ScrollBurst = scrollBurst;
            ForcePageTurnThreshold = forcePageTurnThreshold;
            JudgeAsPageTurnThreshold = judgeAsPageTurnThreshold;
            JudgeAsSlidedThreshold = judgeAsSlidedThreshold;
            TouchTrackiingSensitivity = touchTrackiingSensitivity;
            HorizontalFriction = horizontalFriction;
            VerticalFriction = verticalFriction;
            TouchStartPositionRelativeCalibration = touchStartPositionRelativeCalibration;
            BendingMildnessAlongYOffset = bendingMildnessAlongYOffset;
            SkewFactorAlongYOffset = skewFactorAlongYOffset;
            PageRollbackSpeed = pageRollbackSpeed;
            PageRollbackSnapThreshold = pageRollbackSnapThreshold;

            // Alpha goes from 0.6 at the start to 0 at the end, and color goes from grey (0.426)
            // to white. In Blend mode Unity interpolates linearly between keys, so at time 0.5 the
            // alpha is 0.3.
            PageCurlShadowGradient = new Gradient();
            PageCurlShadowGradient.alphaKeys = new GradientAlphaKey[]
           {
                new GradientAlphaKey(0.6f, 0),
                new GradientAlphaKey(0, 1),
           };
            PageCurlShadowGradient.colorKeys = new GradientColorKey[]
            {
                new GradientColorKey(new Color(0.426f,0.426f,0.426f,1),0),
                new GradientColorKey(new Color(1,1,1,0),1)
            };
            PageCurlShadowGradient.mode = GradientMode.Blend;
        }

        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease ScaleZoomEase { get; private set; }
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease MoveEase { get; private set; }
        [JsonProperty]
        public float ZoomDuration { get; private set; }
        /// <summary>
        /// Not a constructor parameter. Newtonsoft sets it through the private setter after
        /// construction, and it stays false when the JSON lacks it.
        /// </summary>
        [JsonProperty]
        public bool UseGlobalTransitionType { get; private set; }
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public ClientMV.Presentation.Transition.EffectType GlobalTransitionType { get; private set; }

        // Page Curl 관련
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public Ease PageCurlEaseType { get; private set; }
        [JsonProperty]
        public float PageCurlDuration { get; private set; }
        [JsonProperty]
        public float BackfaceContrast { get; private set; }
        [JsonProperty]
        public float BackfaceBrightness { get; private set; }
        /// <summary>
        /// The only integer among the curl settings, so a fractional JSON value for it will not
        /// bind as a float would.
        /// </summary>
        [JsonProperty]
        public int VertexPerEdge { get; private set; }
        [JsonProperty]
        public bool IsPerspective { get; private set; }
        [JsonProperty]
        public float CurlAngle { get; private set; }
        [JsonProperty]
        public float ConeApexStart { get; private set; }
        [JsonProperty]
        public float ConeApexEnd { get; private set; }
        [JsonProperty]
        public float SkewBias { get; private set; }
        [JsonProperty]
        public float PerspectiveBias { get; private set; }
        [JsonProperty]
        public float ScrollBias { get; private set; }
        [JsonProperty]
        public float ScrollBurst { get; private set; }

        [JsonProperty]
        public float ForcePageTurnThreshold { get; private set; }
        [JsonProperty]
        public float JudgeAsPageTurnThreshold { get; private set; }
        [JsonProperty]
        public float JudgeAsSlidedThreshold { get; private set; }
        [JsonProperty]
        public float TouchTrackiingSensitivity { get; private set; }
        [JsonProperty]
        public float HorizontalFriction { get; private set; }
        [JsonProperty]
        public float VerticalFriction { get; private set; }
        [JsonProperty]
        public float TouchStartPositionRelativeCalibration { get; private set; }
        [JsonProperty]
        public float BendingMildnessAlongYOffset { get; private set; }
        [JsonProperty]
        public float SkewFactorAlongYOffset { get; private set; }
        [JsonProperty]
        public float PageRollbackSpeed { get; private set; }
        [JsonProperty]
        public float PageRollbackSnapThreshold { get; private set; }
    }
}
