/*
 * The drawing half of a Batchable pair. When a Batchable pairs with it, it copies that graphic's
 * layer, active state and rect size, then on each Update follows the source's position, rotation
 * and scale whenever the source transform reports a change. Scale is divided by the parent
 * BatchManager's x scale. Destroying either side releases the other: this one calls
 * Unbatch(false), and Batchable's Unbatch calls OnUnbachted here.
 */
using Melvezo;
using IxmeZa;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Optimization
{
    [ExecuteInEditMode]
    [AddComponentMenu("")]
    [RequireComponent(typeof(MaskableGraphic))]
    public class Batched : MonoBehaviour
    {
        [ReadOnly]
        [SerializeField]
        private Batchable batchable = null;

        private Transform batchableTm = null;

        private MaskableGraphic batchableMaskableGraphic = null;

        private MaskableGraphic batchedMaskableGraphic = null;

        /// <summary>
        /// Hides the inherited transform property; it stays null until PrepareCaches fills it,
        /// which UpdateTransform checks before using it.
        /// </summary>
        private Transform transform = null;

        /// <summary>
        /// Uniform scale of the enclosing BatchManager, 1 until OnBatched reads it.
        /// </summary>
        private float managerScale = 1f;


        #region Unity Methods
        /// <summary>Unityの<see cref="Awake"/>ハンドラ</summary>
        [UnityHandler]
        private void Awake()
        {
            PrepareCaches();
        }

        /// <summary>Unityの<see cref="Update"/>ハンドラ</summary>
        [UnityHandler]
        private void Update()
        {
            UpdateTransform();
        }
        
        /// <summary>Unityの<see cref="OnDestroy()"/>ハンドラ</summary>
        [UnityHandler]
        private void OnDestroy()
        {
            if (batchable != null)
            {
                // Passing false stops Batchable from calling OnUnbachted on this object while it
                // is already being destroyed.
                batchable.Unbatch(false);
                batchable = null;
            }
        }
        #endregion Unity Methods

        #region Public Methods
        public void OnBatched(Batchable batchable_)
        {
            batchable = batchable_;

            PrepareCaches();

            gameObject.gameObject.layer = batchableMaskableGraphic.gameObject.layer;
            // Starts visible only if the source graphic is active in the hierarchy.
            gameObject.SetActive(batchableMaskableGraphic.gameObject.activeInHierarchy);

            var rectCopy = batchedMaskableGraphic.rectTransform;
            var rectOrg = batchableMaskableGraphic.rectTransform;
            rectCopy.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rectOrg.rect.width);
            rectCopy.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rectOrg.rect.height);

            // A BatchManager must exist on this object or an ancestor; manager is used without a
            // null check.
            var manager = GetComponentInParent<BatchManager>();
            managerScale = manager.transform.lossyScale.x;
            // managerScale was just taken from x, so only y is really compared; e.g. a scale of
            // (2,2) passes and (2,1) logs the error.
            if (!FloatExtMethod.Approximately(manager.transform.lossyScale.x, managerScale)
                || !FloatExtMethod.Approximately(manager.transform.lossyScale.y, managerScale))
            {
                Debug.LogError("Must be need Uniform Scale(x, y only, z is ignored).");
            }
            UpdateTransform();
        }

        public void OnUnbachted()
        {
            PrepareCaches();

            batchable = null;
            batchableTm = null;

            gameObject.DestroySelf();
        }
        #endregion Public Methods

        #region Private Methods

        private void PrepareCaches()
        {
            batchedMaskableGraphic = gameObject.GetComponent<MaskableGraphic>();

            transform = base.transform;

            if (batchable != null)
            {
                batchableTm = batchable.transform;
                batchableMaskableGraphic = batchable.GetComponent<MaskableGraphic>();
            }
        }

        private void UpdateTransform()
        {
            if (transform != null && batchableTm != null && batchableTm.hasChanged)
            {
                transform.position = batchableTm.position;
                transform.rotation = batchableTm.rotation;
                // The manager's scale is divided out; e.g. a source world scale of 2 under a
                // manager scale of 0.5 gives a local scale of 4.
                transform.localScale = batchableTm.lossyScale / managerScale;
            }
        }
        #endregion
    }
}
