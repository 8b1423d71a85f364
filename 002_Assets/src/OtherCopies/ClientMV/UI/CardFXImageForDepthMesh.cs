/*
 * Lays this object over a depth-map mesh by copying that mesh's RectTransform layout once in
 * Awake, then shows one serialized FX image for each effect of a named card.
 */
using System.Collections.Generic;
using static ClientMV.Data.DB;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    [RequireComponent(typeof(RectTransform))]
    public partial class CardFXImageForDepthMeshSetter : MonoBehaviour
    {
        [SerializeField]
        private List<CardFXImageForDepthMesh> fxImages;
        public List<CardFXImageForDepthMesh> FxImages => fxImages;
        
        private void Awake()
        {
            Initialize();
        }

        private void Initialize()
        {
            rectTransform = this.GetComponent<RectTransform>();
            SyncRectTransformWithDepthMapMesh();
        }

        /// <summary>
        /// Copies anchors, pivot, size and anchored position only at this point, so later changes
        /// to the depth map are not followed.
        /// </summary>
        private void SyncRectTransformWithDepthMapMesh()
        {
            RectTransform depthMap = depthMapMesh.GetComponent<RectTransform>();
            this.rectTransform.anchorMin = depthMap.anchorMin;
            rectTransform.anchorMax = depthMap.anchorMax;
            rectTransform.pivot = depthMap.pivot;
            rectTransform.sizeDelta = depthMap.sizeDelta;
            rectTransform.anchoredPosition = depthMap.anchoredPosition;
        }

        /// <summary>
        /// Hides every image, then enables the first FxCount images with 1-based numbers, so
        /// FxCount 3 gives images 0, 1 and 2 the numbers 1, 2 and 3. If FxCount exceeds the list,
        /// an error is logged and the images already enabled stay on.
        /// </summary>
        public void SetFX(string cardName)
        {
            HideAll();
            
            var fxCount = CardDataRepository.FindCardDepthMeshDetailViewData(cardName).FxCount;
            for (var i = 0; i < fxCount; i++)
            {
                if (i >= fxImages.Count)
                {
                    Debug.LogError($"{this}의 직렬화된 fxImage가 누락되었을 수 있습니다. 확인해주세요");
                    return;
                }

                var fxNumber = i + 1;
                fxImages[i].SetFX(cardName, fxNumber);
                fxImages[i].gameObject.SetActive(true);
            }
        }

        public void HideAll()
        {
            foreach (var cardFXImageForDepthMesh in fxImages)
            {
                cardFXImageForDepthMesh.gameObject.SetActive(false);
            }
        }
    }
}
