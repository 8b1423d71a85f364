using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ClientMV;
using IxmeZa;
using SELRINOR.Network;
using EvtaRel;

/// <summary>
/// 개발 환경용 입력을 처리하는 모듈.
/// </summary>
public class DevEnvironmentModule : Module
{
	[Injection]
	private AniGifModule aniGifModule;

	[DevCommand("AniGif")]
	[KeyBind(KeyCode.R)]
	private void ToggleRecord()
	{
		// Only Ctrl+R toggles recording. R alone does nothing.
		var isAltPressed = Input.GetKey(KeyCode.LeftControl);		// On Mac, it's 'Command'
		if (isAltPressed == false) { return; }

		// 카메라를 찾습니다.
		var camera = GameObjectEx.Find<Camera>("GameCamera");
		if (camera == null)
		{
			// 로그인 씬에서는 UI카메라를 캡쳐 원본 화면으로 지정한다.
			camera = GameObjectEx.Find<Camera>("UI Camera");
			if (camera == null)
			{
				Debug.LogError("No camera exists.");
				return;
			}
		}

		bool isRecording = aniGifModule.IsRecording;
		if (isRecording)
		{
			Debug.Log("AniGif: Stop Recording");
			aniGifModule.StopRecording(/* include capture frame */ true);
		}
		else
		{

			Debug.Log("AniGif: Start Recording");
			var options = new AniGifModule.Options();
			options.Quality = AniGifOptions.Quality;
			options.FrameRate = AniGifOptions.FrameRate;
			options.Repeat = AniGifOptions.Repeat;

			// In Area mode, margins are fractions of the screen. With all four at 0.1 on a
			// 1920x1080 screen, the output is 1536x864.
			if (AniGifOptions.CaptureMode == GifCaptureMode.Area)
			{
				options.Area = new RectF(
					AniGifOptions.MarginLeft,
					AniGifOptions.MarginTop,
					1.0f - AniGifOptions.MarginRight,
					1.0f - AniGifOptions.MarginBottom);
				float width = 1.0f - AniGifOptions.MarginLeft - AniGifOptions.MarginRight;
				float height = 1.0f - AniGifOptions.MarginTop - AniGifOptions.MarginBottom;
				options.Size.x = (int)(Screen.width * width);
				options.Size.y = (int)(Screen.height * height);
			}
			else
			{
				// If margins are not zero, sometimes an error occurs on some devices.
				// To avoid this, The margin must be scaled in proportion to the screen size.
				float marginLeftFactor = AniGifOptions.MarginLeft / Screen.width;
				float marginTopFactor= AniGifOptions.MarginTop / Screen.height;
				float marginRightFactor = AniGifOptions.MarginRight / Screen.width;
				float marginBottomFactor = AniGifOptions.MarginBottom / Screen.height;

				options.Area = new RectF(
					marginLeftFactor,
					marginTopFactor,
					1.0f - marginRightFactor,
					1.0f - marginBottomFactor);

				options.Size.x = (int)(Screen.width - AniGifOptions.MarginLeft - AniGifOptions.MarginRight);
				options.Size.y = (int)(Screen.height - AniGifOptions.MarginTop - AniGifOptions.MarginBottom);
			}

			// A non-zero ImageWidth or ImageHeight overrides the size computed above.
			if (AniGifOptions.ImageWidth != 0)
			{
				options.Size.x = AniGifOptions.ImageWidth;
			}

			if (AniGifOptions.ImageHeight != 0)
			{
				options.Size.y = AniGifOptions.ImageHeight;
			}

			// 캡쳐를 시작합니다.
			aniGifModule.StartRecording(camera, options);
		}
	}
}
