namespace Melvezo
{
	/// <summary>
	/// 핸들러를 어떻게 등록하는지: 우선순위(낮은 것이 먼저), 코루틴 실행 방식, 받는 디스패치 종류, 한 번 받고 해제되는지.
	/// </summary>
	public class HandlerDesc
	{
		public HandlerPriority Priority;
		public ChoreScheme Scheme;
		public DispatchKind Kind;
		public bool Once;

		public HandlerDesc(HandlerPriority priority = HandlerPriority.Default, ChoreScheme scheme = ChoreScheme.Default, DispatchKind kind = DispatchKind.Dispatch, bool once = false)
		{
			Priority = priority;
			Scheme = scheme;
			Kind = kind;
			Once = once;
		}
	}
}
