/*
 * Wraps a RawImage so the page-curl effect can run on it. The constructor reads the image's edge
 * positions as the clip border and gives the image a new material built from the page-curl shader.
 * It then replaces any existing shadow child with a new PageShadow under the image, and hooks a
 * SceneTransitionMesh whose mesh modification is driven by the shared effect data. Setting
 * Progress writes the value both to the mesh and to the data's CurrentProgress. DestroySelf
 * detaches the mesh modification, zeroes progress and removes the shadow.
 */
using UnityEngine;
using UnityEngine.UI;
using IxmeZa;
using Melvezo;
using ClientMV.Presentation;

namespace ClientMV.Cutscene
{
    /// <summary>
    /// 페이지 컬 연출이 적용된 Raw Image의 정보
    /// </summary>
    public class ComicsPageCurlEffectAppliedImage
    {
        private const string pageShadowInstanceName = "PageShadow";

        private RawImage curledImage;
        private ComicsPageCurlEffectData pageCurlEffectData;
        /// <summary>
        /// Captured once in the constructor and used for both the material's _ClipBorder and the
        /// shadow's properties, so it must be set before either is built.
        /// </summary>
        private Vector4 ClipBorder;

        private SceneTransitionMesh mesh;

        public ComicsPageCurlEffectAppliedImage(RawImage imageToCurl, ComicsPageCurlEffectData pageCurlEffectData)
        {
            curledImage = imageToCurl;
            this.pageCurlEffectData = pageCurlEffectData;
            ClipBorder = curledImage.rectTransform.GetEdgePositions();

            // The mesh modifier reads pageCurlEffectData.PageShadow on every rebuild, so the
            // shadow has to exist before the mesh action is attached.
            InitializeCurledImagesMaterial();
            CreatePageShadowUnderCurledImage();
            AttachSceneTransitionMesh();
        }

        public float Progress
        {
            get => mesh.Progress;
            set
            {
                mesh.Progress = value;
                // Mirroring into the data lets the touch handlers and a later tween resume from
                // the value actually shown.
                pageCurlEffectData.CurrentProgress = value;
            }
        }

        public void SetPageShadowShaderProperties(Vector4 clipBorder, Gradient shadowGradient)
        {
            pageCurlEffectData.PageShadow.SetShaderProperties(clipBorder, shadowGradient);
        }

        public void SetPageShaderProperties( Vector4 clipBorder, float backfaceContrast, float backfaceBrightness )
        {
            curledImage.material.SetVector( "_ClipBorder", clipBorder );
            curledImage.material.SetFloat( "_BackfaceContrast", backfaceContrast );
            curledImage.material.SetFloat( "_BackfaceBrightness", backfaceBrightness );
        }

        public void DestroySelf()
        {
            // SceneTransitionMesh의 Mes Modification을 지워 PageCurl 효과 제거
            mesh.ModifyMeshAction = null;
            // Zeroing CurrentProgress means the next BeginTransit or touch sequence on this data
            // starts flat.
            pageCurlEffectData.CurrentProgress = 0f;

            if (pageCurlEffectData.PageShadow.gameObject != null)
            {
                pageCurlEffectData.PageShadow.gameObject.DestroySelf();
            }
            // The reference is cleared even when the GameObject was already gone.
            pageCurlEffectData.PageShadow = null;
        }

        private void InitializeCurledImagesMaterial()
        {
            curledImage.material = GenerateMaterialWithPageCurlShader();
            SetPageShaderProperties( ClipBorder, pageCurlEffectData.PageCurlProperties.BackfaceContrast, pageCurlEffectData.PageCurlProperties.BackfaceBrightness);
        }

        private void CreatePageShadowUnderCurledImage()
        {
            pageCurlEffectData.PageShadow = CreatePageShadowtAt( curledImage.transform );
        }

        private void AttachSceneTransitionMesh()
        {
            // An existing SceneTransitionMesh is reused, and assigning ModifyMeshAction replaces
            // any earlier curl modifier, so repeated construction does not stack effects.
            mesh = curledImage.GetOrAddComponent<SceneTransitionMesh>();
            ComicsPageCurlEffectDataMeshModifier meshModifier = new ComicsPageCurlEffectDataMeshModifier(pageCurlEffectData);
            mesh.ModifyMeshAction = meshModifier.ModifyMeshAction();
        }

        private Material GenerateMaterialWithPageCurlShader()
        {
            var material = new Material( BundleResources.Load<Shader>( "Shaders/ComicsPageCurlEffect" ) );
            return material;
        }

        private PageShadow CreatePageShadowtAt( Transform parent )
        {
            // The same image can be wrapped again on each touch begin or transition, so an old
            // shadow child with this name is removed first.
            DestroyExistingShadowGameObjectUnder( parent );

            PageShadow.PageShadowProperty pageShadowProperty = new PageShadow.PageShadowProperty()
            {
                VertexPerEdge = 5,
                ClipBorder = ClipBorder,
                ShadowGradient = pageCurlEffectData.PageCurlProperties.PageCurlShadowGradient
            };

            PageShadow shadow = new PageShadow( pageShadowInstanceName, pageShadowProperty );
            shadow.gameObject.transform.SetParent( parent );
            return shadow;
        }

        private void DestroyExistingShadowGameObjectUnder( Transform root )
        {
            Transform shadowTransform = root.FindChildByName( pageShadowInstanceName );

            if ( shadowTransform != null )
            {
                // Destroy is not allowed outside play mode, so edit-mode calls use
                // DestroyImmediate. In play mode the old child lingers until the end of the frame.
                if ( Application.isPlaying )
                {
                    UnityEngine.Object.Destroy( shadowTransform.gameObject );
                }
                else
                {
                    UnityEngine.Object.DestroyImmediate( shadowTransform.gameObject );
                }
            }
        }
    }
}
