using UnityEngine;
using Melvezo;

namespace ClientMV.Cutscene
{
    /// <summary>
    /// 메쉬 형태를 페이지 컬 형태로 수정해주는 Generater
    /// </summary>
    public class ComicsPageCurlEffectGenerater
    {
        /// <summary>
        /// 원본 메쉬 정보를 분석하여 만곡된 원가 형태으로 만들어준다.
        /// </summary>
        /// <param name="imageWidth"> 메쉬의 너비 </param>
        /// <param name="imageHeight"> 메쉬 높이 </param>
        /// <param name="posZ"> 메쉬의 Z 좌표 </param>
        /// <param name="progress"> 만곡 비율</param>
        public void Generate(out PagePlane curledImagePlane,
                             float imageWidth, float imageHeight, float posZ,
                             float progress, ComicsPageCurlProperties pageCurlProperties)
        {
            var pivot = new Vector3( (1f - progress) * pageCurlProperties.ScrollBias,
                                     -pageCurlProperties.ConeApexStart - progress * (pageCurlProperties.ConeApexEnd - pageCurlProperties.ConeApexStart),
                                     posZ );

            if( pivot.Approximately( new Vector3( 0, 0, posZ ) ) )
            {
                // NOTE: Mathf.Approximately(pivot.x, 0 ) == true 일 때,
                // 둥글게 말리는 부분 적용시 이미지 데이터에 Nan 현상이 발생함
                // 잘 곱슬거리고 Nan을 회피하는 임의의 값으로 치환
                pivot = new Vector3( 0.01f, 0.01f, posZ );
            }

            // The curl angle grows linearly: 0 at progress 0, the full CurlAngle at progress 1.
            var curlAngle = pageCurlProperties.CurlAngle * progress;
            // The 1.1 keeps the root positive at progress 1, where it gives sqrt(0.1) ≈ 0.32, so
            // the burst fades without reaching zero. At progress 0 the factor is ≈ 1.05. Progress
            // above 1.1 would give NaN.
            var scrollBurst = pageCurlProperties.ScrollBurst * Mathf.Sqrt(1.1f - progress);

            // 컬 메쉬 구성
            curledImagePlane = new PagePlane( pageCurlProperties.VertexPerEdge, new Vector3( 0f, 0f, 0f ), new Vector3( imageWidth, imageHeight, 0f ) );
            // The plane spans (0,0) to (width,height). The offset is minus half of each size: a
            // 200x100 image gets (-100,-50,posZ).
            ConeTransform( ref curledImagePlane,
                           progress,
                           pageCurlProperties.ConeApexStart,
                           pageCurlProperties.ConeApexEnd,
                           curlAngle,
                           pageCurlProperties.ScrollBias,
                           scrollBurst,
                           pageCurlProperties.SkewBias,
                           new Vector3( -imageWidth * .5f, -imageHeight * .5f, posZ ) );

            // Normals are built after the cone bend and before any projection, so they follow the
            // curled 3D shape.
            curledImagePlane.GenerateNormals();

            if( pageCurlProperties.IsPerspective )
            {
                ProjectionViewportTransform( ref curledImagePlane,
                                             pageCurlProperties.PerspectiveBias,
                                             new Vector2( imageWidth, imageHeight ) );
            }
            // UI vertices are built last so they include the perspective step when it is enabled.
            curledImagePlane.GenerateUIVertices();
        }

        private void ConeTransform( ref PagePlane plane,
                                         float factor,
                                         float coneApexStart,
                                         float coneApexEnd,
                                         float angle,
                                         float scrollBias,
                                         float scrollBurst,
                                         float skewBias,
                                         Vector3 offset)
        {
            var coneTransform = new PagePlaneConeTransformModifier( factor, angle, coneApexStart, coneApexEnd, scrollBias, scrollBurst, skewBias, offset );
            coneTransform.Modify(ref plane);
        }

        private void ProjectionViewportTransform(ref PagePlane plane,
                float perspectiveBias, Vector2 screenSize)
        {
            var projectionViewportTransform =
                    new PagePlaneProjectionViewportModifier( perspectiveBias, screenSize );
            projectionViewportTransform.Modify(ref plane);
        }
    } // end of class: ComicsPageCurlEffectGenerater
} // end of namespace: ClientMV.Cutscene
