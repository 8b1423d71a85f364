/*
 * Triggers a shareable chore signal when a tween completes. Cancelling detaches the callback and
 * kills the tween, so it never completes afterwards.
 */
using DG.Tweening;

namespace Melvezo
{
	public class ChoreSignalTweenCompletion: ChoreSignal
	{
		private Tweener tweener;

		public ChoreSignalTweenCompletion(Tweener tweener_): base()
		{
			IsSharable = true;

			tweener = tweener_;
			tweener.onComplete += Callback;
		}
		
		private void Callback()
		{
			tweener.onComplete -= Callback;
			Trigger();
		}

		public override void Cancel()
		{
			tweener.onComplete -= Callback;
			tweener.Kill();
			base.Cancel();
		}
	}
}
