using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Melvezo;
using static Melvezo.HttpModule;
using UnityEngine;

namespace ClientMV
{
    public class AssetDownloaderHandler : MonoBehaviour
    {
        private string localizeStringDict;

        public AssetDownloaderHandler()
        { }

        private AssetDownloaded assetDownloadedMessage = new AssetDownloaded();
        private AssetDownloadProgress assetDownloadProgressMessage = new AssetDownloadProgress();
        private AllAssetDownloaded allAssetDownloadedMessage = new AllAssetDownloaded();

#if UNITY_ANDROID && !UNITY_EDITOR
        public void PrepareNotificationString()
        {
            localizeStringDict = $"Text/Push/AssetDownload/NotificationChannelProgress|{Data.DB.LocalizationDataRepository.TranslateText("Text/Push/AssetDownload/NotificationChannelProgress")}\n"
                               + $"Text/Push/AssetDownload/NotificationChannelComplete|{Data.DB.LocalizationDataRepository.TranslateText("Text/Push/AssetDownload/NotificationChannelComplete")}\n"
                               + $"Text/Push/AssetDownload/ContentName|{Data.DB.LocalizationDataRepository.TranslateText("Text/Push/AssetDownload/ContentName")}\n"
                               + $"Text/Push/AssetDownload/DownloadComplete|{Data.DB.LocalizationDataRepository.TranslateText("Text/Push/AssetDownload/DownloadComplete")}\n"
                               + $"Text/Push/AssetDownload/DownloadFailed|{Data.DB.LocalizationDataRepository.TranslateText("Text/Push/AssetDownload/DownloadFailed")}\n"
                               + $"Text/Push/AssetDownload/DownloadProgress|{Data.DB.LocalizationDataRepository.TranslateText("Text/Push/AssetDownload/DownloadProgress")}";

            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("CallNativeMakeLocalizeStringTable", localizeStringDict);
        }


        public void AddAssetDownloadTask(AddAssetDownloadTask message)
        {
            if (localizeStringDict.IsNullOrEmpty())
            {
                PrepareNotificationString();
            }

            string webPath = message.SourceWebPath;
            string localPath = Melvezo.UnityPath.PlatformCombine(Melvezo.PathEx.Combine(Application.persistentDataPath, "DLC"), message.DLCName);
            string downloadFiles = message.DownloadFiles.Aggregate(string.Empty, (current, taskData) =>
            {
                if (taskData.Path.IsNullOrEmpty())
                    return current;

                return current + taskData.Path + "|" + taskData.Size + "|" + (int)taskData.Priority + "\n";
            });

            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            currentActivity.Call("CallNativeDownloadAssetBundle", webPath, localPath, downloadFiles, message.TotalSize);
        }
#else
        // no native notification channel off Android
        public void PrepareNotificationString()
        {
        }

        public void AddAssetDownloadTask(AddAssetDownloadTask message)
        {
            StartCoroutine(DownloadForWindow(message));
        }
#endif

        IEnumerator DownloadForWindow(AddAssetDownloadTask message)
        {
            long totalSize = message.TotalSize;
            int totalCount = message.DownloadFiles.Count;
            int downloadedFileCount = 0;
            long downloadedFileSize = 0;
            string webPath = message.SourceWebPath;
            string localPath = Melvezo.UnityPath.PlatformCombine(Melvezo.PathEx.Combine(Application.persistentDataPath, "DLC"), message.DLCName);

            // 내부에서 알아서 초기화를 수행합니다.
            DownloadRequest req = new DownloadRequest();
            req.OnProgress = (request, downloaded, fileSize) =>
            {
                assetDownloadProgressMessage.CurrentFileDownloadedSize = downloaded;
                assetDownloadProgressMessage.CurrentFileSize = fileSize;
                assetDownloadProgressMessage.CurrentSize = downloadedFileSize + downloaded;

                assetDownloadProgressMessage.Dispatch();
            };

            assetDownloadedMessage.TotalSize = totalSize;
            assetDownloadedMessage.TotalCount = totalCount;

            StringBuilder errors = new StringBuilder();

            var files = message.DownloadFiles.ToList();
            for (int i = 0; i < files.Count; i++)
            {
                var fileData = files[i];

                // 크기에 비례해서 타임아웃을 정한다. 최소 60초.
                req.TimeoutSecond = Mathf.Max(60, (int)(fileData.Size / (30 * 1024)));

                // 넘기는 데이터가 조금씩 다릅니다.
                req.LocalPath = PathEx.Combine(localPath, fileData.Path);
                req.WebPath = PathEx.Combine(webPath, fileData.Path);

                // Callback을 통해 다운로드가 시작되고 끝납니다.
                yield return WaitFor.Reply(req);

                if (req.Success == false)
                {
                    errors.Append(fileData.Path).Append('\n');
                    Debug.LogErrorFormat("Can't download {0}. retry.", req.WebPath);
                    continue;
                }

                if (req.Size != fileData.Size)
                {
                    errors.Append(fileData.Path).Append('\n');
                    Debug.LogErrorFormat("Download file size mismatch {0}. retry.", req.WebPath);
                    continue;
                }

                // 성공하면 다음걸 시도합니다.
                IOSDeviceEx.SetNoBackupFlag(req.LocalPath);

                downloadedFileSize += req.Size;
                downloadedFileCount++;

                assetDownloadedMessage.CurrentSize = downloadedFileSize;
                assetDownloadedMessage.CurrentCount = downloadedFileCount;
                assetDownloadedMessage.DownloadedAssetName = fileData.Path;
                assetDownloadedMessage.Dispatch(fileData.Path);
            }

            string errorFiles = errors.ToString().TrimEnd();

            allAssetDownloadedMessage.FailedFiles.Clear();
            if (!errorFiles.IsNullOrEmpty())
            {
                allAssetDownloadedMessage.FailedFiles.AddRange(errorFiles.Split('\n'));
            }

            allAssetDownloadedMessage.DispatchResult(allAssetDownloadedMessage.FailedFiles.IsEmpty());
        }

        private void OnFileDownloaded(string msg) // DLL에서 넘어오는 데이터라 데이터 판단을 함
        {
            string[] splitMsg = msg.Split(Melvezo.Separator.BAR_SEPARATORS);
            if (splitMsg.Length != 7)
            {
                Debug.LogError("ABDown : OnFileDownloaded - 값 형식이 맞지 않습니다");
            }

            assetDownloadedMessage.DownloadedAssetName = splitMsg[0];
            assetDownloadedMessage.CurrentCount = splitMsg[1].ToInt();
            assetDownloadedMessage.TotalCount = splitMsg[2].ToInt(int.MaxValue);
            assetDownloadedMessage.CurrentSize = splitMsg[5].ToLong();
            assetDownloadedMessage.TotalSize = splitMsg[6].ToLong();
            assetDownloadedMessage.Dispatch(assetDownloadedMessage.DownloadedAssetName);
        }

        private void OnFileDownloadProgress(string msg)
        {
            string[] splitMsg = msg.Split(Melvezo.Separator.BAR_SEPARATORS);
            if (splitMsg.Length != 7)
            {
                Debug.LogError("ABDown : OnFileDownloadProgress - 값 형식이 맞지 않습니다");
            }

            assetDownloadProgressMessage.DownloadedAssetName = splitMsg[0];
            assetDownloadProgressMessage.CurrentCount = splitMsg[1].ToInt();
            assetDownloadProgressMessage.TotalCount = splitMsg[2].ToInt(int.MaxValue);
            assetDownloadProgressMessage.CurrentFileDownloadedSize = splitMsg[3].ToLong();
            assetDownloadProgressMessage.CurrentFileSize = splitMsg[4].ToLong();
            assetDownloadProgressMessage.CurrentSize = splitMsg[5].ToLong();
            assetDownloadProgressMessage.TotalSize = splitMsg[6].ToLong();

            assetDownloadProgressMessage.Dispatch();
        }

        private void OnFinishAllDownloadTask(string msg)
        {
            var isSuccess = !msg.StartsWith("error");

            allAssetDownloadedMessage.FailedFiles.Clear();
            if (!isSuccess)
            {
                var errors = msg.RemovePrefix("error\n").Split('\n');
                allAssetDownloadedMessage.FailedFiles.AddRange(errors);
            }
            allAssetDownloadedMessage.DispatchResult(isSuccess);
        }

        public void SetApplicationPause(bool pause)
        {
#if UNITY_ANDROID && !UNITY_EDITOR
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("CallNativeSetPause", pause ? 1 : 0);
#endif
        }
    }
}
