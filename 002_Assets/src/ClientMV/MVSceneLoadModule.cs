/*
 * Queues scene loads by priority and runs them one at a time in a single coroutine, reporting each
 * stage both through callbacks on the request and through module messages. Load and the
 * LoadRequest handler both go through AddJob, which inserts the job and triggers the loading
 * chore. For each job the chore dispatches a start message, may show the download screen, starts
 * an asynchronous Unity load, reports progress each frame, optionally holds activation until an
 * ApplyCall message arrives, and then reports completion. The job being loaded stays at the head
 * of the list until it finishes, and AddJob relies on this to keep it in place.
 */
using System.Collections;
using ClientMV.AssetBundle;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ClientMV
{
    /// <summary> 비동기 씬 로딩 전담 모듈 </summary>
    public class MVSceneLoadModule : Melvezo.Module
    {
        #region Delegate

        /// <summary> 씬 로딩 시작 시 알림 메시지 </summary>
        public class LoadStarted : MessageBase
        {
            public string SceneName;
        }

        /// <summary> 씬 로딩 완료 시 알림 메시지 </summary>
        public class LoadCompleted : MessageBase
        {
            public string SceneName;
            public bool Success;
            public float Elapsed;
        }

        /// <summary> 씬 로딩 진행도 알림 메시지 </summary>
        public class LoadProgress : MessageBase
        {
            public string SceneName;
            public float Rate;
        }

        /// <summary> Activate 대기를 통한 스탠바이 알림 메시지 </summary>
        public class LoadStandBy : MessageBase
        {
            public string SceneName;
        }

        /// <summary>
        /// One queued request; Started marks the head job once loading begins, so AddJob never
        /// inserts a new job in front of it.
        /// </summary>
        private class Job
        {
            public LoadRequest Request;
            public float StartTime;
            public bool Started;
            public AsyncOperation Op;
        }

        /// <summary> 씬 로딩 호출 인포메이션 </summary>
        public class LoadRequest : RequestBase
        {
            public string SceneName;
            public int Priority;
            public bool StandBy;
            public bool Additive;
            public System.Action<string, bool, float> OnCompleted;
            public System.Action<string, float> OnProgress;
            public System.Action<string> OnStandBy;

            /// <summary>
            /// Filled by the loading chore just before Reply: Success becomes true only when Unity
            /// returned an async operation, and Elapsed holds real seconds since the job started.
            /// </summary>
            [Reply]
            public bool Success;
            [Reply]
            public float Elapsed;
        }

        /// <summary> Activate 대기 상태인 씬을 활성화시키는 메시지 </summary>
        public class ApplyCall : MessageBase
        {
        }

        #endregion

        private readonly System.Collections.Generic.List<Job> jobs = new System.Collections.Generic.List<Job>();
        private Chore loadingChore;
        /// <summary>
        /// Set once the download screen step has passed all of its checks; every later load then
        /// skips that step.
        /// </summary>
        private bool progressiveDownloadSafeCheck;

        /// <summary>
        /// These message objects are reused for every dispatch, and their fields are overwritten
        /// just before each Dispatch.
        /// </summary>
        private LoadStarted startedMsg = new LoadStarted();
        private LoadProgress progressMsg = new LoadProgress();
        private LoadCompleted completedMsg = new LoadCompleted();
        private LoadStandBy standByMsg = new LoadStandBy();

        /// <summary> 씬 로딩 예약 명령 </summary>
        public void Load(string sceneName, int priority = 0, bool additive = false, bool standBy = false,
            System.Action<string, bool, float> onCompleted = null,
            System.Action<string, float> onProgress = null,
            System.Action<string> onStandBy = null)
        {
            var req = new LoadRequest
            {
                SceneName = sceneName,
                Priority = priority,
                StandBy = standBy,
                OnCompleted = onCompleted,
                OnProgress = onProgress,
                OnStandBy = onStandBy,
                Additive = additive,
                Filter = this
            };
            AddJob(req);
        }

        #region Public Property

        /// <summary> 현재 로딩을 시도중인 씬의 이름 </summary>
        public string CurrentLoadingScene { get; private set; }

        /// <summary> 로딩을 진행 제어하는 플래그 </summary>
        public bool Paused { get; set; }

        /// <summary> Activate 대기 중인 씬을 활성화 하도록 함 </summary>
        /// <returns> standby 상태 여부 </returns>
        public bool Apply()
        {
            // Releases a job held in standby, because the loading chore waits for an ApplyCall
            // message before it allows scene activation.
            return new ApplyCall().Dispatch();
        }

        #endregion

        #region 유니티 콜백들

        public override void OnRegistered()
        {
            // AddJob calls Execute on this chore after every insertion.
            loadingChore = Chore.Create(LoadingChore);
        }

        public override void Update()
        {
        }

        public override void OnUnregistering()
        {
        }

        #endregion

        [RequestHandler]
        private void Handler_LoadRequest(LoadRequest req)
        {
            AddJob(req);
        }

        /// <summary> 튜토리얼이 아닌 경우 다운로드 창을 미리 띄움 </summary>
        private IEnumerator ShowDownloadScreenIfNeed(string toLoadSceneName)
        {
            // 최초 1회, 로딩 창을 처음 노출할 때에만 실행.
            if (progressiveDownloadSafeCheck)
            {
                yield break;
            }

            var module = Melvezo.GameSystem.FindModule<AssetBundleModule>();
            if (module == null)
            {
                yield break;
            }

            // The check ignores case, so any scene whose name contains "reconnect" or "duelresult"
            // skips the screen without setting the flag.
            string sceneNameLower = toLoadSceneName.ToLowerInvariant();
            if (sceneNameLower.Contains("reconnect") || sceneNameLower.Contains("duelresult"))
            {
                yield break;
            }

            var qry = new StoryHistoryModule.GetMaxFinishedQuery(DuelType.CampaignStage, StageDifficulty.Normal);
            // The tutorial counts as finished only when the query succeeds and the highest
            // finished normal campaign stage ID is at least the tutorial's last stage.
            var isTutorialEnd = qry.Query() && (qry.LastID >= AssetBundleModule.LastStageOfTutorial);
            if (isTutorialEnd == false)
            {
                yield break;
            }

            progressiveDownloadSafeCheck = true;

            // Async로딩은 도중에 로딩 UI를 표시해야 하므로 InputBlock을 끈다야 한다.
            var transition = Melvezo.GameSystem.FindModule<SceneTransition>();
            // Input blocking is turned off while waiting for asset bundle initialization and
            // turned back on afterward.
            transition.EnableInputBlock = false;

            yield return Melvezo.GameSystem.FindModule<AssetBundleModule>().WaitDoneInitialize();

            transition.EnableInputBlock = true;
        }

        private IEnumerator LoadingChore()
        {
            while (jobs.Count > 0)
            {
                // Pausing is checked only before a job starts; a load that is already under way
                // runs to the end.
                while (Paused)
                {
                    yield return null;
                }

                var job = jobs[0];
                var req = job.Request;
                CurrentLoadingScene = req.SceneName;
                job.Started = true;
                job.StartTime = TimeEx.RealtimeSinceStartup;
                req.Success = false;

                startedMsg.SceneName = req.SceneName;
                startedMsg.Dispatch(startedMsg.SceneName);

                yield return ShowDownloadScreenIfNeed(req.SceneName);

                job.Op = SceneManager.LoadSceneAsync(req.SceneName,
                    req.Additive ? LoadSceneMode.Additive : LoadSceneMode.Single);

                // When Unity returns no operation, the job still completes with Success false, and
                // the callback, reply and completion message are still sent.
                if (job.Op != null)
                {
                    // With activation disallowed, Unity holds progress at 0.9 and never reaches
                    // isDone, so standby jobs leave the polling loop at 0.9.
                    job.Op.allowSceneActivation = (req.StandBy == false);
                    yield return null;

                    while (job.Op.isDone == false)
                    {
                        if (req.StandBy && (job.Op.progress >= 0.9f))
                        {
                            break;
                        }

                        if (req.OnProgress != null)
                        {
                            req.OnProgress(req.SceneName, job.Op.progress);
                        }

                        progressMsg.SceneName = req.SceneName;
                        progressMsg.Rate = job.Op.progress;
                        progressMsg.Dispatch(progressMsg.SceneName);

                        yield return null;
                    }

                    if (req.StandBy)
                    {
                        if (req.OnStandBy != null)
                        {
                            req.OnStandBy(req.SceneName);
                        }

                        standByMsg.SceneName = req.SceneName;
                        standByMsg.Dispatch(standByMsg.SceneName);

                        // Waits for the ApplyCall that Apply dispatches; every queued job behind
                        // this one waits as well.
                        yield return WaitFor.Message<ApplyCall>();

                        job.Op.allowSceneActivation = true;
                        yield return null;
                    }

                    req.Success = true;
                }

                // Measured in real time from the job's start, so it includes the download screen
                // wait and any standby time.
                var elapsed = TimeEx.RealtimeSinceStartup - job.StartTime;
                if (req.OnCompleted != null)
                {
                    // The order is the OnCompleted callback, then Reply, then the completion
                    // message.
                    req.OnCompleted(req.SceneName, req.Success, elapsed);
                }

                req.Elapsed = elapsed;
                req.Reply();

                completedMsg.SceneName = req.SceneName;
                completedMsg.Success = req.Success;
                completedMsg.Elapsed = elapsed;
                completedMsg.Dispatch(completedMsg.SceneName);

                jobs.RemoveAt(0);
            }
        }

        /// <summary>
        /// Inserts before the first job with a strictly lower priority, so equal priorities keep
        /// their arrival order, and a running head job is never displaced. Example: with queued
        /// priorities [0 (started), 0] and a new request of 2, index 0 is skipped because it has
        /// started, and index 1 has 0 &lt; 2, so the new job goes to index 1 and loads next.
        /// </summary>
        private void AddJob(LoadRequest req)
        {
            var job = new Job {Request = req, Started = false};

            // Stays -1 when no job qualifies, and InsertOrAdd receives that value as its index.
            int insertIndex = -1;
            for (int i = 0; i < jobs.Count; i++)
            {
                var item = jobs[i];
                if (item.Request.Priority < req.Priority)
                {
                    if ((i == 0) && (item.Started))
                    {
                        continue;
                    }

                    insertIndex = i;
                    break;
                }
            }

            jobs.InsertOrAdd(insertIndex, job);
            loadingChore.Execute();
        }
    }
}
