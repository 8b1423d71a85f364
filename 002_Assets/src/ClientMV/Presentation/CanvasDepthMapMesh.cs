using Melvezo;
using IxmeZa;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ClientMV.Presentation
{
    [ExecuteInEditMode, RequireComponent(typeof(RectTransform))]
    public class CanvasDepthMapMesh : UIBehaviour
    {
        private RectTransform rectTransform;

        [InfoBox("마스크를 사용하려면 마스킹 이미지가 먼저 그려지고 바로 다음에 그려져야 합니다", InfoMessageType.Info)]
        [SerializeField, OnValueChanged("ResetMask")]
        private bool useMask = false;

        [HideIf("forceUseOrthographic"), OnValueChanged("OnForceUsePerspective")]
        [SerializeField]
        private bool forceUsePerspective = false;

        [HideIf("forceUsePerspective"), OnValueChanged("OnForceUseOrthographic")]
        [SerializeField]
        private bool forceUseOrthographic = false;

        [SerializeField]
        public Transform basePosition = null;

        [InfoBox("DepthBias로 기본 깊이를 조정합니다", InfoMessageType.Info)]
        [SerializeField, OnValueChanged("ResizeMesh")]
        private float depthBias = 1f;   

        [OnValueChanged("OnMainTextureChanged")]
        [SerializeField]
        private Texture2D mainTexture;

        [OnValueChanged("OnDepthTextureChanged")]
        [SerializeField]
        private Texture2D depthTexture;

        private CanvasDepthMapMeshImpl impl;
        private Mesh depthMesh;

        private Vector3[] corners = new Vector3[4];

        private bool isDirty;
        private bool isInitialized;

        private readonly string depthMapName = "DepthMapMesh(DontDestroyOrModify)";

#region PROPERTIES...
        public RectTransform RectTransform
        {
            get
            {
                if (rectTransform == null)
                {
                    rectTransform = GetComponent<RectTransform>();
                }
                return rectTransform;
            }
        }
        public float DepthBias
        {
            get => depthBias;
            set
            {
                depthBias = value;
                ResizeMesh();
            }
        }
        public bool UseMask
        {
            get => useMask;
            set
            {
                useMask = value;
                ResetMask();
            }
        }
        public bool ForceUsePerspective
        {
            get => forceUsePerspective;
            set
            {
                forceUsePerspective = value;
                OnForceUsePerspective();
            }
        }
        public bool ForceUseOrthographic
        {
            get => forceUseOrthographic;
            set
            {
                forceUseOrthographic = value;
                OnForceUseOrthographic();
            }
        }
#endregion

#region COMPONENT...
        protected override void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
            Initialize();

            Generate(mainTexture, depthTexture);
        }

        private void Update()
        {
            if (!isInitialized)
            {
                return;
            }

            if (transform.hasChanged || isDirty)
            {
                if (ForceUseOrthographic || ForceUsePerspective)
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

        /// <summary>
        /// 캔버스 또는 RectTransform의 해상도 변경 시에 호출됩니다.
        /// </summary>
        protected override void OnRectTransformDimensionsChange()
        {
            if (impl != null)
            {
                ResizeMesh();
            }
        }

        #endregion

        #region METHODS...
        /// <summary>
        /// impl cache 초기화
        /// </summary>
        private void Initialize()
        {
            Transform depthMapImpl = GetOrAddDepthMapImpl();
            impl = depthMapImpl.GetOrAddComponent<CanvasDepthMapMeshImpl>();
            isInitialized = true;
        }

        private Transform GetOrAddDepthMapImpl()
        {
            Transform transform;

            var foundImpl = this.transform.GetComponentInChildren<CanvasDepthMapMeshImpl>();
            if (foundImpl == null)
            {
                transform = new GameObject(depthMapName, typeof(RectTransform), typeof(CanvasRenderer), typeof(MeshFilter)).transform;
                transform.SetParent(this.transform, false);
                transform.localScale = Vector3.one;
            }
            else
            {
                transform = foundImpl.transform;
            }

            transform.localPosition = Vector3.zero;

            RectTransform impleRect = transform.GetOrAddComponent<RectTransform>();
            impleRect.sizeDelta = Vector2.zero;
            impleRect.anchorMin = Vector2.zero;
            impleRect.anchorMax = Vector2.one;
            transform.hideFlags = HideFlags.HideInHierarchy;

            return transform;
        }

        private void ResizeMesh()
        {
            if (RectTransform != null && impl != null)
            {
                RectTransform.GetLocalCorners(corners);

                float xMin = corners[0].x;
                float xMax = corners[3].x;

                float yMax = corners[1].y;
                float yMin = corners[0].y;

                float width = xMax - xMin;
                float height = yMax - yMin;
                impl.RectTransform.localScale = new Vector3(width, height, depthBias);
            }
        }
        private void ResetMask()
        {
            if (isInitialized)
            {
                ResetMaterial();
            }

            isDirty = true;
        }

        private void ResetMaterial()
        {
            Material material = !useMask ? GetDefaultMaterial() : GetMaskedMaterial();
            material.hideFlags = HideFlags.DontSave;

            material.mainTexture = mainTexture;
            impl.Material = material;

            isDirty = true;
        }

        protected virtual Material GetDefaultMaterial()
        {
            var shader = BundleResources.Load<Shader>("Shaders/CanvasDepthMapMesh_Default");
            return new Material(shader);
        }

        protected virtual Material GetMaskedMaterial()
        {
            bool useHdrShader = false;
            if (Camera.main != null)
            {
                useHdrShader = Camera.main.allowHDR;
            }

            var shader = !useHdrShader
                ? BundleResources.Load<Shader>("Shaders/CanvasDepthMapMesh_Masked") 
                : BundleResources.Load<Shader>("Shaders/CanvasDepthMapMesh_HDR");

            return new Material(shader);
        }

        private void UpdateShaderProperties()
        {
            if (impl != null)
            {
                var material = impl.Material;
                if (material != null)
                {
                    material.SetFloat("_ForceUseOrthographic", !forceUseOrthographic ? 0f : 1f);
                    material.SetFloat("_ForceUsePerspective", !forceUsePerspective ? 0f : 1f);
                }
            }
        }

        private void UpdateBasePosition()
        {
            if (impl != null)
            {
                Material m = impl.Material;
                if (m != null)
                {
                    m.SetVector("_BasePosition", basePosition == null ? transform.position : basePosition.position);
                }
            }
        }

        /// <summary>
        /// DepthMap의 정보로 Mesh 데이터 생성.
        /// </summary>
        private void UpdateMesh_Grid(out Mesh mesh)
        {
            CanvasDepthMapMeshGenerator generator = new CanvasDepthMapMeshGenerator();
            mesh = generator.Generate(depthTexture);
        }

        /// <summary>
        /// 카드(리더 포함)의 번들에서 그림(character)과 깊이 맵(depthmap)을 읽어 메쉬를 만듭니다. 하나라도 없으면 만들지 않습니다.
        /// </summary>
        public void Generate(string cardName)
        {
            var sprite = ClientMV.AssetBundle.AssetBundleManager.LoadCardAsset<Sprite>(cardName, "character");
            if (sprite == null)
            {
                Debug.LogError(cardName + " 텍스쳐 로드 실패");
                return;
            }

            var texture = ClientMV.AssetBundle.AssetBundleManager.LoadDefaultResolutionCardAsset<Texture2D>(cardName, "depthmap");
            if (texture == null)
            {
                Debug.LogError(cardName + "에 depthmap이 존재하지 않습니다.");
                return;
            }

            Generate(sprite.texture, texture);
        }

        public void Generate(Texture2D mainTexture, Texture2D depthTexture)
        {
            if (!isInitialized)
            {
                Initialize();
            }

            this.mainTexture = mainTexture ?? Texture2D.whiteTexture;
            this.depthTexture = depthTexture ?? Texture2D.whiteTexture;

            UpdateMesh_Grid(out depthMesh);
            depthMesh.name = "<AutoGenerated>DepthMapMesh";
            depthMesh.hideFlags = HideFlags.HideInHierarchy;
            
            impl.MeshFilter.sharedMesh = depthMesh;
            impl.MeshRenderer.SetMesh(depthMesh);

            ResetMaterial();
            UpdateShaderProperties();
            UpdateBasePosition();
            ResizeMesh();

            isInitialized = true;
        }

#region EVENTS...
        private void OnForceUsePerspective()
        {
            if (forceUsePerspective && forceUseOrthographic)
            {
                forceUseOrthographic = false;
            }

            isDirty = true;
        }

        private void OnForceUseOrthographic()
        {
            if (forceUseOrthographic && forceUsePerspective)
            {
                forceUsePerspective = false;
            }

            isDirty = true;
        }

        private void OnMainTextureChanged()
        {
            if (isInitialized && impl != null)
            {
                impl.Material.mainTexture = mainTexture;
            }
        }

        private void OnDepthTextureChanged()
        {
            Generate(mainTexture, depthTexture);
        }
#endregion

#endregion
    }
}
