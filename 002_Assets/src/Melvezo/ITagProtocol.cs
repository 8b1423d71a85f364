namespace Melvezo
{
	/// <summary>
	/// 태그 프로토콜(메시지 타입 목록)을 표시합니다. AssemblyCatalog 가 구현 타입을 모읍니다.
	/// </summary>
	public interface ITagProtocol
	{
	}
}
