/*
 * Message types for the asset download flow: a request to queue files from a web source, progress
 * and per-file completion reports, and a final message listing the files that failed. Files in a
 * request form a set keyed only by path.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Melvezo;

namespace ClientMV
{
	public class AddAssetDownloadTask : MessageBase
	{
		public class TaskData : IEquatable<TaskData>
		{
			public readonly string Path;
			public long Size;
			public DownloadTaskPriority Priority;

			public TaskData(string path, long size, DownloadTaskPriority priority = DownloadTaskPriority.Default)
			{
				Path = path;
				Size = size;
				Priority = priority;
			}

			/// <summary>
			/// Hash and equality use Path only. Two entries with the same path but a different size
			/// or priority count as one, and changing Size or Priority inside a set keeps lookups
			/// valid.
			/// </summary>
			public override int GetHashCode() { return Path.GetHashCode(); }
			public bool Equals(TaskData obj) 
			{
				return obj != null && Path.Equals(obj.Path);
			}
		}

		public string SourceWebPath;
		public string DLCName = null;

		public HashSet<TaskData> DownloadFiles = new HashSet<TaskData>();

		public long TotalSize
		{
			// Summed again on every read; an empty set gives 0.
			get { return DownloadFiles.Aggregate(0L, (current, taskData) => current + taskData.Size); }
		}
	}

	public class AssetDownloaded : MessageBase
	{
		public string DownloadedAssetName;
		public int CurrentCount;
		public int TotalCount;
		public long CurrentSize;
		public long TotalSize;
	}

	public class AssetDownloadProgress : MessageBase
	{
		public string DownloadedAssetName;
		public int CurrentCount;
		public int TotalCount;
		public long CurrentSize;
		public long TotalSize;
		public long CurrentFileDownloadedSize;
		public long CurrentFileSize;
	}

	public class AllAssetDownloaded : SuccessMessageBase
	{
		public List<string> FailedFiles = new List<string>();
	}
}
