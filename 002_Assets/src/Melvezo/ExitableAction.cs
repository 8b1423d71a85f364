using System;

namespace Melvezo
{
	/// <summary>
	/// Action 을 실행하는 ExitableInstrution.
	/// </summary>
	public class ExitableAction : ExitableInstrution
	{
		public Action Action;

		public override void Execute()
		{
			Action action = Action;
			Action = null;
			if (action != null)
			{
				action();
			}
		}
	}
}
