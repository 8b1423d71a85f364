/*
 * Draws touch effects over the whole game. OnRegistered builds a canvas that survives scene loads,
 * with a notch-safe root and a full-screen layer, and places one ScreenTouchUI prefab on that
 * layer. Update then feeds mouse input from the current event system's input module to that UI,
 * but only while the config flag "Dev_UseScreenTouchUI" is true. A press calls SetDown. Movement
 * while held calls SetDrag. A release clears the tracked position. UpdateCanvasCamera is public,
 * so the canvas can be pointed at a UI-layer camera again later.
 */
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ClientMV.UI.ScreenTouch
{
    public class ScreenTouchModule : Module
    {
        private Transform root;
        private Canvas canvas;
        private GameObject commonLayer;

        private ScreenTouchUI screenTouchUI;
        private Vector2? downPosition;

        public override void OnRegistered()
        {
            base.OnRegistered();

            GameObject canvasObject = new GameObject("ScreenTouchCanvas");
            canvasObject.layer = LayerMask.NameToLayer("UI");
            // DontDestroyOnLoad keeps the canvas, and the effects under it, across scene changes.
            Object.DontDestroyOnLoad(canvasObject);

            canvas = canvasObject.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            // The canvas draws over any canvas with a lower sorting order.
            canvas.sortingOrder = 1000;
            UpdateCanvasCamera();

            CanvasScaler canvasScaler = canvasObject.AddComponent<CanvasScaler>();
            canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            canvasScaler.referenceResolution = ScreenEx.DEFAULT_SCREEN_SIZE;
            // Expand scales to the reference resolution so that the whole reference area stays on
            // screen.
            canvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;

            canvasObject.AddComponent<GraphicRaycaster>();

            GameObject rootObject = new GameObject("NotchSupport");
            // Passing false keeps the root's local values instead of its world position.
            rootObject.transform.SetParent(canvasObject.transform, false);
            rootObject.AddComponent<NotchSupport>();
            root = rootObject.transform;

            commonLayer = new GameObject("CommonLayer");
            commonLayer.transform.SetParent(root);
            RectTransform rectTransform = commonLayer.GetOrAddComponent<RectTransform>();
            rectTransform.localPosition = Vector3.zero;
            rectTransform.localRotation = Quaternion.identity;
            rectTransform.localScale = Vector3.one;
            // The layer's anchors stretch it over its whole parent, and zero offsets leave no
            // margin.
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.offsetMin = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;
            
            Init();
        }

        public void UpdateCanvasCamera()
        {
            // CameraEx.main is the fallback. Any camera on the UI layer replaces it, and if there
            // are several, the last one found wins.
            canvas.worldCamera = CameraEx.main;
            var allCamera = Camera.allCameras;
            foreach (var camera in allCamera )
            {
                if (camera.gameObject.layer == LayerMask.NameToLayer("UI"))
                {
                    canvas.worldCamera = camera;
                }
            }
        }

        public void Init()
        {
            // Calling Init a second time does not make a second UI instance.
            if (screenTouchUI != null)
            {
                return;
            }
            screenTouchUI = Object.Instantiate(BundleResources.Load<ScreenTouchUI>("Prefabs/UI/ScreenTouchUI"), commonLayer.transform);
            screenTouchUI.Init();
        }

        public override void Update()
        {
            base.Update();

            if (GameSystem.Config.GetBool("Dev_UseScreenTouchUI", false) == false)
            {
                return;
            }

            if (screenTouchUI == null)
            {
                return;
            }
            
            if (!EventSystem.current.currentInputModule)
            {
                return;
            }
            
            // A release is checked before the position is read, so the frame of a release never
            // counts as a drag.
            if (EventSystem.current.currentInputModule.input.GetMouseButtonUp(0))
            {
                downPosition = null;
                return;
            }

            Vector2 screenPosition = EventSystem.current.currentInputModule.input.mousePosition;
            if (EventSystem.current.currentInputModule.input.GetMouseButtonDown(0))
            {
                downPosition = screenPosition;
                screenTouchUI.SetDown(screenPosition);
            }
            else
            {
                if (downPosition == null)
                {
                    return;
                }

                // downPosition holds the last position reported, not the press point. A drag is
                // reported only when the pointer has moved since then.
                if (downPosition == screenPosition)
                {
                    return;
                }

                downPosition = screenPosition;
                screenTouchUI.SetDrag(screenPosition);
            }
        }
    }
}
