/*
 * Shows a loading icon, optionally with a full-screen input blocker, in response to Show and Hide
 * messages. On registration it builds a canvas that persists across scene loads, with sorting
 * order 999. The canvas holds the icon and a blocking layer, both initially off. Show starts a
 * chore that waits the requested delay and then turns the icon on. Hide cancels any pending chore
 * and turns both the icon and the blocker off. showChore is the state the handlers share.
 */
using ClientMV.Localization;
using Melvezo;
using IxmeZa;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class WaitingIndicatorModule : Module
    {
        /// <summary>
        /// Delay is the wait in seconds before the icon appears, and 0 or less skips the wait.
        /// InputBlock turns the blocker on immediately, without waiting for the delay.
        /// </summary>
        public class Show : MessageBase
        {
            public float Delay;
            public bool InputBlock;
        }

        public class Hide : MessageBase
        {
        }

        private Transform root;
        private Canvas canvas;
        private GameObject loadingIcon;
        private RaycastTarget inputBlockRaycast;

        /// <summary>
        /// Set from the first accepted Show until Hide, and it stays set after the icon appears.
        /// Further Show messages are therefore ignored until a Hide arrives.
        /// </summary>
        private Chore showChore;

        public override void OnRegistered()
        {
            base.OnRegistered();

            GameObject canvasGo = new GameObject("WaitingIndicatorCanvas");
            canvasGo.layer = LayerMask.NameToLayer("UI");
            UnityEngine.Object.DontDestroyOnLoad(canvasGo);

            canvas = canvasGo.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.sortingOrder = 999;
            UpdateCanvasCamera();

            CanvasScaler scaler = canvasGo.AddComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = ScreenEx.DEFAULT_SCREEN_SIZE;
            scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
            canvasGo.AddComponent<GraphicRaycaster>();

            GameObject notchSupportGo = new GameObject("NotchSupport");
            notchSupportGo.transform.SetParent(canvasGo.transform, false);
            notchSupportGo.AddComponent<NotchSupport>();

            this.root = notchSupportGo.transform;

            GameObject prefab = UnityEngine.Resources.Load<GameObject>("Prefabs/UI/LoadingIcon");
            this.loadingIcon = UnityEngine.Object.Instantiate(prefab, this.root);
            this.loadingIcon.SetActive(false);

            GameObject commonLayer = new GameObject("CommonLayer");
            commonLayer.transform.SetParent(root);
            var commonLayerRt = commonLayer.GetOrAddComponent<RectTransform>();
            commonLayerRt.localPosition = Vector3.zero;
            commonLayerRt.localRotation = Quaternion.identity;
            commonLayerRt.localScale = Vector3.one;
            commonLayerRt.anchorMin = Vector2.zero;
            commonLayerRt.anchorMax = Vector2.one;
            commonLayerRt.offsetMin = Vector2.zero;
            commonLayerRt.offsetMax = Vector2.zero;

            // The blocker is a copy of CommonLayer, so it inherits the stretch-to-parent rect set
            // above. Its RaycastTarget starts disabled, and the Show and Hide handlers toggle it.
            GameObject inputBlock = UnityEngine.Object.Instantiate(commonLayer, this.root);
            inputBlock.name = "InputBlock";
            inputBlockRaycast = inputBlock.AddComponent<RaycastTarget>();
            inputBlockRaycast.enabled = false;

            this.showChore = null;
        }

        public override void OnUnregistering()
        {
            base.OnUnregistering();
        }

        /// <summary>
        /// Uses Camera.main unless a camera sits on the UI layer. If several do, the last one in
        /// Camera.allCameras wins.
        /// </summary>
        public void UpdateCanvasCamera()
        {
            canvas.worldCamera = Camera.main;
            Camera[] allCameras = UnityEngine.Camera.allCameras;
            foreach (Camera allCamera in allCameras)
            {
                if (allCamera.gameObject.layer == LayerMask.NameToLayer("UI"))
                {
                    canvas.worldCamera = allCamera;
                }
            }
        }

        [Handler]
        private void OnHandler(Show msg)
        {
            // A Show that arrives while another is pending or displayed is dropped entirely,
            // including its InputBlock value.
            if (this.showChore == null)
            {
                this.showChore = Chore.Execute<float>(ShowWithDelay, msg.Delay);

                this.inputBlockRaycast.enabled = msg.InputBlock;
            }
        }

        [Handler]
        private void OnHandler(Hide msg)
        {
            // Cancelling the pending chore keeps a delayed show from turning the icon on after
            // Hide.
            if (this.showChore != null)
            {
                this.showChore.Cancel();
                this.showChore = null;
            }

            this.loadingIcon.SetActive(false);
            this.inputBlockRaycast.enabled = false;
        }

        private IEnumerator ShowWithDelay(float delay)
        {
            if (delay > 0.0f)
            {
                yield return WaitFor.Seconds(delay);
            }

            this.loadingIcon.SetActive(true);
        }
    }
}
