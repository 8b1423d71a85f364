/*
 * Runs a character and background portrait slideshow while asset bundles download, as a Unity
 * component whose Update calls two delegates that replace themselves as conditions change.
 * updateAction moves through stages: wait for GameSystem, poll until the "data@app" bundle is
 * valid and the feature matrix asset loads, then either deactivate the object or wait for enough
 * images, start the presentation and poll it. checkStatusAction drops the timers to 0.1 s once the
 * download finishes, and sets a 1 s repository refresh once the presentation starts. Awaiters pass
 * loading completion to the presentation and answer the loading-step query with IsAllowed set only
 * after the presentation has finished.
 */
using System;
using Sirenix.OdinInspector;
using Melvezo;
using UnityEngine;
using ClientMV;
using ClientMV.Presentation;
using IxmeZa;

namespace ClientMV.AssetBundle.DownloadPresentation
{
    public class DownloadPresentationLayer : MonoBehaviour
    {
        /// <summary>
        /// The three inspector values are read once, in Awake, when CharacterPortraitPresentation
        /// is built.
        /// </summary>
        [LabelText("캐릭터 연출 설정값")]
        public DownloadPresentationLayerParameter IllustPortraitPresentationParameter;
        [LabelText("배경 연출 설정값")]
        public DownloadPresentationLayerParameter BackgroundPortraitPresentationParameter;
        [LabelText("이펙트 페이드인 시간")]
        public float EffectImageFadeInDuration;

        /// <summary>
        /// Built in Awake and reset in every OnEnable; Unity runs Awake before the first OnEnable,
        /// so the Reset call always finds it.
        /// </summary>
        CharacterPortraitPresentation portraitPresentation;
        /// <summary>
        /// The one repository instance is shared: the presentation reads it, and the periodic
        /// updater refreshes it through a ref parameter.
        /// </summary>
        ValidAssetBundleRepository validCardAssetBundleRepository = new ValidCardAssetBundleRepository();

        /// <summary>
        /// Rebuilt on every Reset with a 2 s interval, so each re-enable starts with its own
        /// refresh timing.
        /// </summary>
        ValidAssetBundleRepositoryPeriodicUpdater assetBundleRepositoryPeriodicUpdater;

        /// <summary>
        /// Paces the data bundle and feature matrix checks: every 0.5 s normally, and 0.1 s once
        /// the download is complete.
        /// </summary>
        TimeTracker checkFeatureMatrixValidationTimer = new TimeTracker();
        /// <summary>
        /// Delays the start of the presentation: 2 s after Reset, or 0.1 s once the download is
        /// complete.
        /// </summary>
        TimeTracker checkPresentationStartConditionTimer = new TimeTracker();

        /// <summary>
        /// Holds the current stage. Each stage assigns the next one, so only one stage runs per
        /// frame.
        /// </summary>
        Action updateAction;
        /// <summary>
        /// Runs every frame next to updateAction and only adjusts timers, whatever stage
        /// updateAction is in.
        /// </summary>
        Action checkStatusAction;

        /// <summary>
        /// The three awaiters are created only when null and unregistered only in OnDestroy, so
        /// they outlive disable/enable cycles.
        /// </summary>
        MessageAwaiter<AssetBundleModule.LoadingCompleteMessage> assetBundleLoadingCompleteAwaiter;
        MessageAwaiter<AssetBundleModule.DownloadableAssetBundleSizeMessage> checkDownloadSizeAwaiter;
        QueryAwaiter<AssetBundleModule.AllowToGoAfterLoadingStepQuery> presentationCompleteAwaiter;

        bool isLogicInitialized = false;

        /// <summary>
        /// Records a pause that arrives before InitializeLogics, so it can be applied to the
        /// presentation once the logic is ready.
        /// </summary>
        bool isSchedulersPausedBeforeLogicInitialization = false;

        /// <summary>
        /// The two ready flags cache a positive result; after that they are not checked again until
        /// Reset clears them.
        /// </summary>
        bool isDataBundleDownloaded = false;
        bool isFeatureMatrixLoadable = false;
        bool isPresentationStarted = false;
        bool isLoadingCompleted = false;
        /// <summary>
        /// The AllowToGoAfterLoadingStepQuery handler reports this flag. It is set only in
        /// FinishPresentationIfPresentationCompleted.
        /// </summary>
        bool isPresentationCompleted = false;

        void Awake()
        {
            portraitPresentation = new CharacterPortraitPresentation(gameObject, IllustPortraitPresentationParameter, BackgroundPortraitPresentationParameter, EffectImageFadeInDuration, validCardAssetBundleRepository);
        }

        void OnEnable()
        {
            Debug.Log( "DownloadPresentationLayer is Restarted" );
            // Every enable, including one after the layer hid itself, restarts the whole stage
            // chain from waiting for GameSystem.
            Reset();
        }

        void OnDisable()
        {
            Debug.Log( "DownloadPresentationLayer Disabled" );
            // This also runs when the layer hides itself through SetActive(false), so every hide
            // path stops polling and ends the presentation.
            FinishPresentation();
        }

        void Reset()
        {
            isLogicInitialized = false;
            isSchedulersPausedBeforeLogicInitialization = false;
            
            isDataBundleDownloaded = false;
            isFeatureMatrixLoadable = false;
            isLoadingCompleted = false;
            isPresentationCompleted = false;

            portraitPresentation.Reset();
            // The first stage runs InitializeLogics, which must wait for GameSystem because the
            // awaiters can register only once it is initialized.
            updateAction = WaitForGameSystemInitializationAction();
            checkStatusAction = CheckDownloadCompleteAction();

            assetBundleRepositoryPeriodicUpdater = new ValidAssetBundleRepositoryPeriodicUpdater(2.0f);
            checkPresentationStartConditionTimer.Reset(2.0f);
            checkFeatureMatrixValidationTimer.Reset(0.5f);
        }

        /// <summary>
        /// The size check comes first. If nothing is left to download, it deactivates the object at
        /// once; OnDisable then ends the presentation before the awaiters are registered.
        /// </summary>
        void InitializeLogics()
        {
            CheckDownloadSizeAndHide();
            RegisterMessageAwaiters();
            isLogicInitialized = true;

            // Applies a pause that was requested before initialization, then clears the deferred
            // flag.
            if (isSchedulersPausedBeforeLogicInitialization)
            {
                PausePresentation();
                isSchedulersPausedBeforeLogicInitialization = false;
            }
        }

        void Update()
        {
            // Stage logic runs before the status check, so a timer change made by
            // checkStatusAction takes effect from the next frame.
            updateAction();
            checkStatusAction();
        }

        void OnDestroy()
        {
            // Each awaiter exists only if InitializeLogics ran at least once, hence the null
            // checks.
            if (assetBundleLoadingCompleteAwaiter != null) assetBundleLoadingCompleteAwaiter.Unregister();
            if (presentationCompleteAwaiter != null) presentationCompleteAwaiter.Unregister();
            if (checkDownloadSizeAwaiter != null) checkDownloadSizeAwaiter.Unregister();
        }

        void StartPresentation()
        {
            Debug.Log("DownloadPresentationLayer Presentation Started");
            portraitPresentation.Start();
            // From here on, each frame refreshes the repository and advances the presentation
            // instead of checking start conditions.
            updateAction = () =>
            {
                Poll();
            };
            isPresentationStarted = true;
        }

        void Poll()
        {
            assetBundleRepositoryPeriodicUpdater.Poll(ref validCardAssetBundleRepository);
            portraitPresentation.Poll();

            // Finishing is considered only after LoadingCompleteMessage has arrived; until then
            // the presentation keeps cycling.
            if (isLoadingCompleted)
            {
                FinishPresentationIfPresentationCompleted();
            }
        }

        void PausePresentation()
        {
            // Before initialization a pause can't reach the presentation, so it is stored as a
            // flag and applied later by InitializeLogics.
            if (isLogicInitialized)
            {
                portraitPresentation.Pause();
            }
            else
            {
                isSchedulersPausedBeforeLogicInitialization = true;
            }
        }

        void ResumePresentation()
        {
            if (isLogicInitialized)
            {
                portraitPresentation.Resume();
            }
            else
            {
                // A resume before initialization only cancels a stored pause.
                isSchedulersPausedBeforeLogicInitialization = false;
            }
        }

        void FinishPresentation()
        {
            // The no-op delegate is set first, so Update stops calling Poll before the
            // presentation is ended.
            updateAction = DoNothingAction();
            portraitPresentation.End();
        }

        void SetupInitialUpdateAction()
        {
            updateAction = () =>
            {
                StartPresentationIfHasEnoughNumberOfImages();
            };
        }

        #region Define CheckConditionAction

        Action DoNothingAction()
        {
            return () =>
            {
            };
        }

        Action WaitForGameSystemInitializationAction()
        {
            return () =>
            {
                if (GameSystem.IsInitialized)
                {
                    InitializeLogics();
                    updateAction = WaitForAssetLoadableAction();
                }
            };
        }

        /// <summary>
        /// Every time the timer expires, this checks the data bundle and then the feature matrix;
        /// &amp;&amp; skips the feature matrix load until the bundle is valid. The timer is reset
        /// even on success, but by then updateAction has been replaced or the object is inactive.
        /// </summary>
        Action WaitForAssetLoadableAction()
        {
            return () =>
            {
                if (checkFeatureMatrixValidationTimer.IsIntervalOver)
                {
                    if (CheckDataBundleDownloaded() && CheckFeatureMatrixAssetLoadable())
                    {
                        // The feature matrix can be read only after its asset loads, so the on/off
                        // decision waits for both checks.
                        if (IsPresentationNotAllowed())
                        {
                            gameObject.SetActive(false);
                        }
                        else
                        {
                            SetupInitialUpdateAction();
                        }
                    }

                    checkFeatureMatrixValidationTimer.Reset(0.5f);
                }
            };
        }

        bool CheckDataBundleDownloaded()
        {
            // A failed Query (false) or an invalid bundle leaves the flag false, and the query
            // runs again on the next timer tick.
            if (isDataBundleDownloaded == false)
            {
                var requestValidBundleDataQuery = new AssetBundleModule.ValidBundleQuery()
                {
                    BundleNameToCheckValidation = "data@app"
                };

                if (requestValidBundleDataQuery.Query() && requestValidBundleDataQuery.IsValid)
                {
                    isDataBundleDownloaded = true;
                }
            }

            return isDataBundleDownloaded;
        }

        bool CheckFeatureMatrixAssetLoadable()
        {
            if (isFeatureMatrixLoadable == false)
            {
                // The flag becomes true only when the TextAsset loads as non-null; a failed load
                // is retried on later ticks.
                isFeatureMatrixLoadable = null != BundleResources.Load<TextAsset>("Data/FeatureMatrixData");
            }

            return isFeatureMatrixLoadable;
        }

        bool IsPresentationNotAllowed()
        {
            // Any option other than Enable, not only a disabled one, counts as not allowed and
            // hides the layer.
            return Melvezo.FeatureMatrix.Get("AssetDownloadPresentation") != Melvezo.FeatureOption.Enable;
        }

        void StartPresentationIfHasEnoughNumberOfImages()
        {
            // The repository is refreshed here as well, so the image counts checked below can grow
            // while the stage waits.
            assetBundleRepositoryPeriodicUpdater.Poll(ref validCardAssetBundleRepository);

            // The timer is checked first, so image counts are not queried before the minimum delay
            // has passed.
            if (checkPresentationStartConditionTimer.IsPeriodOver &&
                portraitPresentation.HasEnoughNumberOfIllustPortraitImages() &&
                portraitPresentation.HasEnoughNumberOfBackgroundPortraitImages())
            {
                StartPresentation();
            }
        }

        Action CheckDownloadCompleteAction()
        {
            return () =>
            {
                // Once the download is complete, all three timers drop to 0.1 s, so the stages
                // move on quickly; e.g. 1.5 s left of the 2 s start delay becomes 0.1 s.
                if (AssetBundleManager.IsDownloadCompleted)
                {
                    checkFeatureMatrixValidationTimer.Reset(0.1f);
                    checkPresentationStartConditionTimer.Reset(0.1f);
                    // SetPeriod changes only the current wait; after the next refresh the updater
                    // goes back to its 2 s interval.
                    assetBundleRepositoryPeriodicUpdater.SetPeriod(0.1f);

                    // The next status action waits for the presentation to start.
                    checkStatusAction = CheckFirstPresentationStartAction();
                }
            };
        }

        Action CheckFirstPresentationStartAction()
        {
            return () =>
            {
                if (isPresentationStarted)
                {
                    // Sets a 1 s wait before the next refresh, then stops all further status
                    // checks.
                    assetBundleRepositoryPeriodicUpdater.SetPeriod(1f);
                    checkStatusAction = DoNothingAction();
                }
            };
        }
        #endregion

        /// <summary>
        /// Only missing awaiters are created, so re-initialization after re-enable reuses those
        /// from the first run.
        /// </summary>
        void RegisterMessageAwaiters()
        {
            if (assetBundleLoadingCompleteAwaiter == null)
            {
                assetBundleLoadingCompleteAwaiter = new MessageAwaiter<AssetBundleModule.LoadingCompleteMessage>(msg =>
                {
                    HandleLoadingComplete();
                });
            }
            if (checkDownloadSizeAwaiter == null)
            {
                checkDownloadSizeAwaiter = new MessageAwaiter<AssetBundleModule.DownloadableAssetBundleSizeMessage>(CheckDownloadSizeAndHideAction());
            }
            if (presentationCompleteAwaiter == null)
            {
                presentationCompleteAwaiter = new QueryAwaiter<AssetBundleModule.AllowToGoAfterLoadingStepQuery>(CheckPresentationCompleteFunc());
            }
        }

        Func<AssetBundleModule.AllowToGoAfterLoadingStepQuery, bool> CheckPresentationCompleteFunc()
        {
            // Always returns true (handled); whether the step may proceed is reported through
            // IsAllowed, false until the presentation has finished.
            return query =>
            {
                query.IsAllowed = isPresentationCompleted;
                return true;
            };
        }

        Action<AssetBundleModule.DownloadableAssetBundleSizeMessage> CheckDownloadSizeAndHideAction()
        {
            return msg =>
            {
                // Hides the layer when a pushed size message reports nothing left to download.
                // CheckDownloadSizeAndHide applies the same rule to the size already available
                // when the logic starts.
                if (msg.DownloadTotalSize == 0)
                {
                    gameObject.SetActive(false);
                }
            };
        }

        void CheckDownloadSizeAndHide()
        {
            var request = new AssetBundleModule.TryGetDownloadableAssetBundleSizeQuery();

            // The object is hidden only if the query was answered and the size is zero; an
            // unanswered query leaves the layer visible.
            if (request.Query() && request.DownloadTotalSize == 0)
            {
                gameObject.SetActive(false);
            }
        }

        void HandleLoadingComplete()
        {
            isLoadingCompleted = true;

            // The illustration delay is skipped only if at least one illustration has been shown;
            // the synced cross-fade is turned on in every case.
            if (portraitPresentation.IsIllustPortraitsShownNothingYet() == false)
            {
                portraitPresentation.SkipIllustPortraitDelay();
            }

            portraitPresentation.ActivateSyncedCrossFade();
        }

        void FinishPresentationIfPresentationCompleted( )
        {
            if (IsAbleToFinishPresentation())
            {
                isPresentationCompleted = true;
                FinishPresentation();
            }
        }

        bool IsAbleToFinishPresentation()
        {
            // Loading completion alone is not enough: at least one illustration must have been
            // shown and the illustration sequence must have completed.
            return portraitPresentation.IsIllustPortraitsShownNothingYet() == false && portraitPresentation.IsIllustPortraitPresentationCompleted();
        }

        #region Editor Function Logics
        /// <summary>
        /// Editor-only button, disabled in play mode, that clears the children of every
        /// SwappablePortraitTester under this object.
        /// </summary>
        [Button("프리팹 Apply 전에 반드시 눌러주세요"), DisableInPlayMode]
        void DestroyEveryExistingPortraitImages()
        {
            SwappablePortraitTester[] portraitTesters = gameObject.GetComponentsInChildren<SwappablePortraitTester>();

            foreach (SwappablePortraitTester portraitTester in portraitTesters)
            {
                portraitTester.ClearChildren();
            }
        }
        #endregion
    }

    /// <summary>
    /// Calls Update on the repository at most once per timer expiry: the first time 0.1 s after
    /// construction, and then every interval.
    /// </summary>
    class ValidAssetBundleRepositoryPeriodicUpdater
    {
        float interval;
        TimeTracker validCardAssetBundleUpdateTimer = new TimeTracker();

        public ValidAssetBundleRepositoryPeriodicUpdater(float interval)
        {
            this.interval = interval;
            validCardAssetBundleUpdateTimer.Reset(0.1f);
        }

        /// <summary>
        /// The ref only forwards the caller's variable; the repository is updated in place, not
        /// replaced.
        /// </summary>
        public void Poll(ref ValidAssetBundleRepository repository)
        {
            PeriodicUpdateValidCardAssetBundleRepository(ref repository);
        }

        void PeriodicUpdateValidCardAssetBundleRepository(ref ValidAssetBundleRepository repository)
        {
            if (validCardAssetBundleUpdateTimer.IsIntervalOver)
            {
                repository.Update();
                validCardAssetBundleUpdateTimer.Reset(interval);
            }
        }

        /// <summary>
        /// Resets only the pending wait. Example: created with 2.0, then SetPeriod(0.1) gives the
        /// next refresh after 0.1 s and the ones after it every 2.0 s again.
        /// </summary>
        public void SetPeriod(float period)
        {
            validCardAssetBundleUpdateTimer.Reset(period);
        }
    }
}
