/*
 * Shows the entries of the logger's StorageLogOutput as lines in an IMGUI window with a fixed
 * position and size. DisplayKey toggles the window each frame in Update. The storage output is
 * looked up lazily while drawing and kept once found.
 */
using UnityEngine;

namespace Melvezo
{
	[AddComponentMenu("SUF/UI/OnGUILogView")]
	public class OnGUILogView : MonoBehaviour
	{
		public int LogWindowWidth = 200;

		public int LogWindowHeight = 100;
		public int TextHeight = 20;

		private const int LOG_WINDOW_ID = 1;
		public int LogWindowPosX = 0;
		public int LogWindowPosY = 0;
		public int WindowMargin = 6;
		public bool DisplayWindow = true;			// OnGUI에서 사용한다.
		public KeyCode DisplayKey = KeyCode.Slash;

		StorageLogOutput storage;

		void Awake()
		{
		}

		void Start()
		{
		}

		void Update()
		{
			if (Input.GetKeyDown(this.DisplayKey))
			{
				this.DisplayWindow = !this.DisplayWindow;
			}
		}

		void LateUpdate()
		{
		}

		void FixedUpdate()
		{
		}

		void OnGUI()
		{
			if (!this.DisplayWindow)
				return;

			// The window is skipped entirely when its width or height is zero or negative.
			if (0 < this.LogWindowWidth && 0 < this.LogWindowHeight)
			{
				Rect windowRect
					= new Rect(
						this.LogWindowPosX,
						this.LogWindowPosY,
						this.LogWindowWidth,
						this.LogWindowHeight
						);

				GUI.Window(LOG_WINDOW_ID, windowRect, LogWindow_Function, string.Empty);
			}
		}

		void OnDestroy()
		{
		}

		void LogWindow_Function(int id)
		{
			// Retried on every draw until the logger has a StorageLogOutput.
			if (this.storage == null)
			{
				this.storage = GameSystem.Logger.FindOutput<StorageLogOutput>();
				if (this.storage == null)
					return;
			}

			// Example: height 100 and margin 6 leave 88 pixels; with TextHeight 20, count is 4
			// lines.
			int textRegion = this.LogWindowHeight - this.WindowMargin * 2;
			// count는 항상 1이상이어야 한다.
			int count = textRegion / this.TextHeight;
			// Nothing is drawn when the text region is shorter than one line.
			if (count <= 0)
				return;

			for (int i = 0; i < count && i < this.storage.Entries.Count; ++i)
			{
				var entry = this.storage.Entries.GetLatestLine(i);

				// Entry i sits i+1 line heights above the bottom margin. Example: height 100,
				// margin 6, TextHeight 20 gives y 74 for i=0 and 54 for i=1.
				int lineWindowPosY = this.LogWindowHeight - this.WindowMargin - this.TextHeight * (i + 1);
				Rect windowRect = new Rect(
					this.WindowMargin,
					lineWindowPosY,
					this.LogWindowWidth - this.WindowMargin * 2,
					this.TextHeight
					);

				GUI.Label(windowRect, entry.Log);
			}
		}
	}
}
