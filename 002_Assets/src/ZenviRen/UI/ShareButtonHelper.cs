/*
 * Shares a screenshot and text when the attached Button is clicked, on Android, iOS or the editor.
 * Awake hooks the click, and OnButtonClicked picks the share text. It then passes a callback that
 * opens NativeShare with a file path either to the assignable ImageFileForSharing or to a default
 * end-of-frame screen capture. CaptureFileForSharing hides and shows given objects around a
 * capture and restores them once the file is written.
 */
using Melvezo;
using IxmeZa;
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace ZenviRen.UI
{
	[RequireComponent(typeof(Button))]
	[DisallowMultipleComponent]
	public partial class ShareButtonHelper : MonoBehaviour
	{
		/// <summary>
		/// An assigned provider receives the share callback and must call it with an image file
		/// path; when null, the default capture is used.
		/// </summary>
		public Action<Action<string>> ImageFileForSharing { get; set; }
		public Func<string> GetTextForSharing { get; set; }

		private Button button;

		private void Awake()
		{
			button = GetComponent<Button>();
			button.onClick.AddListener(OnButtonClicked);
		}

		private IEnumerator CaptureScreen(Action<string> onComplete)
		{
			// Waits until rendering finishes so the screenshot holds the complete frame.
			yield return new WaitForEndOfFrame();

			var capturedTexture = ScreenCapture.CaptureScreenshotAsTexture();
			capturedTexture.hideFlags = HideFlags.HideAndDontSave;

			var jpgBytes = capturedTexture.EncodeToJPG();

			var path = Application.temporaryCachePath + "/Share/ScreenShot.jpg";
			path.AssurePath();

			// The file always sits at the same path, so each capture replaces the previous one.
			if (File.Exists(path))
			{
				File.Delete(path);
			}
			File.WriteAllBytes(path, jpgBytes);
			capturedTexture.DestroySelf();

			onComplete?.Invoke(path);
		}

		private void DefaultCaptureForSharing(Action<string> onComplete)
		{
			StartCoroutine(CaptureScreen(onComplete));
		}

		public void CaptureFileForSharing(GameObject[] turnOffObjects, GameObject[] turnOnObjects, Action<string> onComplete)
		{
			// Null arrays become empty ones so the loops and the restore callback need no null
			// checks.
			if (turnOffObjects == null)
				turnOffObjects = new GameObject[] { };

			if (turnOnObjects == null)
				turnOnObjects = new GameObject[] { };

			var lastTurnOffActiveStates = new bool[turnOffObjects.Length];
			var lastTurnOnActiveStates = new bool[turnOnObjects.Length];
			var lastLocalScale = Vector3.one;

			for (int i = 0; i < turnOffObjects.Length; i++)
			{
				// 만약 Share 버튼 자기 자신이라면
				if (turnOffObjects[i] == gameObject)
				{
					// 크기를 강제로 줄여서 UI 가 캡쳐에 포함되지 않도록 하자
					lastLocalScale = turnOffObjects[i].transform.localScale;
					// Scaling to zero keeps this object active, which matters because deactivating
					// it would stop the coroutine started on this component.
					turnOffObjects[i].transform.localScale = Vector3.zero;
				}
				else
				{
					lastTurnOffActiveStates[i] = turnOffObjects[i].activeSelf;
					turnOffObjects[i].SetActive(false);
				}
			}
			for (int i = 0; i < turnOnObjects.Length; i++)
			{
				lastTurnOnActiveStates[i] = turnOnObjects[i].activeSelf;
				turnOnObjects[i].SetActive(true);
			}

			// Restoration runs only after the file is written, using the states saved per index
			// above.
			StartCoroutine(CaptureScreen((path) =>
			{
				for (int i = 0; i < turnOffObjects.Length; i++)
				{
					if (turnOffObjects[i] == gameObject)
					{
						turnOffObjects[i].transform.localScale = lastLocalScale;
					}
					else
					{
						turnOffObjects[i].SetActive(lastTurnOffActiveStates[i]);
					}
				}
				for (int i = 0; i < turnOnObjects.Length; i++)
				{
					turnOnObjects[i].SetActive(lastTurnOnActiveStates[i]);
				}
				onComplete?.Invoke(path);
			}));
		}

		private static string DefaultTextForSharing()
		{
			return "https://studio.example/game\r\n-\r\n#GameTag";
		}

		private void OnButtonClicked()
		{
			if (false == UnityPlatform.IsAndroid && false == UnityPlatform.IsIOS && false == UnityPlatform.IsEditor)
				return;

			button.interactable = false;

			string textForSharing;
			// The text is fetched once, before capture, and the same string fills title, subject
			// and body.
			if (GetTextForSharing != null)
				textForSharing = GetTextForSharing();
			else
				textForSharing = DefaultTextForSharing();

			Action<string> shareAction = (path) =>
			{
				new NativeShare()
					.AddFile(path)
					.SetTitle(textForSharing)
					.SetSubject(textForSharing)
					.SetText(textForSharing)
					.Share();
			};

			if (ImageFileForSharing != null)
				ImageFileForSharing(shareAction);
			else
				DefaultCaptureForSharing(shareAction);

			button.interactable = true;
		}
	}
}
