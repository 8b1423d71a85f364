/*
 * Sends messages from an owner component to a Dispatcher: the one given by a NodeForwardComponent
 * on the owner's GameObject when present, otherwise GameSystem.Dispatcher. Setup must be called
 * first. Until then, dispatches log an error and go to the global dispatcher. The component lookup
 * is cached once per Setup.
 */
using UnityEngine;

namespace Melvezo
{
	/////////////////////////////////////////////////////////////////////////
	/// class NodeForwarder
	/////////////////////////////////////////////////////////////////////////

	public class NodeForwarder
	{
		public bool IsInitialized { get { return this.owner != null; } }

		public void Setup(Component owner_)
		{
			this.owner = owner_;
			this.isCached = false;
		}

		public bool Dispatch(object receiver, MessageBase msg, object filter)
		{
			return this.GetDispatcher().Dispatch(receiver, msg, filter);
		}

		public Transform GetTargetNode(bool useCached = true)
		{
			// dispatcher 쿼리 시 forwardCompo가 캐싱되기 때문에 쿼리해준다.
			this.GetDispatcher();
			// Returns null when the owner has no NodeForwardComponent, even though dispatch then
			// goes to GameSystem.Dispatcher.
			return (this.forwardCompo == null) ? null : this.forwardCompo.GetTargetNode(useCached);
		}

		private Dispatcher GetDispatcher()
		{
			if (!this.IsInitialized)
			{
				Debug.LogError("NodeForwarder.GetDispatcher(): Not setuped. Invoke Setup() before use.");
				return GameSystem.Dispatcher;
			}

			if (!this.isCached)
			{
				this.forwardCompo = this.owner.GetComponent<NodeForwardComponent>();
				if (this.forwardCompo != null)
				{
					this.dispatcher = this.forwardCompo.GetDispatcher(useCached: true);
				}
				else
				{
					this.dispatcher = GameSystem.Dispatcher;
				}

				this.isCached = true;
			}

			// Re-read on every call, so a ToLocal change on the component, which clears that
			// component's cache, still takes effect after this forwarder has cached the component.
			if (this.forwardCompo != null)
			{
				this.dispatcher = this.forwardCompo.GetDispatcher(useCached: true);
			}

			return this.dispatcher;
		}

		// state
		private Component owner;
		private bool isCached;
		private NodeForwardComponent forwardCompo;
		private Dispatcher dispatcher;
	}
}
