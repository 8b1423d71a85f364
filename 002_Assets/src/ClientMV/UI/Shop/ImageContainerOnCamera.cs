/*
 * Builds an empty game object with a Canvas and a CanvasScaler, parents it under a given camera,
 * and configures both components so UI placed inside renders through that camera at the given
 * sorting order and scales from a reference resolution. The constructor does all the work in a
 * fixed order: create the object, attach it, read back its components, then configure them.
 * DestorySelf destroys the object and drops the references.
 */
namespace ClientMV.UI.Shop {
    using UnityEngine;
    using UnityEngine.UI;

    class ImageContainerOnCamera {
        public GameObject ImageContainerGameObject { get; private set; }

        private Camera bindedCamera;
        private Canvas imageContainerCanvas;
        private CanvasScaler imageContainerCanvasScaler;
        private Vector2 screenResolution;
        private int imageContainerCanvasSortingOrder;

        public ImageContainerOnCamera(string gameObjectName, Camera camera, int sortingOrder, Vector2 screenResolution) {
            bindedCamera = camera;
            this.screenResolution = screenResolution;
            imageContainerCanvasSortingOrder = sortingOrder;

            CreateImageContainerGameObjectOf(gameObjectName);
            AttachContainerGameObjectTo(bindedCamera);

            // The GameObject constructor adds both components, so they are read back here; both
            // Reset methods below depend on these fields being set first.
            imageContainerCanvas = ImageContainerGameObject.GetComponent<Canvas>();
            imageContainerCanvasScaler = ImageContainerGameObject.GetComponent<CanvasScaler>();

            ResetImageContainerCanvas();
            ResetImageContainerCanvasScaler();
        }

        public void DestorySelf() {
            Object.Destroy(ImageContainerGameObject);
            bindedCamera = null;
            imageContainerCanvas = null;
            imageContainerCanvasScaler = null;
        }

        private void CreateImageContainerGameObjectOf(string nameOfGameObjectToBeContained) {
            // For example, the card pack image passes "BoxImageContainer", so the object is named
            // "BoxImageContainerContainer".
            string nameOfContainer = nameOfGameObjectToBeContained + "Container";
            ImageContainerGameObject = InstantiateImageContainerGameObject(nameOfContainer);
        }

        private GameObject InstantiateImageContainerGameObject(string imageContainerName) {
            GameObject imageContainerGameObject = new GameObject(imageContainerName, new System.Type[] { typeof(Canvas), typeof(CanvasScaler) });
            return imageContainerGameObject;
        }

        private void AttachContainerGameObjectTo(Camera camera) {
            // worldPositionStays is false, so the local transform stays relative to the camera
            // instead of keeping its world position.
            ImageContainerGameObject.transform.SetParent(camera.transform, false);
        }

        private void ResetImageContainerCanvas() {
            imageContainerCanvas.sortingOrder = imageContainerCanvasSortingOrder;
            // ScreenSpaceCamera only renders through a camera once worldCamera is assigned, which
            // happens on the next line.
            imageContainerCanvas.renderMode = RenderMode.ScreenSpaceCamera;
            imageContainerCanvas.worldCamera = bindedCamera;
        }

        private void ResetImageContainerCanvasScaler() {
            imageContainerCanvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            // With Expand, the canvas grows along whichever axis has extra room, so the whole
            // reference resolution always fits on screen.
            imageContainerCanvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
            imageContainerCanvasScaler.referenceResolution = screenResolution;
        }
    }
}
