using UnityEngine;
using UnityEngine.Video;

namespace CientMV.Cutscene
{
	/// <summary>
	/// Manage VideoPlayer.
	/// </summary>
	[DisallowMultipleComponent]
	[RequireComponent(typeof(VideoPlayer))]
	public class ComicsVideoPlayerHelper : VideoPlayerHelper
	{
		void SkipComicsPage()
		{
			new ClientMV.OnGraphStartMessage().Dispatch("MoveToNextPage");
		}

		void Awake()
		{
			WhenNotEnoughSpace += SkipComicsPage;
			AwakeInternal();
		}

		void OnEnable()
		{
			new ClientMV.BackgroundDownloadIndicatorModule.VisibleIndicatorMessage() { Visible = false }.Dispatch();
		}
		void OnDisable()
		{
			new ClientMV.BackgroundDownloadIndicatorModule.VisibleIndicatorMessage() { Visible = true }.Dispatch();
		}

	}
}
