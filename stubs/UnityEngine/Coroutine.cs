// Stands in for the Unity engine: UnityEngine.Coroutine, an IEnumerator stepped by the frame loop; it may yield
// null (next frame), a YieldInstruction, another Coroutine, a nested IEnumerator or an AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal enum WaitKind
		{
			Update,
			FixedUpdate,
			EndOfFrame,
		}

		private readonly MonoBehaviour owner;
		private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		private object waitingOn;
		private float resumeTime;

		internal readonly IEnumerator Routine;
		internal string MethodName;
		internal WaitKind Kind;
		internal int ResumeFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			Routine = routine;
			stack.Push(routine);
		}

		internal bool IsDone { get; private set; }

		internal void Stop()
		{
			IsDone = true;
			owner.Coroutines.Remove(this);
		}

		// Whether the thing it waits on lets it go on at this phase of the frame.
		internal bool IsReady(WaitKind phase)
		{
			if (IsDone || phase != Kind || Time.frameCount < ResumeFrame)
			{
				return false;
			}

			switch (waitingOn)
			{
				case WaitForSeconds _:
					return Time.time >= resumeTime;
				case Coroutine other:
					return other.IsDone;
				case AsyncOperation operation:
					return operation.isDone;
				default:
					return true;
			}
		}

		// Runs the routine up to its next yield, and sets what it waits on.
		internal void MoveNext()
		{
			while (!IsDone)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}

				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0)
					{
						Stop();
						return;
					}
					continue;
				}

				object current = top.Current;
				waitingOn = current;
				Kind = WaitKind.Update;
				ResumeFrame = Time.frameCount + 1;
				switch (current)
				{
					case WaitForEndOfFrame _:
						Kind = WaitKind.EndOfFrame;
						ResumeFrame = Time.frameCount;
						break;
					case WaitForFixedUpdate _:
						Kind = WaitKind.FixedUpdate;
						break;
					case WaitForSeconds wait:
						resumeTime = Time.time + wait.Seconds;
						break;
					case IEnumerator nested:
						stack.Push(nested);
						if (nested is CustomYieldInstruction custom && !custom.keepWaiting)
						{
							stack.Pop();
							continue;
						}
						waitingOn = null;
						if (!(nested is CustomYieldInstruction))
						{
							continue;
						}
						break;
				}
				return;
			}
		}
	}
}
