/*
 * Module that shows asset bundle progress on the start scene's waiting canvas; its UI elements are
 * bound through SceneObject paths. On registration it clears the texts, sets both bars to zero and
 * disables the play button. Three handlers then redraw the screen for download, initial copy and
 * loading progress. Each one turns the canvas back on and uses a localized text when the message
 * has no description. Bars show a 0..1 fraction through their X scale, and two nested messages
 * show or hide the play button.
 */
using System;
using AssetBundleModule = ClientMV.AssetBundle.AssetBundleModule;
using DBModule = ClientMV.Data.DB;
using Melvezo;
using ClientMV.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV
{
    class LoadingProgressController : Module
    {
        [SceneObject("AssetBundleWaiting/StatusSelector/PlayButton")]
        Button playButton;

        [SceneObject("AssetBundleWaiting/LoadingProgressGroup")]
        Canvas canvas;
        [SceneObject("AssetBundleWaiting/LoadingProgressGroup/FileName")]
        Text fileNameText;
        [SceneObject("AssetBundleWaiting/LoadingProgressGroup/Description")]
        Text descriptionText;
        [SceneObject("AssetBundleWaiting/LoadingProgressGroup/ProgressText")]
        Text progressText;
        [SceneObject("AssetBundleWaiting/LoadingProgressGroup/FileProgressBar")]
        RectTransform fileProgressBar;
        [SceneObject("AssetBundleWaiting/LoadingProgressGroup/AllProgressBar")]
        RectTransform allProgressBar;

        public class EnablePlayButton : MessageBase { }
        public class DisablePlayButton : MessageBase { }

        public override void OnRegistered()
        {
            base.OnRegistered();
            Init();
        }

        void Init()
        {
            canvas.enabled = true;
            playButton.interactable = false;
            // CheckDefaultFont is applied before each text assignment, here and in every handler.
            fileNameText.CheckDefaultFont().text = string.Empty;
            descriptionText.CheckDefaultFont().text = string.Empty;
            progressText.CheckDefaultFont().text = string.Empty;
            fileProgressBar.SetLocalScaleX(0);
            allProgressBar.SetLocalScaleX(0);
        }

        [Handler]
        void DownloadProgressHandler(AssetBundleModule.DownloadProgress progressMsg)
        {
            canvas.enabled = true;

            string loadingText = DBModule.LocalizationDataRepository.TranslateText("Text/StartScene/AssetBundleDownloading");

            fileNameText.CheckDefaultFont().text = progressMsg.DescriptionText.IsNullOrEmpty() ? loadingText : progressMsg.DescriptionText;
            // Percentage of bytes, with at most two decimals: 512 of 2048 gives "25%", 1 of 3
            // gives "33.33%".
            progressText.CheckDefaultFont().text = string.Format("{0:0.##}%", progressMsg.DownloadedSize * 100f / progressMsg.TotalSize);

            allProgressBar.SetLocalScaleX((float)progressMsg.DownloadedSize / progressMsg.TotalSize);
            // The download message carries only totals, so the per-file bar is kept at zero while
            // downloading.
            fileProgressBar.SetLocalScaleX(0);
        }

        [Handler]
        void CopyIncludedAssetBundleHandler(AssetBundleModule.InitializeProgress copyingMsg)
        {
            canvas.enabled = true;

            string initializingText = DBModule.LocalizationDataRepository.TranslateText("Text/StartScene/AssetBundleInitializing");

            fileNameText.CheckDefaultFont().text = copyingMsg.DescriptionText.IsNullOrEmpty() ? initializingText : copyingMsg.DescriptionText;
            // Progress here is counted in files, not bytes: 3 of 8 gives "37.5%" and a bar scale
            // of 0.375. The file bar is left as it was.
            progressText.CheckDefaultFont().text = string.Format("{0:0.##}%", copyingMsg.CurrentCount * 100f / copyingMsg.TotalCount);

            allProgressBar.SetLocalScaleX((float)copyingMsg.CurrentCount / copyingMsg.TotalCount);
        }

        [Handler]
        void LoadingProgressHandler(AssetBundleModule.LoadingProgress loadingMsg)
        {
            canvas.enabled = true;

            string loadingText = DBModule.LocalizationDataRepository.TranslateText("Text/StartScene/AssetBundleLoading");

            fileNameText.CheckDefaultFont().text = loadingMsg.DescriptionText.IsNullOrEmpty() ? loadingText : loadingMsg.DescriptionText;
            // 0 of 0 gives NaN, which is shown as 1, so an empty load is drawn as a full bar at
            // "100%".
            float barPosXValue = (float)loadingMsg.CurrentLoadingCount / loadingMsg.TotalLoadingCount;
            barPosXValue = !float.IsNaN(barPosXValue) ? barPosXValue : 1f;
            progressText.CheckDefaultFont().text = string.Format("{0:0.##}%", barPosXValue * 100);

            fileProgressBar.SetLocalScaleX(barPosXValue);
        }

        [Handler]
        void Handler(EnablePlayButton msg)
        {
            // The button is made active before it is made interactable; DisablePlayButton does the
            // same two steps in reverse order.
            playButton.SetActive(true);
            playButton.interactable = true;
        }

        [Handler]
        void Handler(DisablePlayButton msg)
        {
            playButton.interactable = false;
            playButton.SetActive(false);
        }

        string PathExceptFileName(string path)
        {
            // Cuts the path at its last directory separator. If no separator is found (-1) or it
            // is the first character, the path is returned unchanged.
            int pos = path.LastIndexOfAny(Separator.DIRECTORY_SEPARATORS);
            return pos > 0 ? path.FromLeft(pos) : path;
        }
    }
}
