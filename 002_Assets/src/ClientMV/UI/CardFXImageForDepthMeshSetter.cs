/*
 * Lines up this RectTransform with a CanvasDepthMapMesh's layout and drives the depth-mesh effect
 * images that sit under it. SetFX hides every effect and mask, then turns on as many image/mask
 * pairs as the card's data lists. Each image is configured by its 1-based fx number.
 */
using ClientMV.Presentation;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI {
    [RequireComponent(typeof(RectTransform))]
    public class CardFXImageForDepthMeshSetter : MonoBehaviour {
        [SerializeField] private CanvasDepthMapMesh depthMapMesh;
        [SerializeField] private List<CardFXImageForDepthMesh> fxImages;
        [SerializeField] private List<Image> maskImages;

        private RectTransform rectTransform;

        private readonly Vector2 baseSize = new Vector2(1024.0f, 1024.0f);

        #region Public Methods
        public List<CardFXImageForDepthMesh> FxImages { get { return fxImages; } }
        public List<Image> FxMasks { get { return maskImages; } }
        #endregion

        #region MonoBehaviour Methods
        private void Awake() {
            Initialize();
        }
        #endregion

        #region Private Methods
        private void Initialize() {
            rectTransform = GetComponent<RectTransform>();
            SyncRectTransformWithDepthMapMesh();
        }

        /// <summary>
        /// Copies the anchors, pivot, size and anchored position once, in Awake. Later changes to
        /// the mesh layout are not followed.
        /// </summary>
        private void SyncRectTransformWithDepthMapMesh() {
            RectTransform depthMapMappingRectTransform = depthMapMesh.GetComponent<RectTransform>();

            rectTransform.anchorMin = depthMapMappingRectTransform.anchorMin;
            rectTransform.anchorMax = depthMapMappingRectTransform.anchorMax;
            rectTransform.pivot = depthMapMappingRectTransform.pivot;
            rectTransform.sizeDelta = depthMapMappingRectTransform.sizeDelta;
            rectTransform.anchoredPosition = depthMapMappingRectTransform.anchoredPosition;
        }

        public void SetFX(string cardName) {
            // Hides everything first, so a card with fewer effects than the previous card leaves
            // no stale effects showing.
            HideAll();

            int fxCount = ClientMV.Data.DB.CardDataRepository.FindCardDepthMeshDetailViewData(cardName).FxCount;

            for (int i = 0; i < fxCount; i++) {
                // When the data lists more effects than serialized images, an error is logged and
                // the extra effects are dropped.
                if (i >= fxImages.Count) {
                    Debug.LogError(this + "의 직렬화된 fxImage가 누락되었을 수 있습니다. 확인해주세요");
                    break;
                }

                int fxNumber = i + 1;
                fxImages[i].SetFX(cardName, fxNumber);
                fxImages[i].gameObject.SetActive(true);

                // Masks are optional for each index. An effect without a matching mask is shown
                // unmasked.
                if (maskImages.Count > i) {
                    maskImages[i].gameObject.SetActive(true);
                }
            }

        }

        public void HideAll() {
            foreach(CardFXImageForDepthMesh item in fxImages) {
                item.gameObject.SetActive(false);
            }

            foreach(Image item in maskImages) {
                item.gameObject.SetActive(false);
            }
        }
        #endregion

    }
}
