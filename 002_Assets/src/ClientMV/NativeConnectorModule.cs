/*
 * Module that connects the game to the native downloader and device information components on a
 * NativeConnector GameObject; it finds that object by name, or creates it and keeps it across
 * scene loads. AddAssetDownloadTask messages are merged by source path plus DLC name, handed to
 * the downloader in LastUpdate, and then cleared, so all requests in one frame reach the native
 * side as one task per key. Device queries are answered only on Android and iOS builds; on any
 * other platform the handler returns false. Language changes refresh the downloader's notification
 * strings, and focus changes are passed on as the inverse pause flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Melvezo;
using static Melvezo.InitialExecution;
using ClientMV.Localization;

namespace ClientMV
{
	class NativeConnectorModule : Module
	{
		GameObject nativeConnectorObject;
		AssetDownloaderHandler downloaderHandler;
		DeviceInformationHandler deviceInformationHandler;
		Dictionary<string, AddAssetDownloadTask> addedAssetDownloadTasks;

		bool usePlugInDownloader = true;

		public override void OnRegistered()
		{
			base.OnRegistered();
			Init();
		}

		void Init()
		{
			nativeConnectorObject = GameObjectEx.Find("NativeConnector");

			if (nativeConnectorObject == null)
			{
				nativeConnectorObject = new GameObject("NativeConnector");
				GameObject.DontDestroyOnLoad( nativeConnectorObject );
			}

			addedAssetDownloadTasks = new Dictionary<string, AddAssetDownloadTask>();

			ConnectNativeHandler();
		}

		void ConnectNativeHandler()
		{
			downloaderHandler = nativeConnectorObject.GetOrAddComponent<AssetDownloaderHandler>();
			deviceInformationHandler = nativeConnectorObject.GetOrAddComponent<DeviceInformationHandler>();
			// The native downloader starts in the unpaused state.
			downloaderHandler.SetApplicationPause( false );
		}

		public override void LastUpdate()
		{
			base.LastUpdate();

			if (addedAssetDownloadTasks.Count > 0)
			{
				// Hands over every buffered task, one per key, and then clears the buffer so
				// nothing is sent twice.
				foreach (var firstAddedAssetDownloadTask in addedAssetDownloadTasks)
				{
					downloaderHandler.AddAssetDownloadTask(firstAddedAssetDownloadTask.Value);
				}
				addedAssetDownloadTasks.Clear();
			}
		}

		public bool UsePlugInDownloader
		{
			get { return usePlugInDownloader; }
			set { usePlugInDownloader = value; }
		}

		[Handler]
		bool Handler(GetDeviceUsableStorageByteSize query)
		{
			// On other platforms the query stays unanswered (false), and DeviceFreeSpaceSize keeps
			// its default.
			if (UnityPlatform.IsForAndroid == false && UnityPlatform.IsForIOS == false) return false;

			query.DeviceFreeSpaceSize = deviceInformationHandler.GetAvailableStorageByteSize(query.IsExternalStorage);
			return true;
		}

		[Handler]
		bool Handler(GetDeviceAvailableMemoryByteSize query)
		{
			if (UnityPlatform.IsForAndroid == false && UnityPlatform.IsForIOS == false) return false;

			query.DeviceAvailableMemoryByteSize = deviceInformationHandler.GetAvailableMemoryByteSize();
			return true;
		}

		[Handler]
		bool Handler(GetDeviceTotalMemoryByteSize query)
		{
			if (UnityPlatform.IsForAndroid == false && UnityPlatform.IsForIOS == false) return false;

			query.DeviceTotalMemoryByteSize = deviceInformationHandler.GetTotalMemoryByteSize();
			return true;
		}

		[Handler]
		void Handler(AddAssetDownloadTask message)
		{
			// The key is a plain concatenation; a null DLCName adds nothing, so "path" + null
			// gives the same key as "path" alone.
			var taskKey = message.SourceWebPath + message.DLCName;
			Debug.Log("DLSService - [Handler]AddAssetDownloadTask");
			if (addedAssetDownloadTasks.ContainsKey(taskKey))
			{
				// Merging looks up each new file by path in a snapshot of the stored set. A known
				// file takes the new size only together with a higher priority; a new path is
				// added to the set.
				var savedFiles = addedAssetDownloadTasks[taskKey].DownloadFiles.ToArray();
				foreach (var newFile in message.DownloadFiles)
				{
					var savedFile = Array.Find(savedFiles, (x) => x.Path == newFile.Path);
					
					if (savedFile != null)
					{
						// Priorities are compared as enum values, so a request with an equal or
						// lower priority leaves both the stored priority and the stored size
						// unchanged.
						if (savedFile.Priority < newFile.Priority)
						{
							savedFile.Priority = newFile.Priority;
							savedFile.Size = newFile.Size;
						}						
					}
					else
					{
						addedAssetDownloadTasks[taskKey].DownloadFiles.Add(newFile);
					}
				}			
			}
			else
			{
				// The first message for a key is stored as it is, so later merges change that
				// message's own DownloadFiles set.
				addedAssetDownloadTasks[taskKey] = message;
			}
		}

		[Handler]
		void Handler(ChangeLanguageMessage message)
		{
			// Skips the refresh when no downloader handler has been attached yet.
			if (downloaderHandler != null)
			{
				downloaderHandler.PrepareNotificationString();
			}
		}

		[Handler]
		void Handler(Focused msg)
		{
			// Logic 쪽에서는 반대로 사용하고 있지만 Native의 표현은 Focused의 의미로 사용하게되어 있음.
			downloaderHandler.SetApplicationPause(!msg.Focus);
		}
	}
}
