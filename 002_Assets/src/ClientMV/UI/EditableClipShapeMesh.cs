/*
 * Clips a UI Image's generated mesh to an editable polygon whose points are stored in normalized
 * rect space, where (0,0) is the rect's lower-left corner and (1,1) its upper-right. GetLocalPoint
 * and SetLocalPoint convert between local and normalized coordinates, and SetLocalPoint rejects
 * moves that make edges cross; AddPoint, RemovePoint and ResetPoints change the point list and
 * refresh the mesh. ModifyMesh lets the base outline mesh build first and copies it into a
 * ClippableMesh in normalized space. It then splits the polygon into convex pieces with
 * PolyPartition, cuts a copy of the mesh against every edge of each piece, and writes the merged
 * result back into the VertexHelper in local space.
 */
using Melvezo;
using IxmeZa;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class EditableClipShapeMesh : SpriteOutlineMesh
    {
        /*-------------------------------------------------------------------*/
        #region public property
        [SerializeField, HideInInspector] List<Vector2> points = new List<Vector2>()
        {
            new Vector2(0,0), new Vector2(1,0), new Vector2(1,1), new Vector2(0,1)
        };
        /// <summary>
        /// Fetched lazily; Refresh clears the cache, so the component is looked up again on next
        /// use.
        /// </summary>
        public RectTransform RectTm
        {
            get
            {
                if (rectTm == null)
                    rectTm = GetComponent<RectTransform>();
                return rectTm;
            }
        }
        public int PointsCount
        {
            get
            {
                return points.Count;
            }
        }
        #endregion

        /*------------------------------------------------------------------*/
        #region private &  protected
        RectTransform rectTm;
        /// <summary>
        /// Maps a local position to 0..1 across the rect, the inverse of ConvertImageToLocalSpace.
        /// For example, a rect spanning x -50..50 maps local x -25 to (-25 + 50)/100 = 0.25. A rect
        /// with zero width or height divides by zero.
        /// </summary>
        static Vector2 ConvertLocalToImageSpace(Vector3 pos, RectTransform rectTm)
        {
            var result = (Vector2)pos;
            var rect = rectTm.rect;
            result.x = (result.x - rect.x) / (rect.xMax - rect.x);
            result.y = (result.y - rect.y) / (rect.yMax - rect.y);
            return result;
        }

        /// <summary>
        /// Maps normalized coordinates back to local space; values outside 0..1 land outside the
        /// rect.
        /// </summary>
        static Vector3 ConvertImageToLocalSpace(Vector2 pos, RectTransform rectTm)
        {
            var result = pos;
            var rect = rectTm.rect;
            result.x = result.x * (rect.xMax - rect.x) + rect.x;
            result.y = result.y * (rect.yMax - rect.y) + rect.y;
            return result;
        }

        /// <summary>
        /// For each vertex, takes the edges to the next and previous points, with indices wrapping
        /// to close the loop; any negative cross product between them makes the polygon count as
        /// not convex.
        /// </summary>
        bool IsConvex(List<Vector2> testPoints)
        {
            for (int i = 0; i < testPoints.Count; i++)
            {
                var v1 = testPoints[(i + 1) % testPoints.Count] - testPoints[i];
                var v2 = testPoints[(i - 1 + testPoints.Count) % testPoints.Count] - testPoints[i];

                if (v1.Cross(v2) < 0)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Tests every edge of the closed polygon against every other edge, including adjacent
        /// ones. A pair is first passed over when the bounding boxes cannot touch, and is then
        /// judged by the signs of four cross products.
        /// </summary>
        bool IsSelfIntersection(List<Vector2> testPoints)
        {
            for (int i = 0; i < testPoints.Count; i++)
            {
                // finds out if the two line segments intersect
                var p1 = testPoints[i];
                var p2 = testPoints[(i + 1) % testPoints.Count];
                for (int j = 0; j < testPoints.Count; j++)
                {
                    if (i == j)
                        continue;
                    var p3 = testPoints[j];
                    var p4 = testPoints[(j + 1) % testPoints.Count];

                    // https://stackoverflow.com/a/9997374
                    // not p1p2 p3  p4            p3   p4p1 p2
                    if (Mathf.Max(p1.x, p2.x) < Mathf.Min(p3.x, p4.x))
                        continue;
                    // not p3p4 p1  p2            p1   p2p3 p4
                    if (Mathf.Min(p1.x, p2.x) > Mathf.Max(p3.x, p4.x))
                        continue;

                    // not p1p2 p3  p4            p3   p4p1 p2
                    if (Mathf.Max(p1.y, p2.y) < Mathf.Min(p3.y, p4.y))
                        continue;
                    // not p3p4 p1  p2            p1   p2p3 p4
                    if (Mathf.Min(p1.y, p2.y) > Mathf.Max(p3.y, p4.y))
                        continue;

                    // v1 and v2 give the sides of p3 and p4 relative to p1p2, and v3 and v4 the
                    // sides of p1 and p2 relative to p3p4; opposite signs in both pairs mean a
                    // proper crossing. Adjacent edges share an endpoint, which makes two of the
                    // four products zero, so they count only when all four are near zero, that is,
                    // when the three points lie on one line.
                    float v1 = (p2.x - p1.x) * (p3.y - p1.y) - (p3.x - p1.x) * (p2.y - p1.y);
                    float v2 = (p2.x - p1.x) * (p4.y - p1.y) - (p4.x - p1.x) * (p2.y - p1.y);
                    float v3 = (p4.x - p3.x) * (p1.y - p3.y) - (p1.x - p3.x) * (p4.y - p3.y);
                    float v4 = (p4.x - p3.x) * (p2.y - p3.y) - (p2.x - p3.x) * (p4.y - p3.y);

                    // All four near zero means both segments lie on one line with overlapping
                    // bounding boxes, which counts as an intersection.
                    if (v1.Approximately(0) && v2.Approximately(0) && v3.Approximately(0) && v4.Approximately(0))
                        return true;
                    if (v1 * v2 < 0 && v3 * v4 < 0)
                        return true;
                }
            }
            return false;
        }
        #endregion

        /*-------------------------------------------------------------------*/
        #region Public Functions
        public Vector3 GetLocalPoint(int idx)
        {
            // Unclamped, so points outside 0..1 map outside the rect. For example, a rect spanning
            // x -50..50 maps point x 0.25 to -25.
            var rect = RectTm.rect;
            var lx = Mathf.LerpUnclamped(rect.x, rect.xMax, points[idx].x);
            var ly = Mathf.LerpUnclamped(rect.y, rect.yMax, points[idx].y);
            return new Vector3(lx, ly);
        }

        /// <summary>
        /// Returns false and keeps the old point when the converted position is unchanged or would
        /// make edges cross. Unlike the other edit methods, it does not call Refresh.
        /// </summary>
        public bool SetLocalPoint(int idx, Vector3 pos)
        {
            var newPoint = ConvertLocalToImageSpace(pos, RectTm);
            var oldPoint = points[idx];

            if (newPoint.Approximately(oldPoint))
                return false;

            points[idx] = newPoint;
            // The whole polygon is checked after the move, so a crossing anywhere in it rejects
            // the change.
            if (IsSelfIntersection(points))
            {
                points[idx] = oldPoint;
                return false;
            }

            return true;
        }

        public void AddPoint()
        {
            // The new point goes at the midpoint of the closing edge from the last point back to
            // the first, e.g. (0, 0.5) for the default square, so the outline keeps its shape
            // until the point is moved.
            points.Add(Vector2.Lerp(points.Last(), points.First(), 0.5f));
            Refresh();
        }

        public void RemovePoint()
        {
            // Three points is the smallest polygon kept; the last point in the list is removed.
            if (points.Count <= 3)
                return;

            points.RemoveLast();
            Refresh();
        }

        public void ResetPoints()
        {
            // The unit square, listed counter-clockwise, covers the whole rect.
            points = new List<Vector2>()
            {
                new Vector2(0,0), new Vector2(1,0), new Vector2(1,1), new Vector2(0,1)
            };

            Refresh();
        }
        #endregion

        /*-------------------------------------------------------------------*/
        #region override
        public override void Refresh()
        {
            base.Refresh();
            // Clears the cached RectTransform after the base refresh, so RectTm fetches it again.
            rectTm = null;
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            // A disabled component or a graphic that is not an Image leaves the mesh untouched.
            if (!enabled)
                return;

            var image = graphic as Image;
            if (image == null)
                return;

            base.ModifyMesh(vh);

            // The vertices built by the base are copied into a temporary Mesh only to read them
            // back as lists. It is destroyed right away, with DestroyImmediate outside play mode,
            // where Destroy is not allowed.
            var originalMesh = new Mesh();
            vh.FillMesh(originalMesh);

            var clippableMesh = new ClippableMesh(originalMesh, RectTm);
            if (Application.isPlaying) Destroy(originalMesh); else DestroyImmediate(originalMesh);

            var convexPoints = new List<List<Vector2>>();
            // Clipping by each edge's half-plane gives the intersection of those half-planes,
            // which equals the polygon only when it is convex, so the polygon is split into convex
            // pieces first. If partitioning fails, the whole polygon is used as one piece.
            if (PolyPartition.ConvexPartition(points, convexPoints))
                clippableMesh.Clip(convexPoints, false);
            else
                clippableMesh.Clip(new List<List<Vector2>>() { points }, false);

            vh.Clear();
            clippableMesh.FillTo(vh);
        }
        #endregion
        /// <summary>
        /// Holds the mesh as one MeshPart in normalized rect space. Clip replaces it with the union
        /// of the pieces cut by each convex polygon, and FillTo writes it back in local space.
        /// </summary>
        class ClippableMesh
        {
            // 클리핑 대상
            class MeshPart
            {
                public List<Vector2> vertices = new List<Vector2>();
                public List<Vector2> uvs = new List<Vector2>();
                public List<Color32> colors = new List<Color32>();
                public List<int> triangles = new List<int>();

                public MeshPart() { }

                // 깊은 복사
                public MeshPart(MeshPart other)
                {
                    vertices.AddRange(other.vertices);
                    uvs.AddRange(other.uvs);
                    colors.AddRange(other.colors);
                    triangles.AddRange(other.triangles);
                }

                public void Merge(MeshPart other)
                {
                    // Appends another part's vertex data and shifts its triangle indices by the
                    // current vertex count. For example, with 4 vertices already present, triangle
                    // (0,1,2) becomes (4,5,6). Vertices from different parts are not welded.
                    var begin = vertices.Count;
                    vertices.AddRange(other.vertices);
                    uvs.AddRange(other.uvs);
                    colors.AddRange(other.colors);
                    for (int i = 0; i < other.triangles.Count; i++)
                        triangles.Add(other.triangles[i] + begin);
                }
            }

            RectTransform rectTm;
            MeshPart original = new MeshPart();

            public ClippableMesh(Mesh mesh, RectTransform rectTm)
            {
                this.rectTm = rectTm;
                var vertices = new List<Vector3>();
                // Positions are converted to normalized space so they compare directly with the
                // polygon points; UVs come from channel 0 and triangles from submesh 0.
                mesh.GetVertices(vertices);
                foreach (var v in vertices)
                    original.vertices.Add(ConvertLocalToImageSpace(v, rectTm));

                mesh.GetUVs(0, original.uvs);
                mesh.GetColors(original.colors);
                mesh.GetTriangles(original.triangles, 0);
            }

            /// <summary>
            /// Keeps the part of each triangle on the side where dirLine crossed with (vertex -
            /// pointOnLine) is at most zero, or at least zero when flip is set; vertices on the
            /// line count as inside. Each inside vertex is copied once, and each cut edge gets one
            /// interpolated vertex.
            /// </summary>
            MeshPart ClipByInifiteLine(MeshPart meshPart, Vector2 dirLine, Vector2 pointOnLine, bool flip)
            {
                var vertices = meshPart.vertices;
                var uvs = meshPart.uvs;
                var colors = meshPart.colors;
                var triangles = meshPart.triangles;

                var newVertices = new List<Vector2>();
                var newUVs = new List<Vector2>();
                var newColors = new List<Color32>();
                var newTriangles = new List<int>();
                // newVtx maps a cut edge (inside index, outside index) to its new vertex, and
                // newIndices maps a kept old index to its new one; both stop shared vertices from
                // being duplicated.
                var newVtx = new Dictionary<KeyValuePair<int, int>, int>();
                var newIndices = new Dictionary<int, int>();

                Action<KeyValuePair<int, int>> ClipVertex = edge =>
                {
                    var out0 = edge.Key;
                    var out1 = edge.Value;
                    if (!newVtx.ContainsKey(edge))
                    {
                        var t = 0.0f;
                        // t = -pdumV / tmV is where the edge meets the line, taking Cross as the
                        // 2D cross product. For example, v0 (0,0), v1 (1,0) and a line through
                        // (0.25,0) along (0,1) give tmV 1, pdumV -0.25 and t 0.25. An edge
                        // parallel to the line takes its midpoint, t is clamped to the edge, and
                        // position, UV and color all use the same t.
                        var tmV = (vertices[out1] - vertices[out0]).Cross(dirLine);
                        var pdumV = vertices[out0].Cross(dirLine) - pointOnLine.Cross(dirLine);

                        if (tmV.Approximately(0))
                            t = 0.5f;
                        else
                            t = Mathf.Clamp(-pdumV / tmV, 0, 1);

                        newVtx.Add(edge, newVertices.Count);
                        newVertices.Add(Vector2.Lerp(vertices[out0], vertices[out1], t));
                        newUVs.Add(Vector2.Lerp(uvs[out0], uvs[out1], t));
                        newColors.Add(Color32.Lerp(colors[out0], colors[out1], t));
                    }
                };

                for (int i = 0; i < triangles.Count; i += 3)
                {
                    var ia = triangles[i];
                    var ib = triangles[i + 1];
                    var ic = triangles[i + 2];
                    var vtxUVA = uvs[ia];
                    var vtxUVB = uvs[ib];
                    var vtxUVC = uvs[ic];
                    var vtxPosA = vertices[ia];
                    var vtxPosB = vertices[ib];
                    var vtxPosC = vertices[ic];
                    // flip reverses which side counts as inside.
                    var testA = dirLine.Cross(vtxPosA - pointOnLine) * (flip ? -1 : 1) <= 0;
                    var testB = dirLine.Cross(vtxPosB - pointOnLine) * (flip ? -1 : 1) <= 0;
                    var testC = dirLine.Cross(vtxPosC - pointOnLine) * (flip ? -1 : 1) <= 0;
                    var numInVtx = (testA ? 1 : 0) + (testB ? 1 : 0) + (testC ? 1 : 0);
                    if (testA && !newIndices.ContainsKey(ia))
                    {
                        newIndices.Add(ia, newVertices.Count);
                        newVertices.Add(vtxPosA);
                        newUVs.Add(vtxUVA);
                        newColors.Add(colors[ia]);
                    }
                    if (testB && !newIndices.ContainsKey(ib))
                    {
                        newIndices.Add(ib, newVertices.Count);
                        newVertices.Add(vtxPosB);
                        newUVs.Add(vtxUVB);
                        newColors.Add(colors[ib]);
                    }
                    if (testC && !newIndices.ContainsKey(ic))
                    {
                        newIndices.Add(ic, newVertices.Count);
                        newVertices.Add(vtxPosC);
                        newUVs.Add(vtxUVC);
                        newColors.Add(colors[ic]);
                    }

                    // All three inside keeps the triangle as it is; none inside drops it.
                    if (numInVtx == 3)
                    {
                        newTriangles.Add(newIndices[ia]);
                        newTriangles.Add(newIndices[ib]);
                        newTriangles.Add(newIndices[ic]);
                    }
                    else if (numInVtx != 0)
                    {
                        if (numInVtx == 1)
                        {
                            // The indices are rotated, keeping the winding, so that ia is the
                            // single inside vertex; the triangle shrinks to ia and the two cut
                            // points on its edges.
                            if (testB)
                            {
                                var tmp = ib;
                                ib = ic;
                                ic = ia;
                                ia = tmp;
                            }
                            if (testC)
                            {
                                var tmp = ic;
                                ic = ib;
                                ib = ia;
                                ia = tmp;
                            }
                            // The inside vertex is always the key's first element, so a
                            // neighbouring triangle that shares this cut edge builds the same key
                            // and reuses the vertex.
                            var key1 = new KeyValuePair<int, int>(ia, ib);
                            ClipVertex(key1);
                            var key2 = new KeyValuePair<int, int>(ia, ic);
                            ClipVertex(key2);

                            newTriangles.Add(newIndices[ia]);
                            newTriangles.Add(newVtx[key1]);
                            newTriangles.Add(newVtx[key2]);
                        }
                        else if (numInVtx == 2)
                        {
                            // The indices are rotated so that ic is the single outside vertex. The
                            // kept quad ia, ib, the cut on ib-ic and the cut on ia-ic is emitted
                            // as two triangles in the original winding.
                            if (!testA)
                            {
                                var tmp = ia;
                                ia = ib;
                                ib = ic;
                                ic = tmp;
                            }
                            if (!testB)
                            {
                                var tmp = ib;
                                ib = ia;
                                ia = ic;
                                ic = tmp;
                            }
                            var key1 = new KeyValuePair<int, int>(ia, ic);
                            ClipVertex(key1);
                            var key2 = new KeyValuePair<int, int>(ib, ic);
                            ClipVertex(key2);

                            newTriangles.Add(newVtx[key2]);
                            newTriangles.Add(newVtx[key1]);
                            newTriangles.Add(newIndices[ib]);

                            newTriangles.Add(newVtx[key1]);
                            newTriangles.Add(newIndices[ia]);
                            newTriangles.Add(newIndices[ib]);
                        }
                    }
                }
                return new MeshPart()
                {
                    vertices = newVertices,
                    uvs = newUVs,
                    colors = newColors,
                    triangles = newTriangles
                };
            }

            public void Clip(List<List<Vector2>> convexPoints, bool flip)
            {
                // Each convex piece clips a fresh copy of the unclipped mesh and then merges into
                // one result, which replaces the stored mesh. Calling Clip again therefore clips
                // the already clipped result, and an empty list leaves an empty mesh.
                MeshPart newMeshPart = new MeshPart();
                for (int i = 0; i < convexPoints.Count; i++)
                {
                    var oldMeshPart = new MeshPart(original);
                    var points = convexPoints[i];
                    for (int j = 0; j < points.Count; j++)
                    {
                        var testDir = points[(j + 1) % points.Count] - points[j];
                        testDir.Normalize();

                        // Reversing the edge direction puts the polygon's inner side where the
                        // cross test is at most zero. For the default counter-clockwise square,
                        // (0.5,0.5) stays inside against edge (0,0)-(1,0), since (-1,0) crossed
                        // with (0.5,0.5) is -0.5.
                        oldMeshPart = ClipByInifiteLine(oldMeshPart, -testDir, points[j], flip);
                    }

                    newMeshPart.Merge(oldMeshPart);
                }
                original = newMeshPart;
            }

            public void FillTo(VertexHelper vh)
            {
                var vertices = original.vertices;
                var uvs = original.uvs;
                var colors = original.colors;
                var triangles = original.triangles;

                // Indices are offset by the vertices already in vh; after the Clear in ModifyMesh,
                // that count is 0.
                var begin = vh.currentVertCount;
                for (int i = 0; i < vertices.Count; i++)
                    vh.AddVert(ConvertImageToLocalSpace(vertices[i], rectTm), colors[i], uvs[i]);

                for (int i = 0; i < triangles.Count; i += 3)
                    vh.AddTriangle(begin + triangles[i], begin + triangles[i + 1], begin + triangles[i + 2]);
            }
        }
    }


}
