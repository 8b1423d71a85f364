/*
 * Shows one card-effect sprite over a depth-mapped card mesh. SetFX loads the sprite by card and
 * asset name and sizes it to a height of 1024 with the sprite's aspect. It then picks a material
 * for the blend mode, with an HDR shader variant when the main camera allows HDR, and applies the
 * offset and scale. Setters and SetFX only raise isDirty. Update later writes the projection flags
 * into the material, and writes the base position when the transform moved or the object is dirty
 * while a flag is on. ExecuteInEditMode lets this loop run in the editor too.
 */
using EvtaRel.Data;
using IxmeZa;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ClientMV.UI {
    [RequireComponent(typeof(Image))]
    [ExecuteInEditMode]
    public class CardFXImageForDepthMesh : UIBehaviour, ICardViewFx {
        private Image image;
        private Material preservedMaterial;

        /// <summary>
        /// Only the height is used directly. The width is derived from the sprite's aspect ratio.
        /// </summary>
        private readonly Vector2 baseSize = new Vector2(1024.0f, 1024.0f);

        private BlendMode blendMode;
        /// <summary>
        /// These backing fields are stored even when no Image is available yet.
        /// </summary>
        private Vector3 offset;
        private Vector2 scale;

        // 카드 FX의 적용 시점에 대한 설정
        [HideIf("forceUseOrthographic", true), OnValueChanged("OnForceUsePerspective")]
        [SerializeField] private bool forceUsePerspective;
        /// <summary>
        /// The two projection flags exclude each other. Setting one through its property or the
        /// inspector clears the other, and Odin hides each flag while the other is on.
        /// </summary>
        [HideIf("forceUsePerspective", true), OnValueChanged("OnForceUseOrthographic")]
        [SerializeField] private bool forceUseOrthographic;

        /// <summary>
        /// Optional. When it is null, this object's own world position is sent to the shader.
        /// </summary>
        [SerializeField] private Transform basePosition;

        // 값 변경 감지
        private bool isDirty = false;

        // 머티리얼 캐시
        private Dictionary<BlendMode, Material> materialCache = new Dictionary<BlendMode, Material>();

        #region Public Methods
        #region Properties
        /// <summary>
        /// Setting the blend mode swaps the material immediately and marks the object dirty.
        /// </summary>
        public BlendMode BlendMode { 
            get { return blendMode; }
            set
            {
                blendMode = value;
                SetMaterial();
            }
        }
        /// <summary>
        /// Offset and Scale write straight into localPosition and localScale.
        /// </summary>
        public Vector3 Offset { 
            get { return offset; }
            set
            {
                offset = value;
                SetOffset(offset, scale);
            }
        }
        public Vector2 Scale { 
            get { return scale; }
            set 
            {
                scale = value;
                SetOffset(offset, scale);
            } 
        }
        /// <summary>
        /// These are fixed answers to ICardViewFx: the effect is never destroyable, and
        /// Displacement and UseExtended ignore writes.
        /// </summary>
        public bool IsDestroyable { get { return false; } }
        public string Path { get; set; }
        public float Displacement {
            get { return 0.0f; }
            set { }
        }
        public bool IsAttached { get; set; }
        public bool UseExtended { get { return false; } set { } }

        public bool ForceUsePerspective
        {
            get { return forceUsePerspective; }
            set
            {
                forceUsePerspective = value;
                OnForceUsePerspective();
            }
        }

        public bool ForceUseOrthographic 
        { 
            get { return forceUseOrthographic; } 
            set 
            { 
                forceUseOrthographic = value; 
                OnForceUseOrthographic();
            }
        }
        #endregion
        #endregion

        #region MonoBehaviour Methods
        protected override void Awake() {
            image = GetComponent<Image>();
            preservedMaterial = image.material;
        }
        #endregion

        #region Unity Methods
        /// <summary>
        /// hasChanged is cleared after the check, so only later moves trigger another base-position
        /// update. The base position is sent only while one projection flag is forced.
        /// </summary>
        private void Update() {
            if ((transform.hasChanged) || isDirty) 
            {
                if(ForceUseOrthographic || ForceUsePerspective)
                {
                    UpdateBasePosition();
                }
                transform.hasChanged = false;
            }

            if (isDirty) 
            {
                UpdateShaderProperties();
                isDirty = false;
            }
        }
        #endregion

        #region Override Methods
        public void SetActive(bool value) {
            gameObject.SetActive(value);
        }

        public override bool IsActive() {
            return gameObject.activeInHierarchy;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// fxNumber is 1-based: fx 1 reads Fx[0] and loads the asset "fx1". A null entry leaves the
        /// image unchanged.
        /// </summary>
        public void SetFX(string cardName, int fxNumber) {
            CardViewData cardViewData = ClientMV.Data.DB.CardDataRepository.FindCardDepthMeshDetailViewData(cardName);
            CardViewFxData fxData = cardViewData.Fx[fxNumber - 1];
            
            if(fxData != null)
            {
                SetFX(cardName, "fx" + fxNumber, fxData.BlendMode, fxData.Offset, new Vector2(fxData.Scale.x, fxData.Scale.y));
            }
        }

        public void SetFX(string cardName, string assetName, BlendMode blendMode, Vector3 offset, Vector2 scale) {
            // Fetches the Image here because this can be called on an inactive object whose Awake
            // has not run yet.
            if(image == null) { image = GetComponent<Image>(); }

            // Resets the transform before loading. SetOffset then overwrites the position and
            // scale with the data values.
            image.rectTransform.localScale = Vector3.one;
            image.rectTransform.localPosition = Vector3.zero;
            image.rectTransform.localRotation = Quaternion.identity;
            LoadAndInitializeFXImage(cardName, assetName);

            this.blendMode = blendMode;
            SetMaterial();
            SetOffset(offset, scale);

            // Marks dirty so that the next Update pushes the projection flags into the material
            // just assigned.
            isDirty = true;
        }

        private void LoadAndInitializeFXImage(string cardName, string assetName) {
            Sprite image = ClientMV.AssetBundle.AssetBundleManager.LoadCardAsset<Sprite>(cardName, assetName);

            // If the sprite is not found, the previous sprite and size stay as they were.
            if(image != null) {
                InitializeImage(image);
            }
        }

        private void InitializeImage(Sprite sprite) {
            image.sprite = sprite;

            // Uses the texture's dimensions, not the sprite rect. A 2048x1024 texture gives aspect
            // 2 and a size of 2048x1024.
            float aspect = (float)sprite.texture.width / (float)sprite.texture.height;

            image.rectTransform.localPosition = Vector2.zero;
            image.rectTransform.sizeDelta = new Vector2(baseSize.y * aspect, baseSize.y);
        }

        private void SetMaterial() {
            image.material = GetMaterial(blendMode);
            isDirty = true;
        }

        /// <summary>
        /// The cache is keyed only by blend mode, so the HDR check matters only the first time each
        /// mode is requested. Screen and Lighten share one shader, and Multiply shares the base
        /// shader with any unlisted mode.
        /// </summary>
        private Material GetMaterial(BlendMode blendMode) {
            bool isHDR = Camera.main != null && Camera.main.allowHDR;

            if(!materialCache.ContainsKey(blendMode)) {

                Material material;
                switch(blendMode) {
                    case BlendMode.Additive:
                        if (!isHDR)
                            material = new Material(BundleResources.Load<Shader>("Shaders/CanvasDepthMapMeshFX_Masked_Additive"));
                        else
                            material = new Material(BundleResources.Load<Shader>("Shaders/CanvasDepthMapMeshFX_Masked_Additive_HDR"));
                        break;

                    case BlendMode.Screen:
                    case BlendMode.Lighten:
                        if (!isHDR)
                            material = new Material(BundleResources.Load<Shader>("Shaders/CanvasDepthMapMeshFX_Masked_Screen"));
                        else
                            material = new Material(BundleResources.Load<Shader>("Shaders/CanvasDepthMapMeshFX_Masked_Screen_HDR"));
                        break;

                    case BlendMode.Multiply:
                    default:
                        if (!isHDR)
                            material = new Material(BundleResources.Load<Shader>("Shaders/CanvasDepthMapMeshFX_Masked"));
                        else
                            material = new Material(BundleResources.Load<Shader>("Shaders/CanvasDepthMapMeshFX_Masked_HDR"));
                        break;
                }

                materialCache[blendMode] = material;
            }

            return materialCache[blendMode];
        }

        private void SetOffset(Vector3 offset, Vector2 scale) {
            this.offset = offset;
            this.scale = scale;

            // Without an Image the values are only stored until a later SetFX applies them.
            if(image != null) {
                image.rectTransform.localPosition = offset;
                image.rectTransform.localScale = scale;
            }
        }

        /// <summary>
        /// Inspector 상에 드러난 프로퍼티들을 머티리얼에 적용시키는 작업을 자동으로 수행합니다.<br/>
        /// 룩에서의 해당 작업은 별도로 수행해줘야 합니다.
        /// </summary>
        private void UpdateShaderProperties() 
        {
            if(image != null) 
            {
                Material material = image.material;
                if(material != null) 
                {
                    // The shader takes the flags as floats, 1 for on and 0 for off.
                    material.SetFloat("_ForceUseOrthographic", forceUseOrthographic ? 1.0f : 0.0f);
                    material.SetFloat("_ForceUsePerspective", forceUsePerspective ? 1.0f : 0.0f);
                }
            }
        }

        private void UpdateBasePosition()
        {
            if (image != null)
            {
                Material material = image.material;
                if (material != null)
                {
                    // Sends a world-space position, so moving basePosition changes the effect even
                    // when this transform is still.
                    material.SetVector("_BasePosition", basePosition == null ? transform.position : basePosition.position);
                }
            }
        }

        private void OnForceUsePerspective()
        {
            // Clears the opposite flag so that at most one projection is forced at a time.
            if (forceUsePerspective && forceUseOrthographic)
                forceUseOrthographic = false;

            isDirty = true;
        }
        private void OnForceUseOrthographic()
        {
            if (forceUseOrthographic && forceUsePerspective)
                forceUsePerspective = false;

            isDirty = true;
        }
        #endregion

        #region ICardViewFX Members
        /// <summary>
        /// Explicit interface members forward to the component's own gameObject and transform.
        /// </summary>
        GameObject ICardViewFx.gameObject { get { return gameObject; } }
        Transform ICardViewFx.transform { get { return transform; } }
        #endregion

    }
}
