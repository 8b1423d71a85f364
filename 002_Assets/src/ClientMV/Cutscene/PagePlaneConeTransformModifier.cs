using Melvezo;
using UnityEngine;

namespace ClientMV.Cutscene
{
    /// <summary>
    /// 컷씬에서 PageCurl 연출을 구성하는 이미지 메쉬 데이터를 진행도에 맞게 조정하는 역할을 한다.
    /// </summary>
    public class PagePlaneConeTransformModifier : PagePlaneModifier
    {
        public float Factor;

        public float Angle;

        public Vector3 Offset;

        public float ScrollBias;

        public float ScrollBurst;

        public float SkewBias;

        public float ConeApexStart = 1f;

        public float ConeApexEnd = 1000f;

        public PagePlaneConeTransformModifier(
            float factor,
            float angle,
            float coneApexStart,
            float coneApexEnd,
            float scrollBias,
            float scrollBurst,
            float skewBias,
            Vector3 offset)
        {
            Factor = factor;
            Angle = angle;
            ConeApexStart = coneApexStart;
            ConeApexEnd = coneApexEnd;
            ScrollBias = scrollBias;
            ScrollBurst = scrollBurst;
            SkewBias = skewBias;
            Offset = offset;
        }

        public void Modify(ref PagePlane plane)
        {
            var vertexPerEdge = plane.VertexPerEdge;
            var vertices = plane.Positions;
            // Factor 0 puts the pivot at (ScrollBias, -ConeApexStart) and Factor 1 at (0,
            // -ConeApexEnd); e.g. Factor 0.5, ScrollBias 2, apex 1 to 1000 gives (1, -500.5, 0).
            var pivot = new Vector3(
                (1f - Factor) * ScrollBias,
                -ConeApexStart - (Factor * (ConeApexEnd - ConeApexStart)),
                0f);

            if ( pivot.Approximately( Vector3.zero ) )
            {
                // NOTE: Mathf.Approximately(pivot.x, 0 ) == true 일 때,
                // 둥글게 말리는 부분 적용시 이미지 데이터에 Nan 현상이 발생함
                // 잘 곱슬거리고 Nan을 회피하는 임의의 값으로 치환
                pivot = new Vector3( 0.01f, 0.01f );
            }

            for (int i = 0; i < vertexPerEdge; i++)
            {
                for (int j = 0; j < vertexPerEdge; j++)
                {
                    int vertexIndex = j + vertexPerEdge * i;
                    var position = vertices[ vertexIndex ];

                    // Only vertices at or right of the pivot are curled; the rest stay flat but
                    // still get rotation, skew and offset.
                    if (position.x >= pivot.x)
                    {
                        // Theta falls from pi/2 at Factor 0 to 0 at Factor 1; Factor 0.25 with
                        // ScrollBurst 2 gives 0.5, so theta is pi/4.
                        float angleThetaRad = Mathf.PI / 2f - Mathf.Pow(Factor, 1f / ScrollBurst) * Mathf.PI / 2f;

                        var bendCenterDistance = Vector3.Distance(pivot, position);
                        var circleRadius = bendCenterDistance * Mathf.Sin(angleThetaRad);

                        var angleAlphaRad = Mathf.Asin( (position.x - pivot.x) / bendCenterDistance );
                        if (angleAlphaRad.IsBadDividingFloat())
                        {
                            angleAlphaRad = 0f;
                        }

                        // At Factor 1, sin(theta) is 0, so beta is reset to 0 and the vertex
                        // collapses onto the pivot x with z 0.
                        var angleBetaRad = angleAlphaRad / Mathf.Sin(angleThetaRad);
                        if (angleBetaRad.IsBadDividingFloat())
                        {
                            angleBetaRad = 0f;
                        }
                        // Keeps the wrap between a quarter turn backward and a half turn forward.
                        angleBetaRad = Mathf.Clamp(angleBetaRad, -Mathf.PI / 2f, Mathf.PI);

                        // 평면을 말아 원통 형태로 구성
                        // Y축은 그대로 유지하고, X축과 Z축에 원둘레 공식 적용
                        position.x = circleRadius * Mathf.Sin(angleBetaRad) + pivot.x;
                        position.z = -circleRadius * (1f - Mathf.Cos(angleBetaRad)) * Mathf.Cos(angleThetaRad);
                    }

                    // 페이지 컬 평면에 회전 적용
                    var rotatedX = position.x * Mathf.Cos(Angle) + position.z * Mathf.Sin(Angle);
                    var rotatedZ = -position.x * Mathf.Sin(Angle) + position.z * Mathf.Cos(Angle);
                    position.x = rotatedX;
                    position.z = rotatedZ;

                    // 컬링에 되감길 수록 위치 y가 올라간다.
                    float skewAmount = -position.z * SkewBias;
                    position.y = position.y + skewAmount;

                    // 평면 컬 반대에 생기는 응달 이미지를 자연스럽게 구성하기 위하여 뒤로 밀기
                    position += Offset;

                    vertices[ vertexIndex ] = position;
                } // for j
            } // for i
        }
    }
}
