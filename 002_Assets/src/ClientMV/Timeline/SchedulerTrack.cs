/*
 * Drives one SchedulerContext per track from the playable graph. The mixer behaviour made for the
 * track adds the context to Presentation.Handlers when the graph starts and removes it when the
 * graph stops. Each frame it passes the frame's delta time to the context's Update. Clip playables
 * come from ISchedulerTrackPlayable assets and receive the track itself, so they can add shots to
 * this shared context or clear it.
 */
using System.Collections.Generic;
using ClientMV.Presentation;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace ClientMV.Timeline
{
	public class SchedulerTrack : TrackAsset
	{
		SchedulerContext schedulerContext = new SchedulerContext();

		public void AddShot(IPresentationShot shot)
		{
			schedulerContext.AddShot(shot);
		}

		public void RegisterScheduler()
		{
			Presentation.Handlers.Add(schedulerContext);
		}

		public void UnregisterScheduler()
		{
			Presentation.Handlers.Remove(schedulerContext);
		}

		public void UpdateScheduler(float deltaTime)
		{
			schedulerContext.Update(deltaTime);
		}

		public void ClearScheduler()
		{
			schedulerContext.Clear();
		}

		protected override Playable CreatePlayable(PlayableGraph graph, GameObject go, TimelineClip clip)
		{
			// A clip whose asset does not implement ISchedulerTrackPlayable gets Playable.Null and
			// takes no part in the graph.
			var playableAsset = clip.asset as ISchedulerTrackPlayable;
			if (playableAsset == null)
				return Playable.Null;

			var playable = playableAsset.CreatePlayable(graph, this);
			if (playable.IsValid())
			{
				// Only a valid playable gets the clip's curves and time scale; an invalid one is
				// returned untouched.
				playable.SetAnimatedProperties(clip.curves);
				playable.SetSpeed(clip.timeScale);
			}
			return playable;
		}

		public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
		{
			var scriptPlayable = ScriptPlayable<SchedulerTrackMixerBehaviour>.Create(graph, inputCount);
			var mixerB = scriptPlayable.GetBehaviour();
			mixerB.Initialize(this);

			return scriptPlayable;
		}
	}

	public class SchedulerTrackMixerBehaviour : PlayableBehaviour
	{
		/// <summary>
		/// Set by Initialize from CreateTrackMixer; the three overrides below dereference it.
		/// </summary>
		SchedulerTrack track;

		public void Initialize(SchedulerTrack track_)
		{
			track = track_;
		}

		public override void OnGraphStart(Playable playable)
		{
			track.RegisterScheduler();
		}

		public override void OnGraphStop(Playable playable)
		{
			track.UnregisterScheduler();
		}
		
		public override void ProcessFrame(Playable playable, FrameData info, object playerData)
		{
			track.UpdateScheduler(info.deltaTime);
		}
	}
}
