using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Melvezo;

namespace ClientMV.Cutscene
{
    /// <summary>
    /// 컷씬 페이지 컬 연출 데이터 중, 링크된 메시를 변환해주는 역할
    /// </summary>
    public class ComicsPageCurlEffectDataMeshModifier
    {
        private ComicsPageCurlEffectData pageCurlEffectData;

        public ComicsPageCurlEffectDataMeshModifier( ComicsPageCurlEffectData pageCurlEffectData )
        {
            this.pageCurlEffectData = pageCurlEffectData;
        }

        /// <summary>
        /// The returned closure holds this modifier and, through it, the effect data.
        /// </summary>
        public Action<VertexHelper, RectTransform, float> ModifyMeshAction()
        {
            return (vh, rectTr, progress) => ModifyMesh(vh, rectTr, progress);
        }

        /// <summary>
        /// Runs on every UI mesh rebuild. It rebuilds the whole plane from the current rect size
        /// and progress.
        /// </summary>
        public void ModifyMesh(VertexHelper vertexHelper, RectTransform rectTransform, float progress)
        {
            // NOTE: DOTween 내부에서 float 값의 Progress가 Nan일 때가 있는데, 유니티 정규식 메서드 함수 사용시 System Abortion(다운)이 발생
            // Nan일 때 체크하여 밀어내줌
            if( !progress.IsValid() )
            {
                // Progress that fails IsValid falls back to 0, the uncurled page.
                progress = 0f;
            }

            // 메쉬 UI의 크기를 가져옴
            RectTransformRectSize rectSize = new RectTransformRectSize(rectTransform);
            Vector2 width = rectSize.RectSize;
            float imageWidth = width.x, imageHeight = width.y;
            float posZ = rectTransform.localPosition.z;

            {
                ComicsPageCurlEffectGenerater curlEffectGenerater = new ComicsPageCurlEffectGenerater();
                {
                    var pageShadowTransform = new ComicsPageShadowGenerator();

                    // 페이지 컬 이미지용 평면 데이터 생성
                    curlEffectGenerater.Generate( out pageCurlEffectData.ImagePlane, 
                                                  imageWidth, imageHeight, posZ,
                                                  progress,
                                                  pageCurlEffectData.PageCurlProperties);

                    // 페이지 컬 섀도우용 평면 데이터 생성
                    pageShadowTransform.Generate( out pageCurlEffectData.PageShadow.Plane,
                                                  ref pageCurlEffectData.ImagePlane,
                                                  progress, 100f, 100f, width );

                    // Mesh Renderer를 이용하면 PagePlane 업데이트 시 Mesh에 적용하는 별도 처리 필요
                    pageCurlEffectData.PageShadow.SyncMeshAndPagePlane();

                    // NOTE: VertexHelper.AddUIVertexStream()는 내부에서 Clear -> List에 있는 Data를 Stream으로 넣어주기 때문에
                    // 기존 Vertex -> 추가된 Vertex의 형태으로 들어감
                    vertexHelper.AddUIVertexStream( pageCurlEffectData.ImagePlane.UIVertices,
                                                    pageCurlEffectData.ImagePlane.Indices.ToList() );
                }
            }
        }
    } // end of class: ComicsPageCurlEffectDataMeshModifier
} // end of namespace: ClientMV.Cutscene
