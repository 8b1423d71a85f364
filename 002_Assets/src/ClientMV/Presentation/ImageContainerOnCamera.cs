/*
 * Builds a screen-space-camera UI canvas as a child of a given camera, and tears it down again.
 * The constructor runs in a fixed order: it creates a GameObject carrying a Canvas and a
 * CanvasScaler, parents it under the camera, fetches both components, then configures them from
 * the stored camera, sorting order and reference resolution. DestroySelf removes the GameObject
 * and drops the cached references.
 */
using UnityEngine;
using UnityEngine.UI;
namespace ClientMV.Presentation
{
    /// <summary>
    /// 카메라의 하위로 캔버스를 생성해서, UI 출력에 사용할 캔버스
    /// </summary>
    internal class ImageContainerOnCamera
    {
        #region Variable
        /// <summary>
        /// Camera the canvas is parented to and renders through; DestroySelf sets it to null.
        /// </summary>
        private Camera          bindedCamera;

        private Canvas          imageContainerCanvas;
        private CanvasScaler    imageContainerCanvasScaler;
        private Vector2         screenResolution;
        /// <summary>
        /// Written to Canvas.sortingOrder, so among canvases on the same camera a higher value is
        /// drawn on top.
        /// </summary>
        private int             imageContainerCanvasSortingOrder;
        #endregion // Variable



        #region Public System
        public
        ImageContainerOnCamera(string gameObjectName, Camera camera, int sortingOrder, Vector2 screenResolution)
        {
            bindedCamera                     = camera;
            this.screenResolution            = screenResolution;
            imageContainerCanvasSortingOrder = sortingOrder;

            // The component fields are read from ImageContainerGameObject below, so the object
            // must exist before they are fetched and before either Reset method runs.
            CreateImageContainerGameObjectOf(gameObjectName);
            AttachContainerGameObjectTo(bindedCamera);
            
            imageContainerCanvas       = ImageContainerGameObject.GetComponent<Canvas>();
            imageContainerCanvasScaler = ImageContainerGameObject.GetComponent<CanvasScaler>();

            ResetImageContainerCanvas();
            ResetImageContainerCanvasScaler();
        }

        public GameObject
        ImageContainerGameObject
        {
            get;
            private set;
        }

        public void
        DestroySelf()
        {
            // Object.Destroy is deferred to the end of the frame, and ImageContainerGameObject
            // still points at the destroyed object afterwards.
            UnityEngine.Object.Destroy(ImageContainerGameObject);

            bindedCamera               = null;
            imageContainerCanvas       = null;
            imageContainerCanvasScaler = null;
        }
        #endregion // Public System



        #region Private System
        private void
        CreateImageContainerGameObjectOf(string nameOfGameObjectToBeContained)
        {
            // For a name of "Fade" the container is called "FadeContainer".
            string imageContainerName    = nameOfGameObjectToBeContained + "Container";
            ImageContainerGameObject = InstantiateImageContainerGameObject(imageContainerName);
        }

        private GameObject
        InstantiateImageContainerGameObject(string imageContainerName)
        {   
            GameObject imageContainerGameObject = new GameObject(imageContainerName, typeof(Canvas), typeof(CanvasScaler));
            
            return imageContainerGameObject;
        }

        private void
        AttachContainerGameObjectTo(Camera camera)
        {   
            // worldPositionStays is false, so the container keeps its local position, rotation and
            // scale relative to the camera rather than its world pose.
            ImageContainerGameObject.transform.SetParent(camera.transform, false);
        }

        private void
        ResetImageContainerCanvas()
        {
            imageContainerCanvas.sortingOrder  = imageContainerCanvasSortingOrder;
            imageContainerCanvas.renderMode    = RenderMode.ScreenSpaceCamera;
            imageContainerCanvas.worldCamera   = bindedCamera;
        }

        private void
        ResetImageContainerCanvasScaler()
        {
            imageContainerCanvasScaler.uiScaleMode          = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            imageContainerCanvasScaler.screenMatchMode      = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
            // Layout is computed against this resolution and scaled to the real screen, with the
            // width/height match weight left at the component's default.
            imageContainerCanvasScaler.referenceResolution  = screenResolution;
        }
        #endregion // Private System
    }
}
