namespace Melvezo
{
	// DispatcherNodeComponent 의 상태: 이 노드의 디스패처 (처음 쓸 때 Initialize).
	public partial class DispatcherNodeComponent
	{
		private readonly Dispatcher dispatcher = new Dispatcher();
		/// <summary>
		/// Set once the dispatcher has been initialized, so later uses skip that step.
		/// </summary>
		private bool isInitialized;
	}
}
