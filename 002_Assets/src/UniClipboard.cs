using UnityEngine;
using UnityEngine.Networking;

public class UniClipboard {
	static IBoard _board;
	public UniClipboard () {}
	static IBoard board {
		get {
			if (_board == null) {
				#if UNITY_EDITOR
				_board = new EditorBoard();
				#elif UNITY_ANDROID
				_board = new AndroidBoard();
				#endif
			}
			return _board;
		}
	}
	public static void SetText(string str) {
		board.SetText(str);
	}
	public static string GetText() {
		return board.GetText();
	}
}

interface IBoard {
	void SetText(string str);
	string GetText();
}

class EditorBoard : IBoard {
	public EditorBoard() {}
	public void SetText(string str) {
		GUIUtility.systemCopyBuffer = str;
	}
	public string GetText() {
		return GUIUtility.systemCopyBuffer;
	}
}

class AndroidBoard : IBoard {
	AndroidJavaClass cb = new AndroidJavaClass("jp.ne.donuts.uniclipboard.Clipboard");
	public AndroidBoard() {}
	public void SetText(string str) {
		cb.CallStatic("setText", str);
	}
	public string GetText() {
		return cb.CallStatic<string>("getText");
	}
}
