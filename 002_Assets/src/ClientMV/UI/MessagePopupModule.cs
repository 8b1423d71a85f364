/*
 * Owns a persistent screen-space canvas for toast messages and shows them one at a time.
 * OnRegistered builds the canvas, a notch-support root and a full-stretch common layer, and toasts
 * are parented to that layer. Show messages are queued, and ShowNextToastMessage creates a toast
 * only when none is current. Each toast's completion clears the current slot and pulls the next
 * toast from the queue. Hide and update messages act only on the current toast, matched by its
 * message text.
 */
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
	public class MessagePopupModule : Melvezo.Module
	{
		public class ShowToastMessagePopup : Melvezo.MessageBase
		{
			public string Message;
			public bool IsManual = false;
		}

		public class HideToastMessagePopup : Melvezo.MessageBase
        {
			public string Message;
        }

		public class UpdateToastMessagePopup : Melvezo.MessageBase
        {
			public string Message;
			public string UpdateMessage;
        }

		Transform root;

		Canvas canvas;
		GameObject commonLayer;

		ToastMessagePopup currentToastMessagePopup;
		System.Collections.Generic.Queue<ShowToastMessagePopup> toastMessageQueue = new System.Collections.Generic.Queue<ShowToastMessagePopup>();

		public override void OnRegistered()
		{
			base.OnRegistered();

			GameObject goCanvas = new GameObject("MessagePopupCanvas");
			goCanvas.layer = LayerMask.NameToLayer("UI");
			DontDestroyOnLoad(goCanvas);

			this.canvas = goCanvas.AddComponent<Canvas>();
			this.canvas.renderMode = RenderMode.ScreenSpaceCamera;
			this.canvas.sortingOrder = 997;

			UpdateCanvasCamera();

			CanvasScaler canvasScaler = goCanvas.AddComponent<CanvasScaler>();
			canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
			canvasScaler.referenceResolution = IxmeZa.ScreenEx.DEFAULT_SCREEN_SIZE;
			canvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;

			goCanvas.AddComponent<GraphicRaycaster>();

			GameObject goRoot = new GameObject("NotchSupport");
			goRoot.transform.SetParent(goCanvas.transform, false);
			goRoot.AddComponent<NotchSupport>();
			this.root = goRoot.transform;

			this.commonLayer = new GameObject("CommonLayer");
			this.commonLayer.transform.SetParent(this.root);
			var rt = this.commonLayer.GetOrAddComponent<RectTransform>();
			rt.localPosition = Vector3.zero;
			rt.localRotation = Quaternion.identity;
			rt.localScale = Vector3.one;
			// Stretch anchors with zero offsets make the common layer fill the notch-adjusted
			// root.
			rt.anchorMin = Vector2.zero;
			rt.anchorMax = Vector2.one;
			rt.offsetMin = Vector2.zero;
			rt.offsetMax = Vector2.zero;
		}

		private void UpdateCanvasCamera()
		{
			canvas.worldCamera = Camera.main;
			// The main camera is the default, and any camera on the UI layer overrides it. If
			// several cameras are on that layer, the last one in Camera.allCameras wins.
			foreach (var cam in Camera.allCameras)
			{
				if (cam.gameObject.layer == LayerMask.NameToLayer("UI"))
				{
					canvas.worldCamera = cam;
				}
			}
		}

		[Melvezo.Handler]
		void Handler(ShowToastMessagePopup msg)
        {
			toastMessageQueue.Enqueue(msg);

			ShowNextToastMessage();
		}

		[Melvezo.Handler]
		void Handler(HideToastMessagePopup msg) 
		{
			// Matching is by message text, so a hide or update aimed at a toast still waiting in
			// the queue does nothing.
			if (currentToastMessagePopup != null && currentToastMessagePopup.Message == msg.Message)
			{
				currentToastMessagePopup.Hide();
			}
		}

		[Melvezo.Handler]
		void Handler(UpdateToastMessagePopup msg) 
		{
			if(currentToastMessagePopup != null && currentToastMessagePopup.Message == msg.Message)
            {
				currentToastMessagePopup.UpdateMessage(msg.UpdateMessage);
            }
		}

		void ShowNextToastMessage()
		{
			if (toastMessageQueue.Count < 1 || currentToastMessagePopup != null)
			{
				return;
			}

			var msg = toastMessageQueue.Dequeue();

			var toastPopup = IxmeZa.BundleResources.Load <ToastMessagePopup> ("Prefabs/UI/ToastMessagePopup");
			var instant = Instantiate(toastPopup, this.commonLayer.transform);
			instant.OnComplete.AddListener(() => {
				// The current slot is cleared before the recursive call; otherwise the guard in
				// ShowNextToastMessage would stop the next queued toast from showing.
				currentToastMessagePopup = null;
				ShowNextToastMessage();
			});
			instant.Init(msg.Message, msg.IsManual);
			instant.Show();

			currentToastMessagePopup = instant;
		}
	}
}
