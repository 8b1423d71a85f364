using UnityEngine;

namespace ClientMV.Cutscene
{
    /// <summary>
    /// 페이지 컬 연출에서 발생하는 대상의 뒤 이미지 그림자 Mesh 데이터를 생성하는 역할을 한다.
    /// </summary>
    public class ComicsPageShadowGenerator
    {
        public void Generate(out PagePlane shadowPlane, ref PagePlane targetImagePlane,
            float factor, float shadowWidth, float shadowBulge, Vector2 imageSize)
        {
            // The shadow starts from the target image's clone, and only that clone is reshaped by
            // the shadow modifier below.
            shadowPlane = targetImagePlane.Clone();

            var shadowTransform = new PagePlaneShadowModifier(factor, shadowWidth, shadowBulge, imageSize);
            shadowTransform.Modify(ref shadowPlane);
        }
    } // end of class: ComicsPageShadowGenerator
} // end of namespace: ClientMV.Cutscene
