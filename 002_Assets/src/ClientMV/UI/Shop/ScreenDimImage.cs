/*
 * Creates a full-screen dark overlay as its own root object. It is an overlay canvas drawn at the
 * given sorting order and scaled against the given reference resolution, with one stretched child
 * Image in dimColor. Callers remove it through DestroySelf.
 */
namespace ClientMV.UI.Shop {
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// 연출 뒤로 화면 전체를 덮는 어두운 판: sortingOrder 의 오버레이 캔버스 위에 dimColor 로 칠한 Image
    /// </summary>
    public class ScreenDimImage {
        public GameObject DimGameObject { get; private set; }

        public ScreenDimImage(string gameObjectName, int sortingOrder, Vector2 screenResolution, Color dimColor) {
            DimGameObject = new GameObject(gameObjectName, new System.Type[] { typeof(Canvas), typeof(CanvasScaler) });

            var canvas = DimGameObject.GetComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            // Overlay canvases with a higher sortingOrder draw on top, so this value decides which
            // UI the dim covers.
            canvas.sortingOrder = sortingOrder;

            var canvasScaler = DimGameObject.GetComponent<CanvasScaler>();
            canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            canvasScaler.referenceResolution = screenResolution;

            var dimGameObject = new GameObject("Dim", new System.Type[] { typeof(RectTransform), typeof(Image) });
            dimGameObject.transform.SetParent(DimGameObject.transform, false);
            var rectTransform = dimGameObject.GetComponent<RectTransform>();
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            // Anchors at both corners and a zero sizeDelta make the Image fill the canvas at any
            // resolution.
            rectTransform.sizeDelta = Vector2.zero;
            dimGameObject.GetComponent<Image>().color = dimColor;
        }

        public void DestorySelf() {
            Object.Destroy(DimGameObject);
            // Cleared so the destroyed object can no longer be reached through the property.
            DimGameObject = null;
        }

        public void DestroySelf() {
            DestorySelf();
        }
    }
}
