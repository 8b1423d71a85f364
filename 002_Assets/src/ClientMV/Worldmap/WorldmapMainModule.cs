/*
 * Drives the campaign world map. On registration it loads the StageMap prefab, builds two render
 * textures for cross-fades, opens the chapter of a requested or succeeding stage, and may start a
 * stage at once. Chapter changes from swipes, arrow messages and stage starts build a new
 * StageMap, capture before and after images into prevRT and nextRT, cross-fade between them, then
 * destroy the old map. inputBlock stays active during these transitions, and the drag and chapter
 * handlers do nothing while it is active. Coroutines resume on WorldmapContinueMessage, dispatched
 * when a tween or cross-fade finishes.
 */
using System.Collections;
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using static ClientMV.Data.CampaignStageGroupData;

namespace ClientMV.Worldmap
{
    using static ClientMV.Data.DB;
    class WorldmapMainModule : Module
    {
        /// <summary>
        /// Answered by OnQuery, which rebuilds the map before filling FoundGameObject.
        /// </summary>
        public class FindStageObjectQuery : QueryBase
        {
            public int StageNumber;
            [QueryReply]
            public GameObject FoundGameObject;
        }

        private class WorldmapContinueMessage : MessageBase { }
        /// <summary>
        /// A single instance is dispatched every time. SequentialMove and Transit both wait for
        /// this message type.
        /// </summary>
        private static WorldmapContinueMessage continueMessage = new WorldmapContinueMessage();

        /// <summary>
        /// Written by CreateStageMap each time a map is built, so it holds the page of the most
        /// recently created map.
        /// </summary>
        private const string LAST_ACCESSED_CAMPAIGN_PAGE_NO_KEY = "LastAccessedCampaignPageNo";

        /// <summary>
        /// A static readonly field is evaluated once from the screen width at that moment, for
        /// example 1920 gives 192 pixels. Later resolution changes do not update it.
        /// </summary>
        private static readonly float SWIPE_TOLERANCE = Screen.width / 10.0f;

        /// <summary>
        /// Waited before each region cross-fade in SequentialMove.
        /// </summary>
        private static readonly float REGION_TRANSITION_DELAY = 0.7f;
        /// <summary>
        /// Waited after the final cross-fade of SequentialMove, and before a stage starts on the
        /// page already shown.
        /// </summary>
        private static readonly float TRANSITION_DELAY = 2f;
        /// <summary>
        /// Length in seconds of the tween that slides a region between two of its locations.
        /// </summary>
        private static readonly float CAMERA_MOVE_DURATION = 1.6f;

        [SceneObject("WorldmapCamera")]
        private new Camera camera;

        [SceneObject("WorldmapCanvas")]
        private Canvas canvas;

        [SceneObject("WorldmapCanvas/ProgressMap")]
        private GameObject progressMap;

        [SceneObject("WorldmapCanvas/Transition")]
        private GameObject transition;

        [SceneObject("WorldmapCanvas/Transition/PrevRT")]
        private RawImage prevRT;

        [SceneObject("WorldmapCanvas/Transition/NextRT")]
        private RawImage nextRT;

        [SceneObject("WorldmapCanvas/InputBlock")]
        private GameObject inputBlock;

        private StageMap stageMapPrefab;
        private GameObject currentRegion;
        private StageMap currentStageMap;
        private Vector2 beginDraggedPosition = new Vector2();

        private Chore chore;

        public override void OnRegistered()
        {
            // Must load before Initialize, because CreateStageMap instantiates this prefab.
            stageMapPrefab = BundleResources.Load<StageMap>("Prefabs/CampaignMode/StageMap");

            // The render textures have to exist before any Transit captures into them.
            InitializeTransition();

            if (GameSystem.FindModule<TutorialModule>().HideBackButton() || JoinBattleLineModule.IsTutorial)
            {
                // OnUnregistering checks the same condition and dispatches LockSceneTranslate =
                // false to undo this.
                new ClientMV.UI.UIHistoryModule.SetBackButton() { LockSceneTranslate = true }.Dispatch();
            }

            // 월드맵 장면의 ModuleSetup 이 등록하면 MVStateModule 이 연 스테이지의 지도를 열고, 요청된 스테이지를 시작합니다
            var worldmap = GameSystem.FindModule<MVStateModule>().WorldmapToShow;
            // A null WorldmapToShow or InitialStageID makes Initialize fall back to the succeeding
            // stage's chapter.
            Initialize(worldmap?.InitialStageID);
            if (worldmap?.AutoStartStageID != null)
                StartStage(worldmap.AutoStartStageID.Value);
        }

        public override void OnUnregistering()
        {
            // Releases the render textures created in InitializeTransition.
            var prevTexture = prevRT.texture as RenderTexture;
            if (prevTexture != null)
                prevTexture.Release();

            var nextTexture = nextRT.texture as RenderTexture;
            if (nextTexture != null)
                nextTexture.Release();

            // Stops a running chapter change or stage walk so that it does not touch objects after
            // the module is gone.
            if (chore != null && chore.IsExecuting)
            {
                chore.Cancel();
            }

            if (GameSystem.FindModule<TutorialModule>().HideBackButton() || JoinBattleLineModule.IsTutorial)
            {
                new ClientMV.UI.UIHistoryModule.SetBackButton() { LockSceneTranslate = false }.Dispatch();
            }
        }

        /// <summary>
        /// A null ID, or one above the last stage ID, uses the succeeding stage's group instead.
        /// For example, with last ID 120 a request for 130 falls back. It does not destroy an
        /// existing map, so OnQuery destroys the old one before calling it.
        /// </summary>
        public void Initialize(int? stageID)
        {
            CampaignStageGroupData initialStageData;
            if (stageID != null && stageID.Value <= CampaignStageDataManager.GetLastStageID())
            {
                initialStageData = CampaignStageDataManager.GetStageGroupDataByStageID(stageID.Value);
            }
            else
            {
                var nextStageID = CampaignStageDataManager.GetSucceedingStageID();
                initialStageData = CampaignStageDataManager.GetStageGroupDataByStageID(nextStageID);
            }

            currentStageMap = CreateStageMap(initialStageData);
        }

        private void InitializeTransition()
        {
            var rect = canvas.GetComponent<RectTransform>();

            prevRT.rectTransform.sizeDelta = rect.sizeDelta;
            // Both textures take the canvas sizeDelta with a 24-bit depth buffer, so a 1280×720
            // canvas gives 1280×720 textures.
            prevRT.texture = new RenderTexture(
                (int)rect.sizeDelta.x, (int)rect.sizeDelta.y, 24);

            nextRT.rectTransform.sizeDelta = rect.sizeDelta;
            nextRT.texture = new RenderTexture(
                (int)rect.sizeDelta.x, (int)rect.sizeDelta.y, 24);

            transition.SetActive(false);
            inputBlock.SetActive(false);
        }

        public void StartStage(int stageID)
        {
            // Unknown stage IDs are ignored.
            if (!CampaignStageDataManager.ContainsStageData(stageID))
                return;

            var stageGroupData = CampaignStageDataManager.GetStageGroupDataByStageID(stageID);
            // On the page already shown, input is blocked for TRANSITION_DELAY, then the stage
            // starts. Otherwise SequentialMove walks the current map's node path to the target
            // page and starts the stage once it completes.
            if (currentStageMap.Data.Page == stageGroupData.Page)
            {
                inputBlock.SetActive(true);
                IxmeZa.DOVirtualEx.DelayedCallFix(TRANSITION_DELAY, () =>
                {
                    inputBlock.SetActive(false);
                    StartStageInternal(stageID);
                });
            }
            else
            {
                chore = Chore.Execute(SequentialMove(stageGroupData.Page, currentStageMap.Data.GetNodePath(), () =>
                {
                    StartStageInternal(stageID);
                }));
            }
        }

        private void StartStageInternal(int stageID)
        {
            var stageData = CampaignStageDataManager.GetStageDataByID(stageID);
            // An intro-comics stage switches to its comics scene. A duel is created afterwards
            // through NextAction only when the stage is also a battle; otherwise NextAction stays
            // null.
            if (stageData.IsIntroComics())
            {
                System.Action nextAction = null;
                if (stageData.IsBattle)
                {
                    nextAction = () =>
                    {
                        // 듀얼시작 (스테이지 데이터 넘김)
                        DuelScene.DuelFactory.CreateDuel(stageData);
                    };
                }

                GameSystem.Dispatch(new MVStateModule.SwitchToCampaignComics
                {
                    SceneName = stageData.Comics,
                    ComicsStageID = stageData.ID,
                    NextAction = nextAction
                });
            }
            else
            {
                DuelScene.DuelFactory.CreateDuel(stageData);
            }
        }

        private StageMap CreateStageMap(CampaignStageGroupData stageGroupData)
        {
            // Parents the map under progressMap and resets its local transform, so it sits at the
            // container's origin.
            var stageMap = Instantiate(stageMapPrefab, progressMap.transform);
            stageMap.transform.localPosition = Vector3.zero;
            stageMap.transform.localRotation = Quaternion.identity;
            stageMap.transform.localScale = Vector3.one;
            stageMap.Initialize(stageGroupData);

            PlayerPrefs.SetInt(LAST_ACCESSED_CAMPAIGN_PAGE_NO_KEY, stageGroupData.Page);
            return stageMap;
        }

        /// <summary>
        /// Each node whose RegionName differs from the previous node loads that region prefab,
        /// places it so the named location sits at the origin, and cross-fades to it. The first
        /// node is compared with a freshly constructed Node. A node in the same region instead
        /// slides the region to bring the location to the origin. A region without a prefab is
        /// skipped and currentRegion is kept.
        /// </summary>
        private IEnumerator SequentialMove(int nextPageNo, List<Node> path = null, System.Action onCompleteAction = null)
        {
            inputBlock.SetActive(true);

            // Starts as the old stage map, so the first region cross-fade, or the final one when
            // no region is loaded, destroys it.
            currentRegion = currentStageMap.gameObject;

            var prevNode = new Node();
            foreach (var node in path ?? new List<Node>())
            {
                if (prevNode.RegionName != node.RegionName)
                {
                    var regionPrefab = BundleResources.Load<GameObject>("Prefabs/DetailWorldmap/" + node.RegionName);
                    if (regionPrefab != null)
                    {
                        var region = Instantiate(regionPrefab, progressMap.transform);

                        region.transform.localRotation = Quaternion.identity;
                        region.transform.localScale = Vector3.one;
                        if (node.LocationName.IsNullOrEmpty())
                        {
                            region.transform.localPosition = Vector3.zero;
                        }
                        else
                        {
                            var location = region.transform.FindChildByName(node.LocationName);
                            // Negating the location's local position moves that location to the
                            // container origin.
                            region.transform.localPosition = -location.transform.localPosition;
                        }
                        region.SetActive(false);

                        yield return WaitFor.Seconds(REGION_TRANSITION_DELAY);

                        yield return Transit(currentRegion, region, () =>
                        {
                            Destroy(currentRegion);
                            currentRegion = region;
                        });
                    }
                }
                else
                {
                    var location = currentRegion.transform.FindChildByName(node.LocationName);
                    // After this, the coroutine waits for the continue message that the tween's
                    // OnComplete dispatches.
                    var tween = currentRegion.transform.DOLocalMove(-location.localPosition, CAMERA_MOVE_DURATION);
                    tween.SetEase(Ease.InOutExpo);
                    tween.OnComplete(() => GameSystem.Dispatch(continueMessage));

                    yield return WaitFor.Message<WorldmapContinueMessage>();
                }

                prevNode = node;
            }

            // The final cross-fade goes from whatever currentRegion holds to the new map, then
            // destroys it. The new map was saved to PlayerPrefs before this fade.
            var stageGroupData = CampaignStageDataManager.GetStageGroupData(nextPageNo);
            currentStageMap = CreateStageMap(stageGroupData);
            yield return Transit(currentRegion, currentStageMap.gameObject, () =>
            {
                Destroy(currentRegion);
                currentRegion = null;
            });
            yield return WaitFor.Seconds(TRANSITION_DELAY);

            inputBlock.SetActive(false);

            if (onCompleteAction != null)
                onCompleteAction();
        }

        /// <summary>
        /// Shows prev on top for one frame, then moves it to first sibling and hides next, and
        /// captures prev alone into prevRT. It then shows next, which draws over prev as a later
        /// sibling, and captures that into nextRT. The cross-fade overlay is shown between the two
        /// images, and its completion hides the overlay, runs the callback and dispatches the
        /// continue message.
        /// </summary>
        private IEnumerator Transit(GameObject prev, GameObject next, System.Action onCompleteAction)
        {
            prev.SetActive(true);
            prev.transform.SetAsLastSibling();

            yield return WaitFor.Update();

            prev.transform.SetAsFirstSibling();
            next.SetActive(false);
            CommonTools.CameraTool.CaptureSceneScreen(prevRT, camera);

            next.SetActive(true);
            CommonTools.CameraTool.CaptureSceneScreen(nextRT, camera);

            // Color and material are set on both images before the overlay is activated, so it
            // never shows with stale settings.
            var transitionEffectData = Singleton<Transition>.Single.GetData(Transition.EffectType.SimpleCrossFade);
            prevRT.color = transitionEffectData.PrevImageInitColor;
            prevRT.material = transitionEffectData.PrevImageMaterial;
            nextRT.color = transitionEffectData.NextImageInitColor;
            nextRT.material = transitionEffectData.NextImageMaterial;

            transition.SetActive(true);
            transitionEffectData.BeginTransit(prevRT, nextRT, null, () =>
            {
                transition.SetActive(false);
                onCompleteAction();

                GameSystem.Dispatch(continueMessage);
            }, 0.0f);

            yield return WaitFor.Message<WorldmapContinueMessage>();
        }

        [Handler]
        private void OnStartCampain(StageInfoScrollItem.StartCampain msg)
        {
            int squadID = msg.StageID;

            // When the unlock query is answered and reports the stage unavailable, the start is
            // ignored. An unanswered query lets the stage start.
            var query = new UnlockMessage.IsAvailableProgressQuery(squadID.ToString(), true);
            if (query.Query() && !query.IsAvailable)
                return;

            StartStageInternal(squadID);
        }

        [Handler]
        private void OnProgressMapBeginDragged(DragAssistant.BeginDragged msg)
        {
            beginDraggedPosition = msg.Data.position;
        }

        [Handler]
        void OnProgressMapDraged(DragAssistant.Dragged msg)
        {
            if (inputBlock.activeInHierarchy)
                return;

            // A swipe counts once horizontal travel exceeds SWIPE_TOLERANCE. Dragging left moves
            // to the next page and dragging right to the previous one. For example, with tolerance
            // 192 a move of -250 gives 250 > 192, so the page becomes Page + 1.
            var movedPos = msg.Data.position - beginDraggedPosition;
            var sign = Mathf.Sign(movedPos.x);

            if (sign * movedPos.x > SWIPE_TOLERANCE)
            {
                int pageNo = currentStageMap.Data.Page;
                if (sign < 0.0f) pageNo++;
                else pageNo--;

                ChangeChapter(pageNo);

                // ChangeChapter ignores unreachable pages, so the sound plays only when a change
                // actually starts.
                if (CampaignStageDataManager.IsReachableStageGroupData(pageNo))
                {
                    ClientMV.Sound.SoundModule.PlaySoundGroup("UI_Page_TurnOver");
                }
            }
        }

        [Handler]
        void OnChangeChapter(StageMap.ChangeChapter msg)
        {
            // Messages that arrive during a transition are dropped, not queued.
            if (inputBlock.activeInHierarchy)
                return;

            ChangeChapter(msg.PageNo);
        }

        [Handler]
        bool OnQuery(FindStageObjectQuery query)
        {
            // Rebuilds the map for the succeeding stage with no transition before searching it.
            // Returning false leaves the query unanswered.
            if (currentStageMap != null)
                Destroy(currentStageMap.gameObject);
            Initialize(null);

            var foundGameObject = currentStageMap.FindStageItem(query.StageNumber);
            if (foundGameObject == null)
                return false;

            query.FoundGameObject = foundGameObject;
            return true;
        }

        private void ChangeChapter(int pageNo)
        {
            // An unreachable page does nothing. Otherwise input is blocked, the new map is built
            // and saved to PlayerPrefs before the cross-fade, and the callback destroys the old
            // map and unblocks input.
            if (CampaignStageDataManager.IsReachableStageGroupData(pageNo))
            {
                inputBlock.SetActive(true);

                var nextStageGroupData = CampaignStageDataManager.GetStageGroupData(pageNo);
                var nextStageMap = CreateStageMap(nextStageGroupData);

                chore = Chore.Execute(Transit(currentStageMap.gameObject, nextStageMap.gameObject, () =>
                {
                    Destroy(currentStageMap.gameObject);
                    currentStageMap = nextStageMap;
                    inputBlock.SetActive(false);
                }));
            }
        }
    }
}
