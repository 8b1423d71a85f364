// Stands in for the Unity engine's player loop: the host and the tests call Step() to run one frame, in Unity's order:
// pending Start, FixedUpdate (and coroutines waiting for it), Update, coroutines, Invoke, LateUpdate, scene loads,
// end of frame (coroutines waiting for it), then destroys due and the clock's advance.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
	public static class EngineLoop
	{
		private class InvokeEntry
		{
			public MonoBehaviour Target;
			public string Method;
			public float Time;
			public float Repeat;
		}

		// Seconds per frame of the stand-in's clock.
		public static float FrameSeconds = 1f / 60f;

		// The project's script execution order (lower first; 0 for scripts not named), set by the host.
		public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();

		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		private static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
		private static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		private static float fixedAccumulator;

		public static bool QuitRequested => Application.QuitRequested;

		// Sets what the player settings would hold, and opens the first scene (empty, objects are made by the caller).
		// Objects of an earlier run are destroyed first.
		public static Scene Start(string productName, string firstScene, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
		{
			foreach (GameObject gameObject in GameObject.All.ToArray())
			{
				Object.DestroyImmediate(gameObject);
			}
			behaviours.Clear();
			invokes.Clear();
			operations.Clear();
			destroys.Clear();
			Time.frameCount = 0;
			Time.time = Time.unscaledTime = Time.fixedTime = Time.LevelLoadTime = 0f;
			fixedAccumulator = 0f;
			Application.productName = productName;
			Application.platform = platform;
			Application.isPlaying = true;
			Application.QuitRequested = false;
			return SceneManager.OpenFirst(firstScene);
		}

		internal static void Track(MonoBehaviour behaviour) => behaviours.Add(behaviour);

		internal static void Untrack(MonoBehaviour behaviour)
		{
			behaviours.Remove(behaviour);
			CancelInvoke(behaviour, null);
		}

		internal static void AddOperation(AsyncOperation operation) => operations.Add(operation);

		internal static void ScheduleDestroy(Object obj, float time) => destroys.Add(new KeyValuePair<Object, float>(obj, time));

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { Target = target, Method = method, Time = Time.time + time, Repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method) => invokes.RemoveAll(i => i.Target == target && (method == null || i.Method == method));

		internal static bool IsInvoking(MonoBehaviour target, string method) => invokes.Any(i => i.Target == target && i.Method == method);

		internal static int OrderOf(Component component) => ExecutionOrder.TryGetValue(component.GetType(), out int order) ? order : 0;

		private static MonoBehaviour[] Running() => behaviours.Where(b => b && b.isActiveAndEnabled).OrderBy(OrderOf).ToArray();

		// Runs one frame.
		public static void Step()
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = FrameSeconds;
			Time.unscaledTime += FrameSeconds;
			Time.deltaTime = FrameSeconds * Time.timeScale;
			Time.time += Time.deltaTime;

			foreach (MonoBehaviour behaviour in Running())
			{
				if (!behaviour.IsStarted)
				{
					behaviour.IsStarted = true;
					behaviour.SendMessageCall("Start");
				}
			}

			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.fixedTime += Time.fixedDeltaTime;
				Send("FixedUpdate");
				ResumeCoroutines(Coroutine.WaitKind.FixedUpdate);
			}

			Send("Update");
			ResumeCoroutines(Coroutine.WaitKind.Update);
			RunInvokes();
			Send("LateUpdate");

			foreach (AsyncOperation operation in operations.ToArray())
			{
				if (operation.TryFinish())
				{
					operations.Remove(operation);
				}
			}

			ResumeCoroutines(Coroutine.WaitKind.EndOfFrame);

			foreach (KeyValuePair<Object, float> entry in destroys.ToArray())
			{
				if (entry.Value <= Time.time)
				{
					destroys.Remove(entry);
					Object.DestroyImmediate(entry.Key);
				}
			}
		}

		// Runs frames until the count is reached or Application.Quit() was called; then sends OnApplicationQuit.
		public static int Run(int frames)
		{
			int ran = 0;
			while (ran < frames && !Application.QuitRequested)
			{
				Step();
				ran++;
			}
			Quit();
			return ran;
		}

		public static void Quit()
		{
			Application.SendQuitting();
			foreach (MonoBehaviour behaviour in behaviours.Where(b => b).ToArray())
			{
				behaviour.SendMessageCall("OnApplicationQuit");
			}
			Application.isPlaying = false;
		}

		private static void Send(string message)
		{
			foreach (MonoBehaviour behaviour in Running())
			{
				if (behaviour.IsStarted && behaviour.isActiveAndEnabled)
				{
					behaviour.SendMessageCall(message);
				}
			}
		}

		private static void ResumeCoroutines(Coroutine.WaitKind phase)
		{
			foreach (MonoBehaviour behaviour in behaviours.Where(b => b).ToArray())
			{
				foreach (Coroutine coroutine in behaviour.Coroutines.ToArray())
				{
					if (coroutine.IsReady(phase))
					{
						coroutine.MoveNext();
					}
				}
			}
		}

		private static void RunInvokes()
		{
			foreach (InvokeEntry entry in invokes.ToArray())
			{
				if (entry.Time > Time.time || !entry.Target || !invokes.Contains(entry))
				{
					continue;
				}

				if (entry.Repeat > 0f)
				{
					entry.Time += entry.Repeat;
				}
				else
				{
					invokes.Remove(entry);
				}
				entry.Target.SendMessageCall(entry.Method);
			}
		}
	}
}
