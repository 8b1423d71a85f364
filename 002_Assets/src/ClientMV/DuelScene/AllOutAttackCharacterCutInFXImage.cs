/*
 * Shows one FX sprite of a character over its all-out-attack cut-in. The inspector-callable SetFX
 * looks up the card's view data, taking depth mesh data or illustration data, and picks an FX
 * entry by index. The second overload does the actual work: it resets the transform, loads the
 * sprite, sizes it to a fixed height, then applies the blend mode, offset and scale. Component
 * references are cached once and fetched on demand when SetFX runs before Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using EvtaRel.Data;
using static ClientMV.Data.DB;
using ClientMV.AssetBundle;
using IxmeZa;

namespace ClientMV.DuelScene
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Image))]
    [RequireComponent(typeof(UIEffect))]
    public class AllOutAttackCharacterCutInFXImage : MonoBehaviour
    {
        private Image imageComponent;
        private UIEffect uiEffect;
        /// <summary>
        /// Only the height, 1024, is used. The width is derived from each sprite's aspect ratio.
        /// </summary>
        private readonly Vector2 baseSize = new Vector2(1024, 1024);
        private bool isInitialized = false;

        void Awake()
        {
            Initialize();
        }

        /// <summary>
        /// Called at the start of SetFX so the cached components exist even if Awake has not run
        /// yet.
        /// </summary>
        void Validate()
        {
            if(isInitialized == false)
            {
                Initialize();
            }
        }

        void Initialize()
        {
            imageComponent = GetComponent<Image>();
            uiEffect = GetComponent<UIEffect>();
            isInitialized = true;
        }

        /// <summary>
        /// fxIndex counts from 0 but asset names count from 1, so index 0 loads "fx1". An index
        /// past the array logs an error and stops, and a null entry does nothing at all.
        /// </summary>
        [Button("SetFX", ButtonSizes.Medium)]
        public void SetFX(string characterName, int fxIndex, bool useDepthMeshFX)
        {
            CardViewData cardViewData = useDepthMeshFX
                ? CardDataRepository.FindCardDepthMeshDetailViewData(characterName)
                : CardDataRepository.FindCardIllustViewData(characterName);

            if (fxIndex >= cardViewData.Fx.Length)
            {
                Debug.LogError("SetDepthMeshFX : Invalid Fx Index : " + fxIndex);
                return;
            }

            CardViewFxData cardViewFxData = cardViewData.Fx[fxIndex];
            if (cardViewFxData != null)
            {
                SetFX(characterName, "fx" + (fxIndex + 1), cardViewFxData.BlendMode, cardViewFxData.Offset, (Vector2)cardViewFxData.Scale);
            }
        }

        /// <summary>
        /// Order matters here. The transform is reset first, loading then sets the size and zeroes
        /// the position, and SetOffset finally overwrites position and scale. If the sprite fails
        /// to load, the previous sprite stays but the blend mode and offset are still applied.
        /// </summary>
        public void SetFX(string characterName, string assetName, BlendMode blendMode, Vector3 offset, Vector2 scale)
        {
            Validate();
            
            ResetImageComponentTransform();
            LoadAndInitializeFXImage(characterName, assetName);
            
            uiEffect.BlendMode = blendMode;
            SetOffset(offset, scale);
        }

        void ResetImageComponentTransform()
        {
            imageComponent.rectTransform.localScale = Vector3.one;
            imageComponent.rectTransform.localPosition = Vector3.zero;
            imageComponent.rectTransform.localRotation = Quaternion.identity;
        }

        void LoadAndInitializeFXImage(string characterName, string assetName)
        {
            Sprite fxAsset = AssetBundleManager.LoadCardAsset<Sprite>(characterName, assetName);

            if(fxAsset == null)
            {
                Debug.LogError("CharacterCutInFXImage failed to load : " + assetName);
                return;
            }

            imageComponent.sprite = fxAsset;
            ResizeImage(fxAsset);
        }

        void ResizeImage(Sprite sprite)
        {
            // For example, a 2048×1024 texture gives aspect 2 and a size of 2048×1024, while
            // 512×1024 gives 512×1024.
            float aspectRatio = (float)sprite.texture.width / (float)sprite.texture.height;
            imageComponent.rectTransform.localPosition = Vector2.zero;
            imageComponent.rectTransform.sizeDelta = new Vector2(baseSize.y * aspectRatio, baseSize.y);
        }

        void SetOffset(Vector3 offset, Vector2 scale)
        {
            imageComponent.rectTransform.localPosition = offset;
            imageComponent.rectTransform.localScale = scale;
        }
    }
}
