/*
 * Plays one animation clip on the object's Animator through a PlayableGraph that it advances by
 * hand. Awake builds the graph and clears the Animator's controller. Play switches the graph to
 * manual updates and arms a timer for the clip length. Update then advances both by frame time
 * multiplied by a scale that Pause and Resume set to 0 or 1.
 */
using Melvezo;
using System;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;

namespace ClientMV.Cutscene
{
	[RequireComponent(typeof(Animator))]
	public partial class PlayableAnimation : MonoBehaviour
	{
		#region MonoBehaviour

		private void Awake()
		{
			playableGraph = PlayableGraph.Create();
			playableGraph.SetTimeUpdateMode(DirectorUpdateMode.UnscaledGameTime);

			Animator animator = gameObject.GetComponent<Animator>();
			AnimationPlayableOutput playableOutput = AnimationPlayableOutput.Create(playableGraph, "Animation", animator);
			AnimationClipPlayable clipPlayable = AnimationClipPlayable.Create(playableGraph, clip);
			playableOutput.SetSourcePlayable(clipPlayable);

			// The controller is cleared so that only the graph's output animates the Animator.
			animator.runtimeAnimatorController = null;
		}

		private void OnDestroy()
		{
			playableGraph.Destroy();
		}

		private void Update()
		{
			if (IsPlaying == true)
				playableGraph.Evaluate(Time.deltaTime * timeScale);

			if (whenComplete != null)
				whenComplete.Update(Time.deltaTime * timeScale);
		}

		#endregion // MonoBehaviour

		public bool IsPlaying { get; private set; }
		public bool IsLoop { get => clip && clip.isLooping; }

		public void Play(Action onComplete = null)
		{
			// The callback fires once after clip.length seconds and then clears itself. For a
			// looping clip, IsPlaying stays true afterwards.
			whenComplete = new LingeredUpdate(() =>
			{
				onComplete?.Invoke();
				whenComplete = null;
				if (IsLoop == false)
					IsPlaying = false;
			}, clip.length, ClockType.UnityFrameTime);

			playableGraph.SetTimeUpdateMode(DirectorUpdateMode.Manual);
			playableGraph.Play();
			IsPlaying = true;
		}

		public void Pause()
		{
			timeScale = 0;
		}

		public void Resume()
		{
			timeScale = 1;
		}

		public void Skip()
		{
			if (IsLoop == false &&
				whenComplete != null)
			{
				// For a non-looping clip, Skip jumps the pose to the clip end and feeds the timer
				// the full length so the completion callback fires at once. A looping clip just
				// stops.
				playableGraph.Evaluate(clip.length);
				whenComplete.Update(clip.length);
			}

			IsPlaying = false;
		}

		public void Evaluate(float deltaTime)
		{
			playableGraph.Evaluate(deltaTime);
		}
	}
}
