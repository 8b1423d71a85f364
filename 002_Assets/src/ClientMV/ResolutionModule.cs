using Melvezo;
using UnityEngine;

namespace ClientMV
{
	/// <summary>
	/// 화면 해상도. 앱이 시작할 때의 기기 해상도를 기억하고, 화면 크기가 바뀌면 CompletedChangeResolution 을 보냅니다.
	/// </summary>
	public class ResolutionModule : Module
	{
		/// <summary> 화면 크기가 바뀌었습니다 </summary>
		public class CompletedChangeResolution : MessageBase
		{
			public int Width;
			public int Height;
		}

		/// <summary> 화면 키보드의 높이(보이지 않으면 0) </summary>
		public class GetKeyboardHeight : QueryBase
		{
			[QueryReply] public float Height;
		}

		public static int DeviceWidth { get; private set; }
		public static int DeviceHeight { get; private set; }

		private int width;
		private int height;

		/// <summary> 기기 해상도를 처음 한 번 기억합니다(스플래시에서 부릅니다) </summary>
		public static void StaticInit()
		{
			if (DeviceWidth > 0)
			{
				return;
			}

			DeviceWidth = Screen.width;
			DeviceHeight = Screen.height;
		}

		public override void OnRegistered()
		{
			StaticInit();
			width = Screen.width;
			height = Screen.height;
		}

		public override void Update()
		{
			if (Screen.width == width && Screen.height == height)
			{
				return;
			}

			width = Screen.width;
			height = Screen.height;
			new CompletedChangeResolution { Width = width, Height = height }.Dispatch();
		}

		[Handler]
		private bool OnHandle(GetKeyboardHeight query)
		{
			query.Height = TouchScreenKeyboard.visible ? TouchScreenKeyboard.area.height : 0f;
			return true;
		}
	}
}
