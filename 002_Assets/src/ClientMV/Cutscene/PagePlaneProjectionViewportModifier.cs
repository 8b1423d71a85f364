using UnityEngine;

namespace ClientMV.Cutscene
{
    /// <summary>
    /// 컷씬에서 PageCurl 연출을 구성하는 이미지 메쉬 데이터를 원근감이 생기도록 조정하는 역할을 한다.
    /// </summary>
    public class PagePlaneProjectionViewportModifier : PagePlaneModifier
    {
        public float PerspectiveBias;

        public Vector2 ViewportSize = new Vector2( 100, 100 );

        public PagePlaneProjectionViewportModifier( float perspectiveBias, Vector2 viewportSize )
        {
            PerspectiveBias = perspectiveBias;
            ViewportSize = viewportSize;
        }

        public void Modify(ref PagePlane plane)
        {
            var vertices = plane.Positions;

            for (int i = 0; i < vertices.Length; i++)
            {
                // These are the same for every vertex; PerspectiveBias 0.5 gives near 500 and far
                // 600, and the same 500 pushes vertices back.
                float perspectiveRatio = PerspectiveBias * 1000f;
                float perspectiveCliping = 100f;
                float cameraNearClip = perspectiveRatio;
                float cameraFarClip = cameraNearClip + perspectiveCliping;

                // NOTE: View Port의 Width, Height의 크기를 맞추면
                // World View에서 전면 XY축의 이미지를 배치하면 형태의 변화 없이, 원래 사각형의 형태를 유지하여 그려진다.
                var perspecitveProjection = Matrix4x4.zero;
                // A vertex at z 0 ends where it started: x times -2n/W, divided by w = -n, then
                // times W/2 gives x again.
                perspecitveProjection.m00 = -( 2f * cameraNearClip ) / ViewportSize.x;
                perspecitveProjection.m11 = -( 2f * cameraNearClip ) / ViewportSize.y;
                perspecitveProjection.m22 = ( cameraFarClip + cameraNearClip ) / ( cameraFarClip - cameraNearClip );
                perspecitveProjection.m23 = -( 2f * cameraFarClip * cameraNearClip ) / ( cameraFarClip - cameraNearClip );
                perspecitveProjection.m32 = -1f;

                var position = (Vector4)vertices[ i ];
                position.w = 1f;

                // 카메라 시점이 오브젝트와의 거리에 따라 계류고갯값이 보이도록 오브젝트 위치를 뒤로 밀기
                position.z = position.z + perspectiveRatio;
                position = perspecitveProjection * position;

                // 오른손 좌표계를 사용하기에, Camera가 바라보는 기준 Z는 -값을 가짐
                position.z *= -1f;
                // After this divide, x and y are in units of half the viewport until scaled back
                // below.
                position /= position.w;

                vertices[ i ] = position;
                vertices[ i ].x *= ViewportSize.x * 0.5f;
                vertices[ i ].y *= ViewportSize.y * 0.5f;
            }
        }
    }
}
