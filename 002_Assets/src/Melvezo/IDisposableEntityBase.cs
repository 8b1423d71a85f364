namespace Melvezo
{
	/// <summary>
	/// Initialize() 로 한 번 쓰는 엔티티(IDisposableEntity 들)의 바탕. EntitySystem 은 이 인터페이스로 목록을 만들지 않습니다.
	/// </summary>
	public interface IDisposableEntityBase : IEntityBase
	{
	}
}
