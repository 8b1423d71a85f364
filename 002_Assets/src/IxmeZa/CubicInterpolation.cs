using System;
using System.Collections.Generic;
using UnityEngine;

namespace IxmeZa
{
    public class CubicInterpolation
    {
        /// <summary>
        /// 모노톤 3차 보간 곡선.
        /// 
        /// 입력받은 포인트들을 모두 통과하게 된다.
        /// 보간함수의 결과값은 입력한 포인트 최대, 최소값 범위를 넘지 않는다.
        /// </summary>
        public static Func<float, Vector3> Monotone(List<Vector3> points)
        {
            if (points == null || points.Count == 0)
            {
                /// 0개 곡선 -> 함수가 항상 0 리턴
                return (t) => Vector3.zero;
            }

            if (points.Count == 1)
            {
                /// 1개 곡선 -> 함수가 항상 입력한 포인트 리턴
                return (t) => points[0];
            }

            /// 일반적인 경우에 대해서.
            /// 
            /// pointsNum개 입력 포인트와 (pointsNum - 1)개 세그먼트, pointsNum개 제어점을 쓴다.
            /// 하나의 t 값에는 하나의 입력 포인트와 하나의 제어점이 대응된다.

            /// 입력 포인트 위치 xs, ys 계산.
            /// index -> t델타
            Func<int, float> xs = index => (float) index / (points.Count - 1);
            // Points are spaced evenly in t over 0..1. For example, 5 points sit at 0, 0.25, 0.5,
            // 0.75 and 1.
            List<Vector3> ys = points;

            /// dx, dy, m 계산. m - dy/dx 기울기
            List<Vector3> dys = new List<Vector3>();
            List<float> dxs = new List<float>();
            List<Vector3> ms = new List<Vector3>();
            for (int i = 0; i < points.Count - 1; i++)
            {
                var dx = xs(i + 1) - xs(i);
                var dy = ys[i + 1] - ys[i];
                dxs.Add(dx);
                dys.Add(dy);
                ms.Add(dy / dx);
            }

            /// c1 계산
            List<Vector3> c1s = new List<Vector3>();
            // Endpoint tangents use the slope of their single adjacent segment.
            c1s.Add(ms[0]);
            for (int i = 0; i < dxs.Count - 1; i++)
            {
                var m0 = ms[i];
                var m1 = ms[i + 1];
                var dx0 = dxs[i];
                var dx1 = dxs[i + 1];
                var common = dx0 + dx1;

                var c1 = Vector3.zero;
                for (int axis = 0; axis < 3; axis++)
                {
                    var m0_axis = m0[axis];
                    var m1_axis = m1[axis];

                    // Where slopes differ in sign or one is zero, the tangent stays 0 so the curve
                    // cannot overshoot. Otherwise it is a weighted harmonic mean of the two
                    // slopes.
                    if (m0_axis * m1_axis > 0)
                    {
                        c1[axis] = (3 * common / ((common + dx1) / m0_axis + (common + dx0) / m1_axis));
                    }
                    
                }
                
                c1s.Add(c1);
            }
            c1s.Add(ms[ms.Count - 1]);

            /// c2, c3 계산
            List<Vector3> c2s = new List<Vector3>(); 
            List<Vector3> c3s = new List<Vector3>();
            for (int i = 0; i < c1s.Count - 1; i++)
            {
                var c1 = c1s[i];
                var m = ms[i];
                var invDx = 1 / dxs[i];
                // Per-segment cubic: value = y + c1*d + c2*d² + c3*d³, where d is the offset from
                // the segment start.
                var common = c1 + c1s[i + 1] - m - m;
                c2s.Add((m - c1 - common) * invDx);
                c3s.Add(common * invDx * invDx);
            }

            /// 계산된 제어점으로 보간함수 리턴
            return t =>
            {
                var lastIdx = points.Count - 1;
                // Exactly t = 1 returns the last point, because the search below only covers
                // segment starts.
                if (t == xs(lastIdx))
                {
                    return ys[lastIdx];
                }

                var lowerIdx = 0;
                var idx = 0;
                var upperIdx = c3s.Count - 1;
                while (lowerIdx <= upperIdx)
                {
                    idx = (int)Math.Floor(0.5f * (lowerIdx + upperIdx));
                    var xAtIdx = xs(idx);
                    if (xAtIdx < t) { lowerIdx = idx + 1; }
                    else if (xAtIdx > t) { upperIdx = idx - 1; }
                    else { return ys[idx]; }
                }

                // upperIdx ends on the segment whose start is below t. A t below 0 uses segment 0,
                // and above 1 the last segment, both extrapolated.
                idx = Math.Max(0, upperIdx);

                var diff = t - xs(idx);
                var diffSqr = diff * diff;

                return ys[idx] + c1s[idx] * diff + c2s[idx] * diffSqr + c3s[idx] * diff * diffSqr;
            };
        }
    }
}
