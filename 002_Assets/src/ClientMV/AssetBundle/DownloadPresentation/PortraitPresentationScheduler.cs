/*
 * Drives repeating cycles in which every portrait cross-fades to its preloaded next bundle. Once
 * Start has run, each Poll invokes pollAction, which switches between normal waiting and a
 * texture-retry mode. Each play schedules the next preload for when the presentation ends and
 * restarts the presentation timer, so plays, preloads and idle pauses alternate. Pause and Resume
 * carry the remaining time across and pass the pause on to the portraits and the preload sequence.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using IxmeZa;
using UnityEngine;

namespace ClientMV.AssetBundle.DownloadPresentation
{
	public class PortraitPresentationScheduler
	{
		private List<SwappablePortrait> portraits;
		private ValidAssetBundleRepository validAssetBundleRepository;
		private PortraitBundlePreloader preloader;
		private Sequence preloadSequence;
		private DownloadPresentationLayerParameter parameter;
		private Melvezo.TimeTracker presentationTimer = default(Melvezo.TimeTracker);
		private Melvezo.TimeTracker tryReloadTexturesTimer = default(Melvezo.TimeTracker);
		private Melvezo.TimeTracker tryReloadTexturesTimeOutTimer = default(Melvezo.TimeTracker);
		private readonly float tryReloadTexturesPeriod = 0.1f;
		private readonly float tryReloadTextureTimeOutLimit = 10f;
		private bool isStarted;
		private bool isPaused;
		private float remainedTimeFromPause;
		private int playCounter = 0;
		/// <summary>
		/// Holds the current poll state: WaitPreloadAndPlay or WaitForTexturesAllLoaded.
		/// </summary>
		private System.Action pollAction;
		public bool UseSyncedCrossFade = false;

		public PortraitPresentationScheduler(List<SwappablePortrait> swappablePortraits, DownloadPresentationLayerParameter parameter,
			ValidAssetBundleRepository validAssetBundleRepository, PortraitBundleType portraitBundleType, float startDelay = 0.1f)
		{
			this.portraits = swappablePortraits;
			this.validAssetBundleRepository = validAssetBundleRepository;
			this.preloader = new PortraitBundlePreloader(portraitBundleType);
			this.parameter = parameter;
			this.presentationTimer.Reset(startDelay);
			this.tryReloadTexturesTimer.Reset(tryReloadTexturesPeriod);
			this.pollAction = () => WaitPreloadAndPlay();
		}

		public void Poll()
		{
			if (!isPaused && isStarted)
			{
				pollAction();
			}
		}

		/// <summary>
		/// Plays only when the timer has run out and the preload is complete; if any queued bundle
		/// is broken, it switches to retry mode with a 10 s timeout instead of playing.
		/// </summary>
		private void WaitPreloadAndPlay()
		{
			if (presentationTimer.IsIntervalOver && preloader.PreloadComplete)
			{
				if (CheckTexturesIntegrity())
				{
					if (UseSyncedCrossFade)
					{
						PlayPresentationsWithoutDelay();
					}
					else
					{
						PlayPresentations();
					}

					TriggerPreloading();
					ResetTimer();
				}
				else
				{
					pollAction = () => WaitForTexturesAllLoaded();
					tryReloadTexturesTimeOutTimer.Reset(tryReloadTextureTimeOutLimit);
				}
			}
		}

		/// <summary>
		/// Every 0.1 s, reloads broken sprites and returns to normal waiting once all of them are
		/// intact; after the timeout it returns anyway, and the integrity check there runs again.
		/// </summary>
		private void WaitForTexturesAllLoaded()
		{
			if (tryReloadTexturesTimer.IsIntervalOver)
			{
				EnsureTexturesAreLoaded();

				if (CheckTexturesIntegrity())
				{
					pollAction = () => WaitPreloadAndPlay();
				}

				tryReloadTexturesTimer.Reset(tryReloadTexturesPeriod);
			}

			if (tryReloadTexturesTimeOutTimer.IsIntervalOver)
			{
				pollAction = () => WaitPreloadAndPlay();
			}
		}

		private bool CheckTexturesIntegrity()
		{
			for (int i = 0; i < portraits.Count; i++)
			{
				if (portraits[i].NextBundleToSwap != null && portraits[i].NextBundleToSwap.IsBroken())
				{
					return false;
				}
			}

			return true;
		}

		private void EnsureTexturesAreLoaded()
		{
			for (int i = 0; i < portraits.Count; i++)
			{
				if (portraits[i].NextBundleToSwap != null && portraits[i].NextBundleToSwap.IsBroken())
				{
					portraits[i].NextBundleToSwap.TryReloadSprite();
				}
			}
		}

		private void PlayPresentations()
		{
			for (int i = 0; i < portraits.Count; i++)
			{
				// Staggers the starts: with WaveInterval 0.5, portrait 3 begins after 1.5 s.
				float interval = i * parameter.WaveInterval;
				portraits[i].CrossFade(portraits[i].NextBundleToSwap, interval);
			}

			playCounter++;
		}

		private void PlayPresentationsWithoutDelay()
		{
			for (int i = 0; i < portraits.Count; i++)
			{
				portraits[i].CrossFade(portraits[i].NextBundleToSwap);
			}

			playCounter++;
		}

		/// <summary>
		/// Clears PreloadComplete at once so the next play waits, and starts choosing the next
		/// bundles only after the presentation length has passed.
		/// </summary>
		private void TriggerPreloading()
		{
			preloader.Reset();
			preloadSequence = DOVirtualEx.DelayedCallFix(PresentationEndTimeLength(),
				() => PreloadNextCycle());
			preloadSequence.Play();
		}

		public bool IsPresentationCompleted()
		{
			return portraits.All(portrait => !portrait.IsSwapping);
		}

		public void Pause()
		{
			if (!isPaused)
			{
				// Time left counts against the presentation length, not IdleTime; Resume restarts
				// the presentation timer with it.
				remainedTimeFromPause = PresentationEndTimeLength() - presentationTimer.ElapsedTime;

				PausePreloadSequence();
				PauseProcesses();

				isPaused = true;
			}
		}

		public void Resume()
		{
			if (isPaused)
			{
				presentationTimer.Reset(remainedTimeFromPause);
				tryReloadTexturesTimer.Reset();
				tryReloadTexturesTimeOutTimer.Reset();

				ResumePreloadSequence();
				ResumeProcesses();

				isPaused = false;
			}
		}

		public bool IsNothingShownYet()
		{
			return playCounter == 0;
		}

		/// <summary>
		/// Does nothing before the first play.
		/// </summary>
		public void SkipAllDelay()
		{
			if (playCounter > 0)
			{
				SkipProcessesDelay();
			}
		}

		public void EndScheduler()
		{
			preloader.Cancel();
			KillPreloadSequence();
		}

		private void KillPreloadSequence()
		{
			if (preloadSequence != null)
			{
				preloadSequence.Kill();
			}
		}

		private void PausePreloadSequence()
		{
			if (preloadSequence != null)
			{
				preloadSequence.Pause();
			}
		}

		private void ResumePreloadSequence()
		{
			if (preloadSequence != null)
			{
				preloadSequence.Play();
			}
		}

		private void PauseProcesses()
		{
			foreach (SwappablePortrait process in portraits)
			{
				process.Pause();
			}
		}

		private void ResumeProcesses()
		{
			foreach (SwappablePortrait process in portraits)
			{
				process.Resume();
			}
		}

		private void SkipProcessesDelay()
		{
			foreach (SwappablePortrait process in portraits)
			{
				process.SkipCrossFadeDelay();
			}
		}

		private void ResetTimer()
		{
			// Example: WaveInterval 0.5, four portraits, a last FadeDuration of 1 and an IdleTime
			// of 2 give a 3 s presentation, so the next play is due 5 s after this one and
			// preloading starts at 3 s.
			presentationTimer.Reset(parameter.IdleTime + PresentationEndTimeLength());
		}

		public void Start()
		{
			// Guarded so that repeated calls, including delayed ones from Start(float), start only
			// once; the first preload begins at once, and the first play comes no sooner than 0.1
			// s later.
			if (!isStarted)
			{
				this.presentationTimer.Reset(0.1f);
				this.PreloadNextCycle();
				this.isPaused = false;
				this.isStarted = true;
			}
		}

		public void Start(float delay)
		{
			DOVirtualEx.DelayedCallFix(delay, () => Start());
		}

		private void PreloadNextCycle()
		{
			// A new decision maker per cycle sees the latest valid names and the bundles currently
			// queued on the portraits.
			PortraitBundleDecisionMaker decisionMaker = new PortraitBundleDecisionMaker(validAssetBundleRepository.ValidAssetBundleNames(), portraits);
			PortraitBundleSet portraitBundleSet = decisionMaker.Decide();
			preloader.PreloadAndApply(portraitBundleSet);
		}

		private float PresentationEndTimeLength()
		{
			return parameter.WaveInterval * portraits.Count + FadeTimeOfLastProcess();
		}

		private float FadeTimeOfLastProcess()
		{
			// With no portraits this is 0, so the presentation length is 0.
			SwappablePortrait lastProcess = portraits.LastOrDefault();
			return lastProcess != null ? lastProcess.Parameter.FadeDuration : 0.0f;
		}
	}
}
