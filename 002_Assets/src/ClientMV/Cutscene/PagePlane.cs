/*
 * Builds a flat square grid mesh for the page curl: vertexPerEdge by vertexPerEdge positions
 * between two corners, UVs from 0 to 1, and two triangles per grid cell. Vertex i sits at column i
 * % vertexPerEdge and row i / vertexPerEdge. The constructor only runs Generate. GenerateNormals
 * averages face normals over the current positions, so it must follow any change to Positions, and
 * GenerateUIVertices needs those normals first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ClientMV.Cutscene
{
    /// <summary>
    /// 평면을 표현하는 PageCurl Mesh 생성 클래스
    /// </summary>
    public class PagePlane
    {
        public PagePlane(int vertexPerEdge, Vector3 leftBottom, Vector3 rightTop)
        {
            Generate(vertexPerEdge, leftBottom, rightTop);
        }

        /// <summary>
        /// 평면의 점
        /// </summary>
        public Vector3[] Positions { get; private set; }

        /// <summary>
        /// 평면의 법선
        /// </summary>
        public Vector3[] Normals { get; private set; }

        /// <summary>
        /// 평면의 색인
        /// </summary>
        public int[] Indices { get; private set; }

        /// <summary>
        /// 평면의 uv
        /// </summary>
        public Vector2[] UVs { get; private set; }

        /// <summary>
        /// Filled only by GenerateUIVertices; null until then.
        /// </summary>
        public List<UIVertex> UIVertices { get; private set; }

        /// <summary>
        /// 메쉬 정점의 경계(하나의 변)당 점 개수\n
        /// (2면 2 * 2, 3면 3 * 3)
        /// </summary>
        public int VertexPerEdge { get; private set; }

        public Vector3 LeftBottom { get; private set; }
        public Vector3 RightTop { get; private set; }

        /// <summary>
        /// The constructor builds a flat grid, and the copies then overwrite it with the current,
        /// possibly moved, data. Normals and UIVertices must already exist, or the copy fails on
        /// null.
        /// </summary>
        public PagePlane Clone()
        {
            var clone = new PagePlane(VertexPerEdge, LeftBottom, RightTop);
            clone.Positions = (Vector3[])Positions.Clone();
            clone.Indices = (int[])Indices.Clone();

            clone.Normals = (Vector3[])Normals.Clone();
            clone.UVs = (Vector2[])UVs.Clone();

            clone.UIVertices = UIVertices.ToList();

            return clone;
        }

        /// <summary>
        /// 페이지 평면에 대한 점, uv, 색인 생성\n
        /// leftBottom, rightTop은 레이아웃 영역이 아닌 mesh 좌표를 의미
        /// </summary>
        public void Generate(int vertexPerEdge, Vector3 leftBottom, Vector3 rightTop)
        {
            // vertexPerEdge must be at least 2; with 1, the step below divides by zero.
            VertexPerEdge = vertexPerEdge;

            LeftBottom = leftBottom;
            RightTop = rightTop;

            Vector3 origin = leftBottom;
            // Step between neighbouring vertices. Example: corners (0,0,0) and (10,20,0) with 5
            // per edge give (2.5, 5, 0).
            Vector3 unitVector = (rightTop - leftBottom) / (vertexPerEdge - 1);

            GeneratePlanePositions(out Vector3[] positions, origin, unitVector, vertexPerEdge);
            GeneratePlaneUVs(out Vector2[] uvs, unitVector, vertexPerEdge);
            GeneratePlaneIndices(out int[] indices, vertexPerEdge);

            // Normals and UIVertices are not rebuilt here, so they stay stale until regenerated.
            this.Positions = positions;
            this.Indices = indices;
            this.UVs = uvs;
        }

        public void GenerateNormals()
        {
            //// 노말값 측정용 리스트 만들기
            int positionsLength = Positions.Length;
            int vertexPerEdge = VertexPerEdge;

            var normalList = new List<Vector3>[positionsLength];

            for (int i = 0; i < positionsLength; i++)
            {
                normalList[i] = new List<Vector3>();
            }

            // 노말값 각각 측정하여 추가
            for (int v = 0; v < vertexPerEdge - 1; v++)
            {
                for (int w = 0; w < vertexPerEdge - 1; w++)
                {
                    // Here p2 and p3 lie in the row above (v + 1), unlike GeneratePlaneIndices,
                    // where p2 is the right neighbour. The two triangles are still the same ones
                    // indexed there.
                    int p1 = w + vertexPerEdge * v;
                    int p2 = w + vertexPerEdge * (v + 1);
                    int p3 = w + 1 + vertexPerEdge * (v + 1);
                    int p4 = w + 1 + vertexPerEdge * v;

                    Vector3 pos1 = Positions[p1];
                    Vector3 pos2 = Positions[p2];
                    Vector3 pos3 = Positions[p3];
                    Vector3 pos4 = Positions[p4];

                    // 삼각형의 4면 중 1, 2, 3면의 노말 계산
                    Vector3 triVec1 = pos1 - pos2;
                    Vector3 triVec2 = pos1 - pos3;

                    // For a flat grid rising in x and y, both triangles' crosses point along -z,
                    // e.g. pos1 (0,0), pos2 (0,1), pos3 (1,1) gives z = -1.
                    Vector3 cross = Vector3.Cross(triVec1, triVec2);
                    var normal = cross.normalized;

                    normalList[p1].Add(normal);
                    normalList[p2].Add(normal);
                    normalList[p3].Add(normal);

                    // 삼각형의 4면 노말 계산
                    Vector3 triVec3 = pos3 - pos4;
                    Vector3 triVec4 = pos3 - pos1;

                    Vector3 cross2 = Vector3.Cross(triVec3, triVec4).normalized;

                    normalList[p3].Add(cross2);
                    normalList[p4].Add(cross2);
                    normalList[p1].Add(cross2);
                }
            }

            // 리스트에 저장된 측정된 노말값에 대한 평균 계산
            this.Normals = new Vector3[positionsLength];

            for (int v = 0; v < normalList.Length; v++)
            {
                for (int w = 0; w < normalList[v].Count; w++)
                {
                    this.Normals[v] += normalList[v][w];
                }

                // When vertexPerEdge is at least 2, every vertex touches at least one triangle, so
                // the count is never 0. The average is not renormalized and can be shorter than 1
                // where faces bend.
                this.Normals[v] /= normalList[v].Count;
            }
        }

        /// <summary>
        /// 픽셀 정밀도의 셰이딩을 위한 UIVertex 리스트 생성
        /// </summary>
        public void GenerateUIVertices()
        {
            Vector3[] positions = Positions;
            Vector3[] normals = Normals;

            this.UIVertices = new List<UIVertex>();

            for (int i = 0; i < positions.Length; i++)
            {
                UIVertex uiVertex;
                uiVertex = new UIVertex();
                Vector3 normal = normals[i];

                // NOTE : 이건 인덱스가 256개가 넘어갈 경우를 위한 예외 처리임.
                // 이를 고려해서 UIVertex 쉐이더 코드를 짜야함
                float abs = 2;
                // r carries VertexPerEdge and g the vertex index, and the byte casts keep only the
                // low 8 bits, so index 256 gives g = 0. b and a store normal.x shifted by 2 as two
                // digit pairs: for 0.1234, the shifted value 2.1234 gives b = 21 and a = 23.
                uiVertex.color = new Color32((byte)VertexPerEdge, (byte)i, (byte)(((normal.x + abs) * 10) % 100), (byte)(((normal.x + abs) * 1000) % 100));

                uiVertex.position = positions[i];
                uiVertex.normal = normal;
                // uv0 carries the normal's y and z alongside the full normal.
                uiVertex.uv0 = new Vector2(normal.y, normal.z);
                UIVertices.Add(uiVertex);
            }
        }

        private void GeneratePlanePositions(out Vector3[] positions, Vector3 origin, Vector3 unitVector, int vertexPerEdge)
        {
            int arrayCount = vertexPerEdge * vertexPerEdge;
            positions = new Vector3[arrayCount];

            for (int v = 0; v < vertexPerEdge; v++)
            {
                for (int w = 0; w < vertexPerEdge; w++)
                {
                    int p1 = w + vertexPerEdge * v;
                    float x = origin.x + w * unitVector.x;
                    float y = origin.y + v * unitVector.y;
                    // z is the z component of (x, y, 0) projected onto the step, so it is 0
                    // whenever both corners share the same z. origin.z is not added.
                    float z = Vector3.Project(new Vector3(x, y, 0f), unitVector).z;

                    positions[p1] = new Vector3(x, y, z);
                }
            }
        }

        private void GeneratePlaneUVs(out Vector2[] uvs, Vector3 unitVector, int vertexPerEdge)
        {
            int arrayCount = vertexPerEdge * vertexPerEdge;
            uvs = new Vector2[arrayCount];

            for (int v = 0; v < vertexPerEdge; v++)
            {
                // Example: with 5 per edge, row 2 gets v = 2 / 4 = 0.5.
                float unitV = (float)v / (vertexPerEdge - 1);

                for (int w = 0; w < vertexPerEdge; w++)
                {
                    float unitU = (float)w / (vertexPerEdge - 1);
                    int p1 = w + vertexPerEdge * v;

                    uvs[p1] = new Vector2(unitU, unitV);
                }
            }
        }

        private void GeneratePlaneIndices(out int[] indices, int vertexPerEdge)
        {
            // Six indices per cell: 3 per edge gives 4 cells and 24 indices.
            int arrayCount = (vertexPerEdge - 1) * (vertexPerEdge - 1) * 6;
            indices = new int[arrayCount];

            for (int v = 0; v < vertexPerEdge - 1; v++)
            {
                for (int w = 0; w < vertexPerEdge - 1; w++)
                {
                    int p1 = w + vertexPerEdge * v;
                    int p2 = p1 + 1;
                    int p3 = w + vertexPerEdge * (v + 1);
                    int p4 = p3 + 1;

                    int planeIndex = (w + v * (vertexPerEdge - 1)) * 6;

                    // Cell (0,0) with 3 per edge has p1 0, p2 1, p3 3 and p4 4, giving triangles
                    // 0-3-4 and 4-1-0.
                    indices[planeIndex + 0] = p1;
                    indices[planeIndex + 1] = p3;
                    indices[planeIndex + 2] = p4;
                    indices[planeIndex + 3] = p4;
                    indices[planeIndex + 4] = p2;
                    indices[planeIndex + 5] = p1;
                }
            }
        }
    }
}
