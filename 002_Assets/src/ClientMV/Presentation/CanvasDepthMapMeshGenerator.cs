/*
 * Builds a grid mesh from a depth texture. Each pixel becomes one vertex on a unit square centred
 * on the origin, and the pixel's red channel sets the vertex depth. The mesh has two triangles per
 * grid cell, and each vertex keeps the pixel's color.
 */
using UnityEngine;

namespace ClientMV.Presentation
{
    internal class CanvasDepthMapMeshGenerator
    {

        public Mesh Generate(Texture2D depthTexture)
        {
            Mesh mesh = new Mesh();

            if (depthTexture == null)
            {
                return mesh;
            }

            int width = depthTexture.width;
            int height = depthTexture.height;

            // The vertex count equals the pixel count. For example, 100x100 = 10000 builds the
            // mesh, while 250x250 = 62500 logs an error and returns the empty mesh.
            if (width * height > 60000)
            {
                Debug.LogError("Depth Texture의 크기가 너무 큽니다. 100x100 사이즈를 추천합니다.");
                return mesh;
            }

            Color32[] pixels = depthTexture.GetPixels32();

            mesh.Clear(false);

            Vector3[] v = new Vector3[width * height];
            Vector2[] uv = new Vector2[width * height];
            Color32[] c = new Color32[width * height];      //colors

            // This spacing puts the last column at exactly 1. For example, width 101 gives 0.01,
            // so x = 100 maps to 1.
            float widthInterval = 1f / (width - 1);
            float heightInterval = 1f / (height - 1);

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // The index is row-major, matching the order of the GetPixels32 array.
                    int index = x + (y * width);
                    Color32 p = pixels[index];

                    var r = p.r;

                    var px = x * widthInterval;
                    var py = y * heightInterval;

                    var vx = px - 0.5f;
                    var vy = py - 0.5f;

                    // Red 0 gives z = 0.5 and red 255 gives z = -0.5. The owning component scales
                    // x, y and z by rect width, height and depth bias.
                    v[index] = new Vector3(vx, vy, (0.5f - ((float)r / 255.0f)));
                    uv[index] = new Vector2(px, py);
                    c[index] = pixels[index];
                }
            }

            mesh.vertices = v;
            mesh.uv = uv;
            mesh.colors32 = c;

            int triNnt = 0;
            // Each cell needs six indices. For example, 3x3 pixels gives 4 cells and 24 indices.
            int[] tri = new int[(width - 1) * (height - 1) * 3 * 2];
            for (int y = 0; y < height - 1; y++)
            {
                for (int x = 0; x < width - 1; x++)
                {
                    int i = x + (y * width);
                    // The two triangles cover the cell corners i, i+width (the next row), i+1 and
                    // i+1+width, and they share the i+width to i+1 edge.
                    tri[triNnt++] = i;
                    tri[triNnt++] = i + width;
                    tri[triNnt++] = i + 1;
                    tri[triNnt++] = i + 1;
                    tri[triNnt++] = i + width;
                    tri[triNnt++] = i + 1 + width;
                }
            }
            mesh.triangles = tri;
            mesh.RecalculateNormals();

            return mesh;
        }
    }
}
