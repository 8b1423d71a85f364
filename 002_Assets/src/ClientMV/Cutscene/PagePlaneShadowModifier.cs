/*
 * Reshapes a copy of the curled image plane into the shadow strip cast behind the curl. Each row
 * becomes a straight line running from an interpolated start point to a forward peak placed past
 * that row's rightmost vertex. Results are computed into a cloned array and copied back at the
 * end, so every row reads unmodified curled positions. Row index maps to height and column index
 * to position along the strip.
 */
using System;
using System.Linq;
using UnityEngine;

namespace ClientMV.Cutscene
{
    /// <summary>
    /// 페이지 컬의 섀도우 이미지를 진행도에 맞게 조정하는 역할을 한다.
    /// </summary>
    public class PagePlaneShadowModifier : PagePlaneModifier
    {
        private float ShadowWidth = 100f;

        private float ShadowBulge = 100f;

        private float Factor;

        private Vector2 TargetPlaneSize = new Vector2( 100f, 100f );

        public PagePlaneShadowModifier( float factor, float shadowWidth, float shadowBulge, Vector2 targetPlaneSize )
        {
            Factor = factor;
            ShadowWidth = shadowWidth;
            ShadowBulge = shadowBulge;
            TargetPlaneSize = targetPlaneSize;
        }

        public void Modify(ref PagePlane plane)
        {
            var vertices = plane.Positions;
            // Writes go to the clone so the Max lookups below still see the curled positions.
            var shadowVertices = (Vector3[])plane.Positions.Clone();

            var vertexPerEdge = plane.VertexPerEdge;
            var sectionWidth = TargetPlaneSize.x;
            var sectionHeight = TargetPlaneSize.y;

            // shadowAmplifier: 진행도가 50%에 도달할 때까지 페이지 컬의 섀도우 이미지가 진행 방향과 동일하게 이동하는 배율
            var shadowAmplifier = (-4f * Mathf.Pow(Factor, 2f) + 4f * Factor) * .9f;
            // The first row is the first vertexPerEdge entries.
            var maximumPositionX = vertices.Take(vertexPerEdge).Max(v => v.x);
            // Subtracting a negative adds half the width. For example, a max of 300 with a width
            // of 800 gives 700.
            var initialPositionX = maximumPositionX - -sectionWidth * .5f;
            for (int row = 0; row < vertexPerEdge; row++)
            {
                // This assumes vertexPerEdge is at least 2; with 1 it becomes 0/0.
                float rowRate = (float)row / (float)(vertexPerEdge - 1);
                // The shift is zero at Factor 1 and most negative on the top row.
                float rowShift = (Factor - 1f) * ShadowWidth * rowRate;

                float y = (rowRate - .5f) * sectionHeight;
                var rowEndVertices = vertices.Skip(row * vertexPerEdge).Take(vertexPerEdge);
                var maximumRowEndCoordnateX = rowEndVertices.Max(v => v.x);

                // The amplifier is (-4f² + 4f) * 0.9, which peaks at 0.9 when Factor is 0.5. With
                // a ShadowWidth of 100, that pushes the peak 90 to the right.
                Vector3 forwardPeak = new Vector3( maximumRowEndCoordnateX + rowShift + ShadowWidth * shadowAmplifier, y, ShadowBulge );
                Vector3 backwardPeak = forwardPeak - new Vector3( ShadowWidth * 2f, 0f, 0f );
                // Begin moves from the offset start toward backwardPeak by Factor², reaching it at
                // Factor 1.
                Vector3 begin = Vector3.Lerp(
                    new Vector3( maximumRowEndCoordnateX - initialPositionX - 50f, y, ShadowBulge ), // NOTE: 50f는 보정값으로, 센터의 이미지가 아닐 경우가 있어 덜 보이면 out of bounds를 방지
                    backwardPeak,
                    (Factor * Factor));
                // The bottom row ends at begin and the top row at backwardPeak.
                Vector3 end = Vector3.Lerp(begin, backwardPeak, rowRate);

                for (int col = 0; col < vertexPerEdge; col++)
                {
                    float colRate = (float)col / (float)(vertexPerEdge - 1);
                    int index = col + row * vertexPerEdge;
                    // Columns are spaced evenly from end to forwardPeak, so each row is a straight
                    // line at its y and at z = ShadowBulge.
                    shadowVertices[index] = Vector3.Lerp(end, forwardPeak, colRate);
                }
            }

            shadowVertices.CopyTo(vertices, 0);
        }
    }
}
