namespace Melvezo
{
	/// <summary>
	/// GameSystem 의 런타임 어셈블리 부분: 실행 중에 다시 빌드해 읽는 스크립트 DLL (RuntimeScript 가 여기서 메서드를 찾습니다).
	/// </summary>
	public static partial class GameSystem
	{
		public static readonly RuntimeAssembly RuntimeAssembly = new RuntimeAssembly();
	}
}
