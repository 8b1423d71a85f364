/*
 * Wraps an Action<T> whose Handle passes itself and the message to the dispatcher thread pool; the
 * explicit IThreadedHandler.Handle casts the message to T and runs the action.
 */
using System;

namespace Melvezo
{
	public class ThreadedHandler<T> : HandlerBase,  IThreadedHandler where T : MessageCore
	{
		private Action<T> handler;

		public ThreadedHandler()
		{
		}

		public override bool Setup(Delegate dg, HandlerDesc desc)
		{			
			this.DelegateInfo = new DelegateInfo(dg);

			Desc = desc;
			WillBeUnregistered = false;

			handler = dg as Action<T>;

			// False when dg cannot be cast to Action<T>.
			return handler != null;
		}

		public override bool Handle(object msg)
		{
			GameSystem.DispatcherThreadPool.Handle(this, msg);
			return false;
		}

		public override string Dump()
		{
			return handler.Method.DumpString() + " / " + Desc.Priority + " / " + Desc.Scheme;
		}

		void IThreadedHandler.Handle(object msg)
		{
			handler.Invoke(msg as T);
		}
	}
}
