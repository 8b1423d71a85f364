/*
 * Lets a UI graphic be drawn through a separate Batched object. Once paired, this graphic's own
 * CanvasRenderer is cleared, culled and given an empty mesh, and its dirty callbacks forward
 * color, vertex, material and layout changes to the Batched graphic. Batch pairs only once;
 * Unbatch removes the callbacks, optionally tells Batched to go away, and restores normal drawing.
 * Enabling or disabling this component shows or hides the Batched object, and saveBatched decides
 * through hideFlags whether the component is saved.
 */
using Melvezo;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Optimization
{
    [ExecuteInEditMode]
    [AddComponentMenu("")]
    [RequireComponent(typeof(MaskableGraphic))]
    public class Batchable : MonoBehaviour
    {
        [ReadOnly]
        [SerializeField]
        private bool hasBatched = false;

        [ReadOnly]
        [SerializeField]
        private Batched batched = null;

        [ReadOnly]
        [SerializeField]
        private bool saveBatched = false;

        /// <summary>
        /// The three cached components below are not serialized; PrepareCaches refills them before
        /// use.
        /// </summary>
        private MaskableGraphic batchableMaskableGraphic = null;

        private CanvasRenderer batchableCanvasRenderer = null;

        private MaskableGraphic batchedMaskableGraphic = null;

        /// <summary>
        /// One empty mesh shared by every instance, created on the first OnBatching call.
        /// </summary>
        private static UnityEngine.Mesh emptyMesh = null;

        #region Properties

        public bool SaveBatched
        {
            get { return saveBatched; }
            set
            {
                saveBatched = value;
                if (saveBatched)
                {
                    // Clearing DontSave lets the component and its pairing be saved with the
                    // scene; setting it keeps them out of saved data.
                    hideFlags &= ~HideFlags.DontSave;
                }
                else
                {
                    hideFlags |= HideFlags.DontSave;
                }
            }
        }
        #endregion Properties

        #region Unity Methods

        /// <summary>Unityの<see cref="Awake"/>ハンドラ</summary>
        [UnityHandler]
        private void Awake()
        {
            // Applies the same rule at load, replacing any other flags because the value is
            // assigned, not combined.
            hideFlags = saveBatched ? 0 : HideFlags.DontSave;
        }


        /// <summary>Unityの<see cref="Start"/>ハンドラ</summary>
        [UnityHandler]
        private void Start()
        {
            // Re-runs the pairing side effects when batched is already set, e.g. restored from
            // serialized data; with no batched it does nothing.
            OnBatching();
        }

        /// <summary>Unityの<see cref="OnEnable"/>ハンドラ</summary>
        [UnityHandler]
        private void OnEnable()
        {
            if (hasBatched && batched != null)
            {
                // Caches may be empty after a reload, so they are rebuilt before the callbacks are
                // re-registered and the batched object is shown.
                PrepareCaches();
                ReconnectBatched();
                batchedMaskableGraphic.gameObject.SetActive(true);
            }
        }

        /// <summary>Unityの<see cref="OnDisable"/>ハンドラ</summary>
        [UnityHandler]
        private void OnDisable()
        {
            if (hasBatched && batched != null)
            {
                // Hides the Batched object along with this one, so it never draws while the source
                // is disabled.
                batchedMaskableGraphic.gameObject.SetActive(false);
            }
        }

        /// <summary>Unityの<see cref="OnDestroy()"/>ハンドラ</summary>
        [UnityHandler]
        private void OnDestroy()
        {
            // Notifies Batched by default, so its OnUnbachted runs as well.
            Unbatch();
        }
        #endregion Unity Methods

        #region Public Methods
        public void Batch(Batched target)
        {
            // A second Batch call is ignored while paired; Unbatch must run first to pair with a
            // different target.
            if (hasBatched) { return; }

            batched = target;
            hasBatched = true;
            OnBatching();
        }

        public void Unbatch(bool notifyToBatched = true)
        {
            if (hasBatched == false) { return; }

            PrepareCaches();

            // Detaching these first stops further changes to this graphic from reaching the
            // Batched object being released.
            batchableMaskableGraphic.onCullStateChanged.RemoveListener(OnCullStateChanged);
            batchableMaskableGraphic.UnregisterDirtyVerticesCallback(OnSetVerticesDirty);
            batchableMaskableGraphic.UnregisterDirtyMaterialCallback(OnSetMaterialDirty);
            batchableMaskableGraphic.UnregisterDirtyLayoutCallback(OnSetLayoutDirty);

            if (batched != null)
            {
                if (notifyToBatched)
                {
                    // Batched.OnDestroy passes false here, so the two sides do not call back into
                    // each other while one of them is being destroyed.
                    batched.OnUnbachted();
                }

                batched = null;
                batchedMaskableGraphic = null;
            }

            hasBatched = false;

            // Undoes the culling from OnBatching and marks everything dirty so this graphic
            // rebuilds its own mesh and draws again.
            batchableMaskableGraphic.canvasRenderer.cull = false;
            batchableMaskableGraphic.SetAllDirty();
        }

        #endregion Public Methods

        #region Private Methods

        private void PrepareCaches()
        {
            batchableMaskableGraphic = GetComponent<MaskableGraphic>();
            batchableCanvasRenderer = GetComponent<CanvasRenderer>();

            if (batched != null)
            {
                // batchedMaskableGraphic stays unchanged when batched is null.
                batchedMaskableGraphic = batched.GetComponent<MaskableGraphic>();
            }
        }

        private void ReconnectBatched()
        {
            // Unregistering before registering means repeated calls, from both OnEnable and
            // OnBatching, leave exactly one of each callback.
            batchableMaskableGraphic.UnregisterDirtyVerticesCallback(OnSetVerticesDirty);
            batchableMaskableGraphic.RegisterDirtyVerticesCallback(OnSetVerticesDirty);
            batchableMaskableGraphic.UnregisterDirtyMaterialCallback(OnSetMaterialDirty);
            batchableMaskableGraphic.RegisterDirtyMaterialCallback(OnSetMaterialDirty);
            batchableMaskableGraphic.UnregisterDirtyLayoutCallback(OnSetLayoutDirty);
            batchableMaskableGraphic.RegisterDirtyLayoutCallback(OnSetLayoutDirty);
        }

        private void OnBatching()
        {
            if (batched == null)
            {
                return;
            }

            PrepareCaches();

            // Batched is told first so it can copy this graphic's layer, active state, size and
            // transform before this renderer is blanked.
            batched.OnBatched(this);

            // Clearing, culling and assigning an empty mesh stop this renderer from drawing the
            // graphic itself.
            batchableCanvasRenderer.Clear();
            batchableCanvasRenderer.cull = true;

            if (emptyMesh == null)
            {
                emptyMesh = new Mesh();
            }
            batchableCanvasRenderer.SetMesh(emptyMesh);

            batchableMaskableGraphic.onCullStateChanged.RemoveListener(OnCullStateChanged);
            // Remove-then-add keeps a single listener even when OnBatching runs more than once,
            // from Start and from Batch.
            batchableMaskableGraphic.onCullStateChanged.AddListener(OnCullStateChanged);

            ReconnectBatched();
        }

        private void OnCullStateChanged(bool cull)
        {
            // Whenever the graphic's cull state changes, in either direction, this renderer's cull
            // flag is set back to false.
            batchableCanvasRenderer.cull = false;
        }

        private void OnSetVerticesDirty()
        {
            if (hasBatched == false || batched == null) { return; }

            // Only color is copied across; the Batched graphic then rebuilds its vertices from its
            // own data.
            batchedMaskableGraphic.color = batchableMaskableGraphic.color;
            batchedMaskableGraphic.SetVerticesDirty();
            EditorUtilityAccess.SetDirty(batched);
        }

        private void OnSetMaterialDirty()
        {
            if (hasBatched == false || batched == null) { return; }

            batchedMaskableGraphic.SetMaterialDirty();
            EditorUtilityAccess.SetDirty(batched);
        }

        private void OnSetLayoutDirty()
        {
            if (hasBatched == false || batched == null) { return; }

            batchedMaskableGraphic.SetLayoutDirty();
            EditorUtilityAccess.SetDirty(batched);
        }
        #endregion Private Methods
    }
}
