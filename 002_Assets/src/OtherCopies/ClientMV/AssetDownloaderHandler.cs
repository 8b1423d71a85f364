/*
 * Bridges asset bundle downloads between the game and an Android activity. Requests are flattened
 * into text and handed to the activity through JNI. The activity reports back with bar-separated
 * strings to the three handler methods, which copy the values into shared message objects and
 * dispatch them. Before the first request, a key-to-translation table for download notifications
 * is pushed to the activity. A coroutine performs the same downloads through the HTTP module one
 * file at a time and fills the same message objects, so listeners see the same events on either
 * path.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using Melvezo;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ClientMV
{
	public partial class AssetDownloaderHandler : MonoBehaviour
	{
		/// <summary>
		/// 안드로이드 네이티브 라이브러리에게 Asset 다운로드를 요청하는 함수
		/// </summary>
		/// <param name="message"></param>
		public void AddAssetDownloadTask(AddAssetDownloadTask message)
		{
			// The notification text table is sent only while the cached string is still empty, so
			// it goes out with the first request and the native side has localized notification
			// texts before any progress arrives.
			if (string.IsNullOrEmpty(localizeStringDict))
			{
				PrepareNotificationString();
			}
			string webPath = message.SourceWebPath;
			// Files land under persistentDataPath/DLC/<DLCName>, and the coroutine builds the same
			// root, so both paths write to one place.
			string localPath = UnityPath.PlatformCombine(Application.persistentDataPath.Combine("DLC"), message.DLCName);

			// Each file with a non-empty path becomes one line "path|size|priority\n", with the
			// priority as its integer value; for example a.bundle of 2048 bytes with priority 1
			// gives "a.bundle|2048|1\n". Entries with empty paths are dropped from the list.
			string fileList = Enumerable.Aggregate(message.DownloadFiles, "",
				(current, taskData) => taskData.Path.IsNullOrEmpty() == false
					? $"{current}{taskData.Path}|{taskData.Size.ToString()}|{((int) taskData.Priority).ToString()}\n"
					: current);
			// The current Unity activity is looked up on each call and receives the web root,
			// local root, file list and total size.
			AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity =
				unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
			currentActivity.Call("CallNativeDownloadAssetBundle", webPath, localPath, fileList, message.TotalSize);
		}

		public void PrepareNotificationString()
		{
			// Each line is "key|translated text", and lines are joined with '\n'. The table covers
			// the two channel names, the content name, and the complete, failed and progress
			// texts.
			localizeStringDict = $"Text/Push/AssetDownload/NotificationChannelProgress|{"Text/Push/AssetDownload/NotificationChannelProgress".TranslateText()}\nText/Push/AssetDownload/NotificationChannelComplete|{"Text/Push/AssetDownload/NotificationChannelComplete".TranslateText()}\nText/Push/AssetDownload/ContentName|{"Text/Push/AssetDownload/ContentName".TranslateText()}\nText/Push/AssetDownload/DownloadComplete|{"Text/Push/AssetDownload/DownloadComplete".TranslateText()}\nText/Push/AssetDownload/DownloadFailed|{"Text/Push/AssetDownload/DownloadFailed".TranslateText()}\nText/Push/AssetDownload/DownloadProgress|{"Text/Push/AssetDownload/DownloadProgress".TranslateText()}";
			AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
			currentActivity.Call("CallNativeMakeLocalizeStringTable", localizeStringDict);
		}

		/// <summary>
		/// Window에서 테스트를 위헤 만든 코루틴
		/// </summary>
		/// <param name="message"></param>
		/// <returns></returns>
		IEnumerator DownloadForWindow(AddAssetDownloadTask message)
		{
			long totalSize = message.TotalSize;
			int totalCount = message.DownloadFiles.Count;
			int downloadedFileCount = 0;
			long downloadedFileSize = 0;
			string webPath = message.SourceWebPath;
			string localPath = UnityPath.PlatformCombine(Application.persistentDataPath.Combine("DLC"), message.DLCName);

			var req = new Melvezo.HttpModule.DownloadRequest();
			// Progress for the running file is reported as the bytes finished in earlier files
			// plus the bytes of this file so far; for example, 5000 bytes done before and 200 of
			// the current file gives a CurrentSize of 5200.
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
			for (int i = 0; i < files.Count; ++i)
			{
				var fileData = files[i];
				// The timeout grows by one second per 30720 bytes and never drops below 60
				// seconds: a 3,072,000-byte file gets 100 seconds, and a 1,048,576-byte file gets
				// 60.
				req.TimeoutSecond = Mathf.Max(60, (int) (fileData.Size / 30720));
				req.LocalPath = localPath.Combine(fileData.Path);
				req.WebPath = webPath.Combine(fileData.Path);
				// Files are fetched strictly one after another, since the single request object is
				// reused for every file.
				yield return WaitFor.Reply(req);
				// A failed or size-mismatched file is recorded and skipped, and the loop moves on
				// without counting it.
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

				// Only files that passed both checks are marked no-backup and counted toward
				// CurrentSize and CurrentCount.
				req.LocalPath.SetNoBackupFlag();

				downloadedFileSize += req.Size;
				assetDownloadedMessage.CurrentSize = downloadedFileSize;
				assetDownloadedMessage.CurrentCount = ++downloadedFileCount;
				assetDownloadedMessage.DownloadedAssetName = fileData.Path;
				assetDownloadedMessage.Dispatch(fileData.Path);
			}

			// Failed paths were collected one per line. Trimming removes the final newline so the
			// split yields no empty entry, and the result counts as success only when the list
			// stays empty.
			var errorMsg = errors.ToString().TrimEnd();
			allAssetDownloadedMessage.FailedFiles.Clear();
			if (errorMsg.IsNullOrEmpty() == false)
				allAssetDownloadedMessage.FailedFiles.AddRange(errorMsg.Split('\n'));
			allAssetDownloadedMessage.DispatchResult(ListExtMethod.IsEmpty(allAssetDownloadedMessage.FailedFiles));
		}

		/// <summary>
		/// 서버에서 한 파일의 다운로드가 끝났을 때의 응답 핸들러
		/// </summary>
		/// <param name="msg"></param>
		void OnFileDownloaded(string msg)
		{
			//현재 파일이름 현재 파일
			var datas = msg.Split(Separator.BAR_SEPARATORS);
			// Fields by index are: 0 file name, 1 files done, 2 file count, 5 bytes done overall,
			// and 6 total bytes. Fields 3 and 4, the per-file sizes, are read only by the progress
			// handler.
			if (datas.Length != 7)
			{
				Debug.LogError("ABDown : OnFileDownloaded - 값 형식이 맞지 않습니다");
			}

			assetDownloadedMessage.DownloadedAssetName = datas[0];
			assetDownloadedMessage.CurrentCount = datas[1].ToInt();
			assetDownloadedMessage.TotalCount = datas[2].ToInt(int.MaxValue);
			assetDownloadedMessage.CurrentSize = datas[5].ToLong();
			assetDownloadedMessage.TotalSize = datas[6].ToLong();
			assetDownloadedMessage.Dispatch(assetDownloadedMessage.DownloadedAssetName);
		}

		/// <summary>
		/// 다운로드가 진행되고 있을 때 진행 상황을 알려주는 응답 핸들러
		/// </summary>
		/// <param name="msg"></param>
		void OnFileDownloadProgress(string msg)
		{
			var datas = msg.Split(Separator.BAR_SEPARATORS);
			if (datas.Length != 7)
			{
				Debug.LogError("ABDown : OnFileDownloadProgress - 값 형식이 맞지 않습니다");
			}


			// Uses the same seven-field layout as OnFileDownloaded, including the per-file
			// downloaded and total bytes.
			assetDownloadProgressMessage.DownloadedAssetName = datas[0];
			assetDownloadProgressMessage.CurrentCount = datas[1].ToInt();
			assetDownloadProgressMessage.TotalCount = datas[2].ToInt(int.MaxValue);
			assetDownloadProgressMessage.CurrentFileDownloadedSize = datas[3].ToLong();
			assetDownloadProgressMessage.CurrentFileSize = datas[4].ToLong();
			assetDownloadProgressMessage.CurrentSize = datas[5].ToLong();
			assetDownloadProgressMessage.TotalSize = datas[6].ToLong();
			assetDownloadProgressMessage.Dispatch();
		}

		/// <summary>
		/// 전부 다운로드가 끝났을 때 알려주는 응답 핸들러
		/// </summary>
		/// <param name="msg"></param>
		void OnFinishAllDownloadTask(string msg)
		{
			// Any message not starting with "error" counts as success with an empty failure list.
			// An error message carries the failed file names one per line after its first line.
			var success = msg.StartsWith("error") == false;
			allAssetDownloadedMessage.FailedFiles.Clear();
			if (success == false)
			{
				//error 글자를 지우고 실패한 파일명 목록만 알려준다
				var failedFileList = msg.RemovePrefix("error\n").Split('\n');
				allAssetDownloadedMessage.FailedFiles.AddRange(failedFileList);
			}

			allAssetDownloadedMessage.DispatchResult(success);
		}

		public void SetApplicationPause(bool pause)
		{
			AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");

			// The pause flag crosses to native code as 1 or 0 rather than as a boolean.
			currentActivity.Call("CallNativeSetPause", pause ? 1 : 0);
		}
	}
}
