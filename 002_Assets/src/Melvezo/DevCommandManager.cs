using System;

namespace Melvezo
{
	/// <summary>
	/// [DevCommand] 메서드 목록을 에디터 명령 채널(EditorCommandProtocol)과 주고받는 메시지들.
	/// </summary>
	public class DevCommandManager
	{
		// 명령 목록을 다시 보내 달라는 요청. 답은 CommandAdded 들.
		[Serializable]
		public class RefreshCall : MessageBase
		{
		}

		[Serializable]
		public class CommandAdded : MessageBase
		{
			public string Group;
			public string Name;
		}

		[Serializable]
		public class CommandRemoved : MessageBase
		{
			public string Group;
			public string Name;
		}

		[Serializable]
		public class ExecuteCommandLineCall : MessageBase
		{
			public string CommandLine;
		}

		// 기기에서 만든 파일(스크린샷 등)을 에디터 쪽에 저장합니다.
		[Serializable]
		public class SaveFileCall : MessageBase
		{
			public string Category;
			public string Filename;
			public byte[] Data;
		}
	}
}
