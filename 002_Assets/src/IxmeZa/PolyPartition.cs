/*
 * Splits a simple polygon into convex pieces. A copy is reordered counter-clockwise by its signed
 * area, returned whole if no turn goes right, and otherwise cut into triangles by ear clipping.
 * The caller's list is not modified, and pieces are appended to parts, which is not cleared.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IxmeZa
{
    /// <summary>
    /// 단순 다각형을 볼록 다각형들로 나눈다 (ClippableMesh.Clip 은 볼록 다각형으로만 자른다).
    /// </summary>
    public static class PolyPartition
    {
        /// <summary>
        /// polygon 을 볼록 조각들로 나눠 parts 에 더한다: 이미 볼록하면 그대로 한 조각, 아니면 귀 자르기로 나눈 삼각형들.
        /// 점이 셋보다 적거나 꼬여 있어 나눌 수 없으면 false.
        /// </summary>
        public static bool ConvexPartition(List<Vector2> polygon, List<List<Vector2>> parts)
        {
            if (polygon == null || polygon.Count < 3)
                return false;

            var poly = new List<Vector2>(polygon);
            // Shoelace sign: the square (0,0),(1,0),(1,1),(0,1) gives area +1, counter-clockwise,
            // which Cross and FindEar assume.
            if (SignedArea(poly) < 0f)
                poly.Reverse();

            if (IsConvex(poly))
            {
                parts.Add(poly);
                return true;
            }

            // Triangles are collected locally, so a failed ear search leaves parts untouched.
            var triangles = new List<List<Vector2>>();
            // Each pass removes one vertex, so an n-gon yields n-2 triangles; the last three
            // points form the final one.
            while (poly.Count > 3)
            {
                int ear = FindEar(poly);
                if (ear < 0)
                    return false;

                // Neighbours wrap around: with 5 points and ear 0, prev is 4 and next is 1.
                int prev = (ear + poly.Count - 1) % poly.Count;
                int next = (ear + 1) % poly.Count;
                triangles.Add(new List<Vector2> { poly[prev], poly[ear], poly[next] });
                poly.RemoveAt(ear);
            }
            triangles.Add(poly);

            parts.AddRange(triangles);
            return true;
        }

        static float SignedArea(List<Vector2> poly)
        {
            float area = 0f;
            for (int i = 0; i < poly.Count; i++)
            {
                var a = poly[i];
                var b = poly[(i + 1) % poly.Count];
                area += a.x * b.y - b.x * a.y;
            }
            return area * 0.5f;
        }

        static float Cross(Vector2 a, Vector2 b, Vector2 c)
        {
            return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
        }

        static bool IsConvex(List<Vector2> poly)
        {
            for (int i = 0; i < poly.Count; i++)
            {
                // Collinear triples give zero and still count as convex.
                if (Cross(poly[i], poly[(i + 1) % poly.Count], poly[(i + 2) % poly.Count]) < 0f)
                    return false;
            }
            return true;
        }

        // 반시계 다각형에서 볼록하고 안에 다른 점이 없는 꼭짓점
        static int FindEar(List<Vector2> poly)
        {
            for (int i = 0; i < poly.Count; i++)
            {
                var a = poly[(i + poly.Count - 1) % poly.Count];
                var b = poly[i];
                var c = poly[(i + 1) % poly.Count];
                // Reflex and collinear corners are never ears.
                if (Cross(a, b, c) <= 0f)
                    continue;

                bool containsPoint = false;
                for (int j = 0; j < poly.Count && !containsPoint; j++)
                {
                    var p = poly[j];
                    if (p == a || p == b || p == c)
                        continue;
                    // The test is inclusive, so a point on the triangle's edge also blocks the
                    // ear.
                    containsPoint = Cross(a, b, p) >= 0f && Cross(b, c, p) >= 0f && Cross(c, a, p) >= 0f;
                }

                if (!containsPoint)
                    return i;
            }
            return -1;
        }
    }
}
