/*
 * Drives the download confirmation, retry and play-while-downloading popups of the asset bundle
 * waiting screen. Each request handler is a coroutine that fills the popup texts through
 * translation keys, waits for the first of two button clicks, hides the popup and replies to the
 * requester. A shared StatusSelector switches the waiting screen between the logo layout and
 * per-platform progress layouts. The Android handler picks its progress texts from a play-button
 * flag kept up to date by enable and disable messages. A separate handler swaps the classification
 * logo group by country code.
 */
using System;
using System.Collections;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.UI;
using UnityEngine.Events;
using ClientMV.UI.StateSelector;
using ClientMV.Localization;
using ClientMV.Presentation;

namespace ClientMV
{
    internal class DownloadConfirmWindowController : Module
    {
        #region View
        [SceneObject("AssetBundleWaiting/RetryConfirmWindow")]
        GameObject retryWindow = null;
        [SceneObject("AssetBundleWaiting/RetryConfirmWindow/Description")]
        Text retryDescriptionText = null;
        [SceneObject("AssetBundleWaiting/RetryConfirmWindow/Action")]
        Text retryActionText = null;
        [SceneObject("AssetBundleWaiting/DownloadConfirmWindow")]
        GameObject window = null;
        [SceneObject("AssetBundleWaiting/DownloadConfirmWindow/TitleText")]
        Text titleText = null;
        [SceneObject("AssetBundleWaiting/DownloadConfirmWindow/DescriptionText")]
        Text descriptionText = null;

        [SceneObject("AssetBundleWaiting/DownloadAndPlayConfirmWindow")]
        GameObject playWindow = null;
        [SceneObject("AssetBundleWaiting/DownloadAndPlayConfirmWindow/TitleText")]
        Text playTitleText = null;
        [SceneObject("AssetBundleWaiting/DownloadAndPlayConfirmWindow/DescriptionText")]
        Text playDescriptionText = null;

        [SceneObject("AssetBundleWaiting/StatusSelector/PlayButton")]
        Button playButton = null;

        /// <summary>
        /// Switches the waiting screen's layout by state name; the handlers below use Default,
        /// Android and IOS.
        /// </summary>
        [SceneObject("AssetBundleWaiting/StatusSelector")]
        StatusSelector selector = null;
        [SceneObject("AssetBundleWaiting/StatusSelector/TitleText")]
        Text progresstitleText = null;
        [SceneObject("AssetBundleWaiting/StatusSelector/TextComment")]
        Text progressCommentText = null;

        [SceneObject("AssetBundleWaiting/Contents/NotchSupport/ClassifyLogoGroup")]
        StateSelector_V3 classifyLogoGroupStateSelector = null;

        /// <summary>
        /// Starts true and is flipped only by the EnablePlayButton and DisablePlayButton messages;
        /// the Android download handler reads it when choosing progress texts.
        /// </summary>
        bool isEnabledPlayButton = true;
        #endregion // View

        #region Request / Message
        /// <summary>
        /// The request classes carry the size in bytes shown by the popup; SuccessRequestBase
        /// replies carry the handler's boolean result.
        /// </summary>
        public class DownloadConfirmRequest : SuccessRequestBase
        {
            public long DownloadSize;
        }

        public class RetryConfirmRequest : SuccessRequestBase
        {
            public string RetryMessage;
        }

        public class PlayWithDownloadingRequest : SuccessRequestBase
        {
            public long DownloadSize;
            /// <summary>
            /// Set by the handler to whether the player chose download-and-play rather than play
            /// only; the handler's reply result is always true.
            /// </summary>
            [Reply]
            public bool PlayWithDownloading;
        }

        public class DownloadRequest_iOS : SuccessRequestBase
        {
            public long DownloadSize;
        }

        public class DownloadRequest_Android : SuccessRequestBase
        {
            public long DownloadSize;
        }

        /// <summary>
        /// Dispatched with a country code to pick which classification logo the waiting screen
        /// shows.
        /// </summary>
        public class ShowClassifyLogoGroup : MessageBase
        {
            public string CountryCode;
        }


        /// <summary>
        /// Signals without payload that switch the StatusSelector between the logo layout and the
        /// platform progress layout.
        /// </summary>
        public class SwitchToLogo : MessageBase { }
        public class SwitchToProgress : MessageBase { }
        #endregion // Request / Message

        #region Utility
        /// <summary>
        /// Divides by 1024 until the value is below 1024 or the last unit is reached, then prints
        /// at most two decimals, e.g. 1536 gives 1.5 KB and 5242880 gives 5 MB.
        /// </summary>
        public static string FileSizeToText(long fileSize)
        {
            string[] digitUnits = { "B", "KB", "MB", "GB", "TB" };
            var size = (double)fileSize;
            int i = 0;
            // The unit bound keeps sizes of 1024 TB and more in TB instead of indexing past the
            // array; zero and negative sizes stay in B.
            while ((size >= 1024) && (i < digitUnits.Length - 1))
            {
                ++i;
                size = size / 1024;
            }
            return string.Format("{0:0.##} {1}", size, digitUnits[i]);
        }
        #endregion // Utility

        #region Request Handler
        [RequestHandler]
        IEnumerator RetryConfirmRequest_Handler(RetryConfirmRequest req)
        {
            retryWindow.SetActive(true);
            retryDescriptionText.CheckDefaultFont().text = req.RetryMessage;
            // The action text comes from a translation key, while the description shows the
            // caller's message as given.
            retryActionText.SetTextTranslator("Text/StartScene/DownloadConfirmWindow/RetryDescription");

            // Waits for the first AssistClick carrying either filter; the yielded object then
            // exposes the message that ended the wait.
            ChoreSignalMessages waitButtonMessages = WaitFor.Messages();
            waitButtonMessages.Kind<MVUIMessage.AssistClick>("RetryConfirmWindow/Confirm", HandlerPriority.Default);
            waitButtonMessages.Kind<MVUIMessage.AssistClick>("RetryConfirmWindow/Cancel", HandlerPriority.Default);
            yield return waitButtonMessages;

            // Only the Confirm filter counts as agreement, so Cancel replies false.
            bool confirm = waitButtonMessages.Message.Filter.Equals("RetryConfirmWindow/Confirm");
            retryWindow.SetActive(false);

            yield return Exit.ReplyResult(req, confirm);
        }

        [RequestHandler]
        IEnumerator DownloadAndPlayConfirmRequest_Handler(PlayWithDownloadingRequest req)
        {

            UnityEngine.Debug.Log("### DownloadAndPlayConfirmRequest_Handler");

            playWindow.SetActive(true);

            playTitleText.SetTextTranslator("Text/Download/DownloadAndPlayPopup/Title");
            playDescriptionText.SetTextTranslator("Text/Download/DownloadSize/Description", FileSizeToText(req.DownloadSize));

            ChoreSignalMessages waitButtonMessages = WaitFor.Messages();
            waitButtonMessages.Kind<MVUIMessage.AssistClick>("DownloadAndPlayConfirmWindow/DownloadAndPlay", HandlerPriority.Default);
            waitButtonMessages.Kind<MVUIMessage.AssistClick>("DownloadAndPlayConfirmWindow/Play", HandlerPriority.Default);
            yield return waitButtonMessages;

            // Either choice returns the waiting screen to its Default layout.
            selector.Set("Default");
            bool playWithDownloading = waitButtonMessages.Message.Filter.Equals("DownloadAndPlayConfirmWindow/DownloadAndPlay");
            req.PlayWithDownloading = playWithDownloading;

            playWindow.SetActive(false);

            
            // A Play_Start funnel report is dispatched whichever button was pressed.
            ReportFunnelMessage reportMessage = new ReportFunnelMessage();
            reportMessage.FunnelInfo = "Play_Start";
            reportMessage.Dispatch();


            // The reply is always true; the player's choice travels in PlayWithDownloading
            // instead.
            yield return Exit.ReplyResult(req, true);


        }

        [RequestHandler]
        IEnumerator DownloadConfirmRequest_Handler(DownloadConfirmRequest req)
        {
            UnityEngine.Debug.Log("### DownloadConfirmRequest_Handler");

            window.SetActive(true);

            titleText.SetTextTranslator("Text/Download/Request/Title");
            descriptionText.SetTextTranslator("Text/Download/DownloadSize/Description", FileSizeToText(req.DownloadSize));

            // Progress texts are filled before the wait, so the progress layout already shows the
            // size once it is selected.
            progresstitleText.SetTextTranslator("Text/Download/NowDownloading/Title");
            progressCommentText.SetTextTranslator("Text/Download/DownloadSize/Description", FileSizeToText(req.DownloadSize));

            ChoreSignalMessages waitButtonMessages = WaitFor.Messages();
            waitButtonMessages.Kind<MVUIMessage.AssistClick>("DownloadConfirmWindow/Confirm", HandlerPriority.Default);
            waitButtonMessages.Kind<MVUIMessage.AssistClick>("DownloadConfirmWindow/Cancel", HandlerPriority.Default);
            yield return waitButtonMessages;

            // The layout switches by platform after either button, so a cancel also leaves the
            // progress layout selected.
            if (UnityPlatform.IsForAndroid)
            {
                selector.Set("Android");
            }
            else if (UnityPlatform.IsForIOS)
            {
                selector.Set("IOS");
            }
            else
            {
                selector.Set("Default");
            }

            bool confirm = waitButtonMessages.Message.Filter.Equals("DownloadConfirmWindow/Confirm");
            // The popup is hidden on either outcome before replying.
            window.SetActive(false);

            yield return Exit.ReplyResult(req, confirm);
        }

        /// <summary>
        /// Serves DownloadRequest_iOS. It differs from the general confirm handler only in its
        /// progress title key and in always selecting the IOS layout.
        /// </summary>
        [RequestHandler]
        IEnumerator AdditionalDownloadRequest_Handler(DownloadRequest_iOS req)
        {
            UnityEngine.Debug.Log("### AdditionalDownloadRequest_Handler");

            window.SetActive(true);

            titleText.SetTextTranslator("Text/Download/Request/Title");
            descriptionText.SetTextTranslator("Text/Download/DownloadSize/Description", FileSizeToText(req.DownloadSize));

            progresstitleText.SetTextTranslator("Text/Download/AddDownload/Title_aos01");
            progressCommentText.SetTextTranslator("Text/Download/DownloadSize/Description", FileSizeToText(req.DownloadSize));

            ChoreSignalMessages waitButtonMessages = WaitFor.Messages();
            waitButtonMessages.Kind<MVUIMessage.AssistClick>("DownloadConfirmWindow/Confirm", HandlerPriority.Default);
            waitButtonMessages.Kind<MVUIMessage.AssistClick>("DownloadConfirmWindow/Cancel", HandlerPriority.Default);
            yield return waitButtonMessages;

            selector.Set("IOS");

            bool confirm = waitButtonMessages.Message.Filter.Equals("DownloadConfirmWindow/Confirm");
            window.SetActive(false);

            yield return Exit.ReplyResult(req, confirm);
        }


        [RequestHandler]
        IEnumerator AndroidDownloadRequest_Handler(DownloadRequest_Android req)
        {
            UnityEngine.Debug.Log("### AndroidDownloadRequest_Handler");

            window.SetActive(true);

            titleText.SetTextTranslator("Text/Download/Request/Title");
            // Uses the AddDownload description key for the popup, where the other confirm handlers
            // use the DownloadSize key.
            descriptionText.SetTextTranslator("Text/Download/AddDownload/Description", FileSizeToText(req.DownloadSize));

            ChoreSignalMessages waitButtonMessages = WaitFor.Messages();
            waitButtonMessages.Kind<MVUIMessage.AssistClick>("DownloadConfirmWindow/Confirm", HandlerPriority.Default);
            waitButtonMessages.Kind<MVUIMessage.AssistClick>("DownloadConfirmWindow/Cancel", HandlerPriority.Default);
            yield return waitButtonMessages;
            
            // The Android layout is selected whether or not the player confirmed.
            selector.Set("Android");

            bool confirm = waitButtonMessages.Message.Filter.Equals("DownloadConfirmWindow/Confirm");

            UnityEngine.Debug.Log("### AndroidDownloadRequest_Handler Confirm");
            // Progress texts are chosen after the click from the play-button flag. With play
            // enabled, the AddDownload title and description are used; otherwise the Title_aos01
            // title is paired with the plain size description.
            if (isEnabledPlayButton == true)
            {
                progresstitleText.SetTextTranslator("Text/Download/AddDownload/Title");
                progressCommentText.SetTextTranslator("Text/Download/AddDownload/Description", FileSizeToText(req.DownloadSize));
            }
            else
            {
                progresstitleText.SetTextTranslator("Text/Download/AddDownload/Title_aos01");
                progressCommentText.SetTextTranslator("Text/Download/DownloadSize/Description", FileSizeToText(req.DownloadSize));
            }

            window.SetActive(false);

            yield return Exit.ReplyResult(req, confirm);
        }
        #endregion // Request Handler

        #region Message Handler


        /// <summary>
        /// Maps KR and TW to their own logo states; any other code, including null, selects
        /// Default.
        /// </summary>
        [Handler]
        void OnRequestGetCountryCode(ShowClassifyLogoGroup msg)
        {
            switch (msg.CountryCode)
            {
                case "KR":
                    classifyLogoGroupStateSelector.Set("LogoKR");
                    break;
                case "TW":
                    classifyLogoGroupStateSelector.Set("LogoTW");
                    break;

                default:
                    classifyLogoGroupStateSelector.Set("Default");
                    break;
            }
            return;
        }

        [Handler]
        void OnEnablePlayButton(LoadingProgressController.EnablePlayButton msg)
        {
            UnityEngine.Debug.Log("### EnablePlayButton");
            isEnabledPlayButton = true;
            return;
        }

        [Handler]
        void OnDisablePlayButton(LoadingProgressController.DisablePlayButton msg)
        {
            UnityEngine.Debug.Log("### DisablePlayButton");
            isEnabledPlayButton = false;
            return;
        }

        [Handler]
        void OnHandle(SwitchToLogo msg)
        {
            // Only resets the layout; the play button's active state is left as it was.
            selector.Set("Default");
        }

        /// <summary>
        /// Shows the progress layout for the current platform; the play button is hidden on Android
        /// and iOS and shown only on other platforms.
        /// </summary>
        [Handler]
        void OnHandle(SwitchToProgress msg)
        {
            UnityEngine.Debug.Log("### SwitchToProgress");
            
            if (UnityPlatform.IsForAndroid)
            {
                selector.Set("Android");
                playButton.SetActive(false);
            }
            else if (UnityPlatform.IsForIOS)
            {
                selector.Set("IOS");
                playButton.SetActive(false);
            }
            else
            {
                selector.Set("Default");
                playButton.SetActive(true);
            }


        }
        #endregion // Message Handler
    }
}
