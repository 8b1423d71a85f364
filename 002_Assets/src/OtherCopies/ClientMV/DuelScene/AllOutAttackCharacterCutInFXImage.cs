/*
 * Puts one of a character's fx sprites into this Image for an all-out-attack cut-in and sets the
 * UIEffect blend mode. The index overload reads the fx entry from either depth-mesh or
 * illustration view data and passes its blend mode, offset and scale to the full overload. That
 * overload first resets the transform, then loads and sizes the sprite, sets the blend mode, and
 * applies offset and scale last. The last step replaces the zero position set while sizing.
 */
using ClientMV.AssetBundle;
using EvtaRel.Data;
using static ClientMV.Data.DB;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ClientMV.DuelScene
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(UnityEngine.UI.Image))]
    [RequireComponent(typeof(UIEffect))]
    public partial class AllOutAttackCharacterCutInFXImage : MonoBehaviour
    {
        private void Awake()
        {
            Initialize();
        }

        /// <summary>
        /// Initializes only if Awake has not, so the Image and UIEffect references exist before
        /// SetFX uses them.
        /// </summary>
        private void Validate()
        {
            if (!isInitialized)
            {
                Initialize();
            }
        }

        private void Initialize()
        {
            imageComponent = GetComponent<UnityEngine.UI.Image>();
            uiEffect = GetComponent<UIEffect>();
            isInitialized = true;
        }

        [Button("SetFX", ButtonSizes.Medium)]
        public void SetFX(string characterName, int fxIndex, bool useDepthMeshFX)
        {
            var viewData = useDepthMeshFX ? CardDataRepository.FindCardDepthMeshDetailViewData(characterName) : CardDataRepository.FindCardIllustViewData(characterName);

            // An index at or past the Fx length logs an error and changes nothing. A null entry at
            // a valid index also does nothing.
            if (fxIndex >= viewData.Fx.Length)
            {
                Debug.LogError("SetDepthMeshFX : Invalid Fx Index : " + fxIndex);
                return;
            }

            var fx = viewData.Fx[fxIndex];
            if (fx != null)
            {
                // Asset names count from one, so fxIndex 0 loads "fx1".
                SetFX(characterName, $"fx{fxIndex + 1}", fx.BlendMode, fx.Offset, fx.Scale);
            }
        }

        public void SetFX(string characterName, string assetName, BlendMode blendMode, Vector3 offset, Vector2 scale)
        {
            Validate();

            ResetImageComponentTransform();
            LoadAndInitializeFXImage(characterName, assetName);
            uiEffect.BlendMode = blendMode;
            SetOffset(offset, scale);
        }

        private void ResetImageComponentTransform()
        {
            imageComponent.rectTransform.localScale = Vector3.one;
            imageComponent.rectTransform.localPosition = Vector3.zero;
            imageComponent.rectTransform.localRotation = Quaternion.identity;
        }

        private void LoadAndInitializeFXImage(string characterName, string assetName)
        {
            var sprite = AssetBundleManager.LoadCardAsset<Sprite>(characterName, assetName);
            // On a failed load the previous sprite and size stay, but SetFX still applies the
            // blend mode, offset and scale.
            if (sprite == null)
            {
                Debug.LogError("CharacterCutInFXImage failed to load : " + assetName);
                return;
            }

            imageComponent.sprite = sprite;
            ResizeImage(sprite);
        }

        private void ResizeImage(Sprite sprite)
        {
            // Keeps the texture's aspect at the height baseSize.y. For example, a 1024x512 texture
            // with baseSize.y 800 gives a ratio of 2 and a size of 1600x800.
            float ratio = (float)sprite.texture.width / sprite.texture.height;
            imageComponent.rectTransform.localPosition = Vector2.zero;
            imageComponent.rectTransform.sizeDelta = new Vector2(baseSize.y * ratio, baseSize.y);
        }

        private void SetOffset(Vector3 offset, Vector2 scale)
        {
            imageComponent.rectTransform.localPosition = offset;
            imageComponent.rectTransform.localScale = scale;
        }
    }
}
