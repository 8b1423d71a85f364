namespace Melvezo
{
	/// <summary>
	/// Setup() 으로 다시 쓰는 엔티티(IResettableEntity 들)의 바탕. EntitySystem 은 이 인터페이스로 목록을 만들지 않습니다.
	/// </summary>
	public interface IResettableEntityBase : IEntityBase
	{
	}
}
