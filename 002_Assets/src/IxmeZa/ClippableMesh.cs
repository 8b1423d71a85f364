/*
 * Clips a UI mesh to convex polygons and feeds the result to a VertexHelper. The constructor
 * stores the mesh's positions normalised to 0–1 over the RectTransform's rect, along with its UVs,
 * colours and triangles, in the MeshPart held by original. Each Clip call cuts that part edge by
 * edge through ClipByInfiniteLine and then replaces it, so clips accumulate across calls. FillTo
 * maps the vertices back to local space and appends them.
 */
using System;
using System.Collections.Generic;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace IxmeZa
{
    /// <summary>
    /// mesh를 잘라내줌.
    /// </summary>
    public class ClippableMesh
    {
        /// <summary>
        /// Parallel per-vertex lists, where entry i of vertices, uvs and colors describes vertex i,
        /// plus a flat index list in which each three entries form one triangle.
        /// </summary>
        private class MeshPart
        {
            public List<Vector2> vertices = new List<Vector2>();
            public List<Vector2> uvs = new List<Vector2>();
            public List<Color32> colors = new List<Color32>();
            public List<int> triangles = new List<int>();

            public MeshPart() { }
            public MeshPart(MeshPart other)
            {
                vertices.AddRange(other.vertices);
                uvs.AddRange(other.uvs);
                colors.AddRange(other.colors);
                triangles.AddRange(other.triangles);
            }

            /// <summary>
            /// Appends other after this part's vertices, so other's indices shift by the old vertex
            /// count; e.g. with 4 vertices here, other's triangle (0,1,2) is stored as (4,5,6).
            /// </summary>
            public void Merge(MeshPart other)
            {
                int vtxOffset = vertices.Count;

                vertices.AddRange(other.vertices);
                uvs.AddRange(other.uvs);
                colors.AddRange(other.colors);

                for (int i = 0; i < other.triangles.Count; i++)
                {
                    triangles.Add(other.triangles[i] + vtxOffset);
                }
            }
        }

        /// <summary>
        /// Normalises to the rect, with 0 at its left or bottom edge and 1 at its right or top; for
        /// a rect with x = -50 and width 100, local x 0 gives (0 + 50) / 100 = 0.5. The inverse
        /// below undoes this and returns z as 0.
        /// </summary>
        public static Vector2 ConvertLocalToImageSpace(Vector3 pos, RectTransform rectTm)
        {
            Vector2 localSpace = pos;
            Rect bound = rectTm.rect;
            localSpace.x = (localSpace.x - bound.x) / (bound.xMax - bound.x);
            localSpace.y = (localSpace.y - bound.y) / (bound.yMax - bound.y);
            return localSpace;
        }

        public static Vector3 ConvertImageToLocalSpace(Vector2 pos, RectTransform rectTm)
        {
            Vector2 localSpace = pos;
            Rect bound = rectTm.rect;
            localSpace.x = localSpace.x * (bound.xMax - bound.x) + bound.x;
            localSpace.y = localSpace.y * (bound.yMax - bound.y) + bound.y;
            return localSpace;
        }

        RectTransform rectTm;
        MeshPart original = new MeshPart();

        /// <summary>
        /// Reads UV channel 0 and submesh 0; the colour and UV counts must match the vertex count,
        /// since every later step indexes all lists with the same vertex index.
        /// </summary>
        public ClippableMesh(Mesh mesh, RectTransform rectTm)
        {
            this.rectTm = rectTm;
            foreach (Vector3 v in mesh.vertices)
            {
                original.vertices.Add(ConvertLocalToImageSpace(v, rectTm));
            }
            mesh.GetUVs(0, original.uvs);
            mesh.GetTriangles(original.triangles, 0);
            mesh.GetColors(original.colors);
        }

        /// <summary>
        /// Keeps the part of meshPart on one side of the line through pointOnLine along dirLine and
        /// returns it as a new part, leaving the input lists unchanged. A vertex is kept when
        /// dirLine.Cross(v - pointOnLine) is at most 0, or at least 0 with flip, so points on the
        /// line survive either way. Kept vertices are copied once through vtxMap; crossing
        /// triangles are rebuilt from kept corners and edge cut points.
        /// </summary>
        MeshPart ClipByInfiniteLine(MeshPart meshPart, Vector2 dirLine, Vector2 pointOnLine, bool flip)
        {
            List<Vector2> vertices = meshPart.vertices;
            List<Vector2> uvs = meshPart.uvs;
            List<Color32> colors = meshPart.colors;
            List<int> triangles = meshPart.triangles;

            List<Vector2> newVertices = new List<Vector2>();
            List<Vector2> newUVs = new List<Vector2>();
            List<Color32> newColors = new List<Color32>();
            List<int> newTriangles = new List<int>();
            Dictionary<int, int> vtxMap = new Dictionary<int, int>();
            // Cut points are cached per ordered edge pair, so a later request for the same pair
            // reuses that vertex instead of adding another.
            Dictionary<KeyValuePair<int, int>, int> newVtx = new Dictionary<KeyValuePair<int, int>, int>();

            Action<KeyValuePair<int, int>> handleEdge = delegate (KeyValuePair<int, int> edge) {
                int a = edge.Key;
                int b = edge.Value;
                if (!newVtx.ContainsKey(edge))
                {
                    float t = 0;
                    float denom = ((vertices[b] - vertices[a]).Cross(dirLine));
                    float numer = (vertices[a].Cross(dirLine) - pointOnLine.Cross(dirLine));
                    // An edge parallel to the line gives a near-zero denom, so its midpoint is
                    // used instead of dividing.
                    if (denom.Approximately(0))
                    {
                        t = 0.5f;
                    }
                    else
                    {
                        // t makes numer + t·denom zero; e.g. numer -2 and denom 4 give t = 0.5,
                        // the midpoint. The clamp keeps the point on the edge, and position, UV
                        // and colour all use this same t.
                        t = Mathf.Clamp(-numer / denom, 0, 1);
                    }
                    newVtx.Add(edge, newVertices.Count);
                    newVertices.Add(Vector2.Lerp(vertices[a], vertices[b], t));
                    newUVs.Add(Vector2.Lerp(uvs[a], uvs[b], t));
                    newColors.Add(Color32.Lerp(colors[a], colors[b], t));
                }

                return;
            };

            for (int i = 0; i < triangles.Count; i += 3)
            {
                int i0 = triangles[i];
                int i1 = triangles[i + 1];
                int i2 = triangles[i + 2];

                Vector2 uv0 = uvs[i0];
                Vector2 uv1 = uvs[i1];
                Vector2 uv2 = uvs[i2];

                Color32 c0 = colors[i0];
                Color32 c1 = colors[i1];
                Color32 c2 = colors[i2];

                Vector2 v0 = vertices[i0];
                Vector2 v1 = vertices[i1];
                Vector2 v2 = vertices[i2];

                bool inside0 = dirLine.Cross(v0 - pointOnLine) * (!flip ? 1 : -1) <= 0;
                bool inside1 = dirLine.Cross(v1 - pointOnLine) * (!flip ? 1 : -1) <= 0;
                bool inside2 = dirLine.Cross(v2 - pointOnLine) * (!flip ? 1 : -1) <= 0;

                var numNewVtx = (inside0 ? 1 : 0) + (inside1 ? 1 : 0) + (inside2 ? 1 : 0);
                
                if (inside0 == true && vtxMap.ContainsKey(i0) == false)
                {
                    vtxMap.Add(i0, newVertices.Count);
                    newVertices.Add(v0);
                    newUVs.Add(uv0);
                    newColors.Add(c0);
                }
                if (inside1 == true && vtxMap.ContainsKey(i1) == false)
                {
                    vtxMap.Add(i1, newVertices.Count);
                    newVertices.Add(v1);
                    newUVs.Add(uv1);
                    newColors.Add(c1);
                }
                if (inside2 == true && vtxMap.ContainsKey(i2) == false)
                {
                    vtxMap.Add(i2, newVertices.Count);
                    newVertices.Add(v2);
                    newUVs.Add(uv2);
                    newColors.Add(c2);
                }

                if (numNewVtx == 3)
                {
                    newTriangles.Add(vtxMap[i0]);
                    newTriangles.Add(vtxMap[i1]);
                    newTriangles.Add(vtxMap[i2]);
                }
                else if (numNewVtx == 0)
                {
                    continue;
                }
                else if (numNewVtx == 1)
                {
                    // Cyclic shift so the single kept corner becomes i0 while the winding is
                    // preserved: (A,B,C) with only B kept becomes (B,C,A). The result is one
                    // triangle made from i0 and the cuts on its two edges.
                    if (inside1 == true)
                    {
                        int tmp = i0;
                        i0 = i1;
                        i1 = i2;
                        i2 = tmp;
                    }
                    if (inside2 == true)
                    {
                        int tmp = i2;
                        i2 = i1;
                        i1 = i0;
                        i0 = tmp;
                    }

                    KeyValuePair<int, int> edge1 = new KeyValuePair<int, int>(i0, i1);
                    handleEdge(edge1);
                    KeyValuePair<int, int> edge2 = new KeyValuePair<int, int>(i0, i2);
                    handleEdge(edge2);

                    newTriangles.Add(vtxMap[i0]);
                    newTriangles.Add(newVtx[edge1]);
                    newTriangles.Add(newVtx[edge2]);
                }
                else if (numNewVtx == 2)
                {
                    // Cyclic shift so the dropped corner becomes i2; only one branch runs because
                    // exactly one corner is dropped.
                    if (inside0 == false)
                    {   // inside1이 정답
                        int tmp = i0;
                        i0 = i1;
                        i1 = i2;
                        i2 = tmp;
                    }
                    if (inside1 == false)
                    {   // inside2가 정답
                        int tmp = i1;
                        i1 = i0;
                        i0 = i2;
                        i2 = tmp;
                    }  

                    KeyValuePair<int, int> edge1 = new KeyValuePair<int, int>(i0, i2);
                    handleEdge(edge1);
                    KeyValuePair<int, int> edge2 = new KeyValuePair<int, int>(i1, i2);
                    handleEdge(edge2);

                    // The kept quad i0, i1, cut(i1,i2), cut(i0,i2) is split into two triangles
                    // with the original winding.
                    newTriangles.Add(newVtx[edge2]);
                    newTriangles.Add(newVtx[edge1]);
                    newTriangles.Add(vtxMap[i1]);

                    newTriangles.Add(newVtx[edge1]);
                    newTriangles.Add(vtxMap[i0]);
                    newTriangles.Add(vtxMap[i1]);
                }

            }

            MeshPart newMeshPart = new MeshPart();
            newMeshPart.vertices = newVertices;
            newMeshPart.uvs = newUVs;
            newMeshPart.colors = newColors;
            newMeshPart.triangles = newTriangles;
            return newMeshPart;
        }

        /// <summary>
        /// Clips a fresh copy of the current mesh by each polygon and merges the pieces, giving the
        /// union of the polygons, with overlapping areas emitted once per polygon. Points are in
        /// 0–1 image space; an empty outer list leaves no geometry.
        /// </summary>
        public void Clip(List<List<Vector2>> convexPoints, bool flip)
        {
            MeshPart newMeshPart = new MeshPart();

            for (int n = 0; n < convexPoints.Count; n++)
            {
                MeshPart part = new MeshPart(original);
                var points = convexPoints[n];
                for (int i = 0; i < points.Count; i++)
                {
                    // Each edge runs from points[i] to the next point, wrapping back to the first;
                    // its negated direction is the clip line, so the kept side depends on the
                    // polygon's winding and on flip.
                    Vector2 normal = points[(i + 1) % points.Count] - points[i];
                    normal.Normalize();
                    part = ClipByInfiniteLine(part, -normal, points[i], flip);
                }
                newMeshPart.Merge(part);
            }

            original = newMeshPart;
        }

        /// <summary>
        /// Intersects the current mesh with one polygon by clipping against every edge in turn; an
        /// empty list leaves the mesh unchanged.
        /// </summary>
        public void Clip(List<Vector2> convexPoints, bool flip)
        {
            MeshPart newMeshPart = new MeshPart(original);
            
            for (int i = 0; i < convexPoints.Count; i++)
            {
                Vector2 normal = convexPoints[(i + 1) % convexPoints.Count] - convexPoints[i];
                normal.Normalize();
                newMeshPart = ClipByInfiniteLine(newMeshPart, -normal, convexPoints[i], flip);
            }

            original = newMeshPart;
        }

        public void FillTo(VertexHelper vh)
        {
            List<Vector2> vertices = original.vertices;
            List<Vector2> uvs = original.uvs;
            List<Color32> colors = original.colors;
            List<int> triangles = original.triangles;

            // Indices are shifted by the number of vertices vh already held, so this mesh can
            // follow other geometry.
            int offset = vh.currentVertCount;

            for (int i = 0; i < vertices.Count; i++)
            {
                vh.AddVert(ConvertImageToLocalSpace(vertices[i], rectTm), colors[i], uvs[i]);
            }
            for (int i = 0; i < triangles.Count; i += 3)
            {
                vh.AddTriangle(offset + triangles[i], offset + triangles[i + 1], offset + triangles[i + 2]);
            }

            return;
        }
    }
}
