// Stands in for the Unity engine: UnityEngine.AsyncOperation, an engine job (here a scene load) done over frames.
using System;

namespace UnityEngine
{
	public partial class AsyncOperation : YieldInstruction
	{
		private Action finish;
		private bool finished;

		public AsyncOperation()
		{
		}

		internal AsyncOperation(Action finish)
		{
			this.finish = finish;
			StandIn.EngineLoop.AddOperation(this);
		}

		public bool allowSceneActivation { get; set; } = true;

		public int priority { get; set; }

		public bool isDone => finished;

		// A scene load waits at 0.9 while activation is not allowed, as in Unity.
		public float progress => finished ? 1f : 0.9f;

		public event Action<AsyncOperation> completed;

		// Called by the frame loop: finishes the job once it may.
		internal bool TryFinish()
		{
			if (finished || !allowSceneActivation)
			{
				return finished;
			}

			finish?.Invoke();
			finished = true;
			completed?.Invoke(this);
			return true;
		}
	}
}
