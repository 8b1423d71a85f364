/*
 * Wraps a generated GameObject that draws the page-curl shadow, using a mesh and a material made
 * from the ComicsPageCurlShadow shader. The mesh is fed from a PagePlane. Generate creates the
 * object, pushes the clip border and gradient to the material, then builds the plane and copies it
 * into the mesh. After changing Plane, the caller must call SyncMeshAndPagePlane again.
 */
using IxmeZa;
using UnityEngine;

namespace ClientMV.Cutscene
{
    public class PageShadow
    {
        public class PageShadowProperty
        {
            public int VertexPerEdge = 5;
            public Gradient ShadowGradient = new Gradient();
            public Vector4 ClipBorder = new Vector4();
        }

        /// <summary>
        /// Leaves mesh, material and Plane null, so the setters return without effect until
        /// Generate runs.
        /// </summary>
        public PageShadow()
        {
        }

        public PageShadow(string name, PageShadowProperty property)
        {
            Generate(name, property);
        }

        public PageShadowProperty Property { get; private set; }

        public GameObject gameObject;

        public PagePlane Plane;

        private Mesh mesh;

        private Material material;

        public bool Generate(string name, PageShadowProperty property)
        {
            if (property == null)
            {
                return false;
            }

            Property = property;

            gameObject = CreateMeshedShadowGameObject(name);
            SetShaderProperties(property.ClipBorder, property.ShadowGradient);

            // Both corners are zero, so every vertex starts at the origin until the plane is
            // regenerated and synced.
            Plane = new PagePlane(property.VertexPerEdge, Vector3.zero, Vector3.zero);
            SyncMeshAndPagePlane();

            return true;
        }

        /// <summary>
        /// 셰이더에 사용되는 각종 프로퍼티 설정
        /// </summary>
        public void SetShaderProperties(Vector4 clipBorder, Gradient gradient)
        {
            if (material == null)
            {
                return;
            }

            Texture2D gradientTex = gradient.CreateOrFindTexture(true);

            material.SetVector("_ClipBorder", clipBorder);
            material.SetTexture("_ColorGradient", gradientTex);
        }

        /// <summary>
        /// 페이지 평면의 점, 색인, uv 값을 페이지 평면과 동일하게 함
        /// </summary>
        public void SyncMeshAndPagePlane()
        {
            if (mesh == null || Plane == null)
            {
                return;
            }

            // Vertices go in before triangles because Unity checks triangle indices against the
            // current vertex count.
            mesh.vertices = Plane.Positions;
            mesh.triangles = Plane.Indices;
            mesh.uv = Plane.UVs;
        }

        private GameObject CreateMeshedShadowGameObject(string name)
        {
            GameObject shadowObject = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer));
            this.mesh = new Mesh();
            this.material = new Material(BundleResources.Load<Shader>("Shaders/ComicsPageCurlShadow"));

            shadowObject.GetComponent<MeshFilter>().mesh = this.mesh;
            shadowObject.GetComponent<MeshRenderer>().material = this.material;

            return shadowObject;
        }
    }
}
