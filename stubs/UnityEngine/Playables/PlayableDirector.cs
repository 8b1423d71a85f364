// Stands in for the Unity engine: UnityEngine.Playables.PlayableDirector, plays a playable asset (a timeline) on this object:
// builds its graph with one output per binding, and in game time advances it each frame (at its root playable's speed) to the end,
// where it holds, loops or stops.
// (A MonoBehaviour here, so that the frame loop updates it.)
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Playables
{
	public class PlayableDirector : MonoBehaviour
	{
		private readonly Dictionary<Object, Object> bindings = new Dictionary<Object, Object>();
		private PlayableGraph graph;
		private Playable root;
		private double timeValue;

		public event Action<PlayableDirector> played;

		public event Action<PlayableDirector> paused;

		public event Action<PlayableDirector> stopped;

		public PlayableAsset playableAsset { get; set; }

		public DirectorUpdateMode timeUpdateMode { get; set; } = DirectorUpdateMode.GameTime;

		public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.None;

		/// <summary>
		/// This is only stored: nothing in this stub starts playback on awake, unlike Unity, which
		/// plays the asset when the object wakes if this is set.
		/// </summary>
		public bool playOnAwake { get; set; }

		public PlayState state => graph.IsValid() && graph.IsPlaying() ? PlayState.Playing : PlayState.Paused;

		public PlayableGraph playableGraph => graph;

		public double duration => playableAsset != null ? playableAsset.duration : 0.0;

		public double time
		{
			get { return timeValue; }
			set
			{
				timeValue = value;
				if (root.IsValid())
				{
					root.SetTime(value);
				}
			}
		}

		public void SetGenericBinding(Object key, Object value)
		{
			if (key != null)
			{
				bindings[key] = value;
			}
		}

		public Object GetGenericBinding(Object key) => key != null && bindings.TryGetValue(key, out Object value) ? value : null;

		public void RebuildGraph()
		{
			if (graph.IsValid())
			{
				GraphTicker.DrivenElsewhere.Remove(graph.Data);
				graph.Destroy();
			}
			graph = PlayableGraph.Create(name);
			graph.SetTimeUpdateMode(timeUpdateMode);
			GraphTicker.DrivenElsewhere.Add(graph.Data);
			root = playableAsset != null ? playableAsset.CreatePlayable(graph, gameObject) : Playable.Null;
			root.SetTime(timeValue);
			int port = 0;
			foreach (PlayableBinding binding in playableAsset != null ? playableAsset.outputs : Enumerable.Empty<PlayableBinding>())
			{
				var output = ScriptPlayableOutput.Create(graph, binding.streamName);
				output.SetSourcePlayable(root, port++);
				output.SetTarget(GetGenericBinding(binding.sourceObject));
			}
			if (port == 0 && root.IsValid())
			{
				ScriptPlayableOutput.Create(graph, name).SetSourcePlayable(root);
			}
		}

		public void Play(PlayableAsset asset)
		{
			playableAsset = asset;
			Play();
		}

		public void Play(PlayableAsset asset, DirectorWrapMode mode)
		{
			extrapolationMode = mode;
			Play(asset);
		}

		public void Play()
		{
			if (playableAsset == null)
			{
				return;
			}
			if (!graph.IsValid())
			{
				RebuildGraph();
			}
			if (!graph.IsPlaying())
			{
				graph.Play();
				Evaluate(0f);
				played?.Invoke(this);
			}
		}

		public void Pause()
		{
			if (graph.IsPlaying())
			{
				graph.Stop();
				paused?.Invoke(this);
			}
		}

		public void Resume()
		{
			if (graph.IsValid() && !graph.IsPlaying())
			{
				graph.Play();
				played?.Invoke(this);
			}
		}

		public void Stop()
		{
			if (!graph.IsValid())
			{
				return;
			}
			GraphTicker.DrivenElsewhere.Remove(graph.Data);
			graph.Destroy();
			timeValue = 0.0;
			stopped?.Invoke(this);
		}

		// Evaluates the graph at the current time without advancing it.
		public void Evaluate()
		{
			if (playableAsset != null && !graph.IsValid())
			{
				RebuildGraph();
			}
			Evaluate(0f);
		}

		private void Evaluate(float deltaTime)
		{
			if (root.IsValid())
			{
				root.SetTime(timeValue - deltaTime * root.GetSpeed());
				graph.Evaluate(deltaTime);
			}
		}

		private void Update()
		{
			if (!graph.IsValid() || !graph.IsPlaying() || timeUpdateMode == DirectorUpdateMode.Manual)
			{
				return;
			}
			float delta = timeUpdateMode == DirectorUpdateMode.UnscaledGameTime ? Time.unscaledDeltaTime : Time.deltaTime;
			double end = duration;
			timeValue += delta * root.GetSpeed();
			if (timeValue < end)
			{
				Evaluate(delta);
				return;
			}
			switch (extrapolationMode)
			{
				case DirectorWrapMode.Loop:
					timeValue = end > 0.0 ? timeValue % end : 0.0;
					Evaluate(delta);
					break;
				case DirectorWrapMode.Hold:
					timeValue = end;
					Evaluate(delta);
					break;
				default:
					Evaluate(delta);
					Stop();
					break;
			}
		}

		private void OnDestroy()
		{
			if (graph.IsValid())
			{
				GraphTicker.DrivenElsewhere.Remove(graph.Data);
				graph.Destroy();
			}
		}
	}
}
