namespace ClientMV.Data
{
	// 서버 상수 한 줄 (키, 값). 값은 문자열로 두고 쓰는 쪽이 ToInt 등으로 바꿉니다.
	public class ServerConstatntData
	{
		public string Key;
		public string Value;
	}
}
