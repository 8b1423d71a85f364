using DrasaBex;
using Melvezo;

namespace ClientMV.Connect
{
	// 서버의 답에 실려 온 유저 도큐먼트의 변경(userPatch). ServerDataModule 이 받아 반영합니다.
	public class DocumentPatchReceived : MessageBase
	{
		public DocumentPatch Patch;
	}
}
