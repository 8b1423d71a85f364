/*
 * Saves a screenshot or a caller-supplied texture to the device gallery when the attached Button
 * is clicked. The click handler returns early off mobile and editor platforms or without gallery
 * permission. Otherwise it works out a file name and passes a completion callback either to the
 * ImageFileForSaving hook or to the default end-of-frame screen capture. That callback saves the
 * texture, destroys it and shows a toast. CaptureFileForSaving lets callers hide and show objects
 * for one capture and restores them afterwards.
 */
using static ClientMV.Data.DB;

namespace ClientMV.UI
{
    using UnityEngine;
    using UnityEngine.SceneManagement;

    using UnityEngine.UI;
    using System;
    using System.Collections;
    using System.IO;
    using System.Collections.Generic;
    using Melvezo;
    
    [RequireComponent(typeof(Button))]
    [DisallowMultipleComponent]
    public partial class SaveImageButtonHelper : MonoBehaviour
    {
        /// <summary>
        /// Optional hook that produces the texture; it receives the completion callback and must
        /// call it with a texture, which is destroyed after saving.
        /// </summary>
        public Action<Action<Texture2D>> ImageFileForSaving { get; set; }

        public Func<string> GetFilenameForSaving { get; set; }

        void Awake()
        {
            button = GetComponent<Button>();
            button.onClick.AddListener(OnButtonClicked);
        }

        IEnumerator CaptureScreen(Action<Texture2D> onComplete)
        {
            // Waiting for the end of the frame lets the frame finish rendering, including any
            // objects toggled earlier in it, before the capture.
            yield return new WaitForEndOfFrame();
            var fileTexture = ScreenCapture.CaptureScreenshotAsTexture();
            // HideAndDontSave textures are not unloaded automatically, so the receiver must
            // destroy them, as the save callback does.
            fileTexture.hideFlags = HideFlags.HideAndDontSave;
            if (onComplete != null)
                onComplete(fileTexture);
            yield break;
        }

        private void DefaultCaptureForSaving(Action<Texture2D> onComplete)
        {
            StartCoroutine(CaptureScreen(onComplete));
        }

        public void CaptureFileForSaving(GameObject[] turnOffObjects, GameObject[] turnOnObjects, Action<Texture2D> onComplete)
        {
            if (turnOffObjects == null)
                turnOffObjects = new GameObject[0];
            if (turnOnObjects == null)
                turnOnObjects = new GameObject[0];

            var lastTurnOffActiveStates = new bool[turnOffObjects.Length];
            var lastTurnOnActiveStates = new bool[turnOnObjects.Length];
            var lastLocalScale = Vector3.one;
            for (var i = 0; i < turnOffObjects.Length; ++i)
            {
                // This object is hidden by zero scale instead of being deactivated, since
                // deactivating it would stop the capture coroutine started on it; its previous
                // scale is kept for restoring.
                if (turnOffObjects[i] == gameObject)
                {
                    lastLocalScale = turnOffObjects[i].transform.localScale;
                    turnOffObjects[i].transform.localScale = Vector3.zero;
                }
                else
                {
                    lastTurnOffActiveStates[i] = turnOffObjects[i].activeSelf;
                    turnOffObjects[i].SetActive(false);
                }
            }
            for (var i = 0; i < turnOnObjects.Length; ++i)
            {
                lastTurnOnActiveStates[i] = turnOnObjects[i].activeSelf;
                turnOnObjects[i].SetActive(true);
            }

            // Previous states are restored only after the capture has run; then the callback gets
            // the texture.
            StartCoroutine(CaptureScreen(tex =>
                {
                    for (int i = 0; i < turnOffObjects.Length; ++i)
                    {
                        if (turnOffObjects[i] == gameObject)
                            turnOffObjects[i].transform.localScale = lastLocalScale;
                        else
                            turnOffObjects[i].SetActive(lastTurnOffActiveStates[i]);
                    }
                    for (var i = 0; i < turnOnObjects.Length; ++i)
                    {
                        turnOnObjects[i].SetActive(lastTurnOnActiveStates[i]);
                    }
                    if (onComplete != null)
                        onComplete(tex);
                }));
        }

        private void OnButtonClicked()
        {
            if (!UnityPlatform.IsAndroid && !UnityPlatform.IsIOS && !UnityPlatform.IsEditor)
            {
                return;
            }


            // Permission is requested only if the check did not already return Granted.
            if (NativeGallery.CheckPermission(false) != NativeGallery.Permission.Granted && NativeGallery.RequestPermission(false) != NativeGallery.Permission.Granted)
            {
                return;
            }

            button.interactable = false;
            
            string filename = null;
            // The lambda captures the variable filename rather than its current null value, so the
            // name set below is the one used when the callback runs.
            Action<Texture2D> tempOnComplete = tex =>
            {
                NativeGallery.SaveImageToGallery(tex, "Marvel Battle Lines", filename, null);
                Destroy(tex);
                new MessagePopupModule.ShowToastMessagePopup()
                {
                    Message = LocalizationDataRepository.TranslateText("Text/Card/DownloadImage/Downloaded")
                }.Dispatch(null);
            };

            if (GetFilenameForSaving == null)
            {
                var sceneName = SceneManager.GetActiveScene();
                // Default name: the scene name without extension, or Capture when it is empty,
                // plus a placeholder; for example, scene Main gives "Main {0}.jpg".
                var format = sceneName.name.IsNullOrEmpty() ? "Capture" : Path.GetFileNameWithoutExtension(sceneName.name);
                format += " {0}.jpg";
                filename = format;
            }
            else
            {
                filename = GetFilenameForSaving();
                // The extension test is case-sensitive, so "shot.PNG" becomes "shot.PNG.jpg".
                // Colons become dashes, so "Deck 12:30" gives "Deck 12-30.jpg".
                if (!filename.EndsWith(".jpeg") && !filename.EndsWith(".jpg") && !filename.EndsWith(".png"))
                    filename += ".jpg";
                filename = filename.Replace(':', '-');
            }



            if (ImageFileForSaving != null)
            {
                ImageFileForSaving(tempOnComplete);
            }
            else
            {
                DefaultCaptureForSaving(tempOnComplete);
            }

            button.interactable = true;
        }
    }
}
