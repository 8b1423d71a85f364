using System.Collections.Generic;
using DrasaBex;
using Melvezo;

namespace ClientMV.Connect
{
	// 서버가 로그인 후(그리고 다시 맞출 때) 보내는 도큐먼트 전체. ServerDataModule 이 받아 반영합니다.
	public class DocumentResyncReceived : MessageBase
	{
		public long DocId;
		public List<DocumentTableResync> Tables;
	}
}
