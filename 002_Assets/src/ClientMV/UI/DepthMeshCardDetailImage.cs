/*
 * Shows a card's character as a depth-mapped mesh on a canvas, optionally with FX, and lets it
 * rotate around a pivot placed at a chosen depth. The offset, scale and depth bias properties
 * forward to depthMapMesh and its RectTransform. Awake fills in missing references from children
 * and places the pivot. Each SetCardImage overload regenerates the mesh for a card name and resets
 * the pivot's rotation. ExecuteInEditMode makes Awake and the depth setter run in the editor as
 * well.
 */
using static ClientMV.Data.DB;
using EvtaRel.Data;
using ClientMV.Presentation;
using Melvezo;
using UnityEngine;
using Sirenix.OdinInspector;

namespace ClientMV.UI
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public class DepthMeshCardDetailImage : MonoBehaviour
    {
        [SerializeField] private CanvasDepthMapMeshCharacter depthMapMesh = default;
        [SerializeField] private CardFXImageForDepthMeshSetter fxSetter = default;
        [SerializeField] private RectTransform rotationPivot = default;

        [SerializeField, HideInInspector] private float rotationPivotDepth = 150.0f; // 실제 보던곳에서는 마이너스(-)값이어야 하므로 이 값을 뒤집어써줌.

        public CanvasDepthMapMeshCharacter DepthMapMesh => depthMapMesh;
        public CardFXImageForDepthMeshSetter FxSetter => fxSetter;
        
        public float DepthBias
        {
            get { return depthMapMesh.DepthBias; }
            set { depthMapMesh.DepthBias = value; }
        }
        
        public Vector3 CharacterOffset
        {
            get { return depthMapMesh.RectTransform.localPosition; }
            set { depthMapMesh.RectTransform.localPosition = value; }
        }

        public Vector3 CharacterScale
        {
            get { return depthMapMesh.RectTransform.transform.localScale; }
            set { depthMapMesh.RectTransform.transform.localScale = value; }
        }

        /// <summary>
        /// When no pivot is assigned, this falls back to the object's own RectTransform, which
        /// RequireComponent guarantees.
        /// </summary>
        public RectTransform RotationPivot => rotationPivot ? rotationPivot : GetComponent<RectTransform>();

        [ShowInInspector] // rotationPivot의 기준 Depth (Inspector에서는 - 포함이므로 숫자만 표시하게 하고 실제 필드는 hide)
        public float RotationPivotDepth
        {
            get { return rotationPivotDepth; }
            set
            {
                rotationPivotDepth = value;
                // Reapplies at once, so an inspector edit moves the pivot and its children
                // immediately.
                UpdateRotationPivot();
            }
        }

        void Awake()
        {
            if (depthMapMesh == null)
            {
                depthMapMesh = GetComponentInChildren<CanvasDepthMapMeshCharacter>();
            }

            if (fxSetter == null)
            {
                fxSetter = GetComponentInChildren<CardFXImageForDepthMeshSetter>();
            }

            UpdateRotationPivot();
        }

        private void UpdateRotationPivot()
        {
            // Nothing happens without an explicitly assigned pivot; the RotationPivot fallback is
            // never moved here.
            if (rotationPivot != null)
            {
                // Rotation is reset first because the children's z offsets are in the pivot's own
                // space and must cancel the pivot's offset along the same axis.
                rotationPivot.localRotation = Quaternion.identity;
                // The pivot goes to z = depth and each direct child to z = -depth. For an unscaled
                // pivot the two offsets cancel, so the children stay put while the rotation centre
                // sits at that depth. For example, depth 150 puts the pivot at 150 and a child at
                // -150 inside it. Deeper descendants are not touched.
                rotationPivot.localPosition = rotationPivot.localPosition.OverrideZ(rotationPivotDepth);

                for (int i = 0; i < rotationPivot.transform.childCount; i++)
                {
                    Transform child = rotationPivot.GetChild(i);
                    child.localPosition = child.localPosition.OverrideZ(-rotationPivotDepth);
                }
            }
        }
        
        [Button("테스트")]
        public void SetCardImage(string cardName,bool showFX)
        {
            depthMapMesh.Generate(cardName);
            if (showFX)
            {
                fxSetter.SetFX(cardName);
            }
            RotationPivot.localRotation = Quaternion.identity;
        }
        
        public void SetCardImage(string cardName, float depthBias, bool showFX)
        {
            depthMapMesh.Generate(cardName);
            depthMapMesh.DepthBias = depthBias;
            if (showFX)
            {
                fxSetter.SetFX(cardName);
            }
            RotationPivot.localRotation = Quaternion.identity;
        }

        public void SetCardImage(string cardName, bool showFX, bool setViewData)
        {
            depthMapMesh.Generate(cardName);

            // Unlike the other overloads, this one tolerates a missing fxSetter and hides FX left
            // from a previous card before setting new ones.
            if (fxSetter != null)
            {
                fxSetter.HideAll();
                if (showFX)
                {
                    fxSetter.SetFX(cardName);
                }
            }

            RotationPivot.localRotation = Quaternion.identity;

            if (setViewData)
            {
                // The per-card layout for the DepthMeshDetail view type supplies the offset and
                // scale applied by SetViewData.
                var viewData = CardDataRepository.FindCardViewData(cardName, CardViewType.DepthMeshDetail);
                SetViewData(viewData);
            }
        }

        private void SetViewData(CardViewData viewData)
        {
            // Only x and y come from the view data. The z of both offset and scale is kept from
            // the mesh's current transform.
            CharacterOffset = new Vector3(viewData.CharacterOffset.x, viewData.CharacterOffset.y, depthMapMesh.RectTransform.localPosition.z);
            CharacterScale = new Vector3(viewData.CharacterScale.x, viewData.CharacterScale.y, depthMapMesh.RectTransform.localScale.z);
        }
    }
}
