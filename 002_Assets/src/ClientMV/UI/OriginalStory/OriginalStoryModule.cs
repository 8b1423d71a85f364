/*
 * Runs the original-story flow between the UI parts. On registration it loads saved progress,
 * pushes a history entry, then sends the comics table to the episode list. Its handlers relay
 * messages: an episode choice becomes InitStageList for the stage page, a stage start either
 * switches to the comic view or creates a duel, and the site button shows a notice. The UI parts
 * and the module talk only through these dispatched messages, not through direct references to
 * each other.
 */
using UnityEngine;
using IxmeZa;
using Melvezo;
using UnityEngine.UI;
using UnityEngine.Events;
using ClientMV.Data;
using ClientMV.DuelScene;
using DG.Tweening;
using ClientMV.Sound;

namespace ClientMV.UI.OriginalStory {
    using static ClientMV.Data.DB;
    public class OriginalStoryModule : Module {
        public override void OnRegistered() {
            base.OnRegistered();

            // Runs before ComicsDataTable is read below, so the table is sent after progress
            // loading.
            OriginalStoryDataManager.LoadProgress();

            var history								= new UIHistoryModule.PushHistory ();
			history.Name							= "OriginalStory";
			history.NameKey							= "Text/UIHistory/UIHistoryData/Name/OriginalStory";
			history.Dispatch ();

            var msg					        = new OriginalStoryMessage.InitStoryList();
            msg.ComicsDataTable   = OriginalStoryDataManager.ComicsDataTable;
            msg.Dispatch();
        }
        
        #region Message Handler
        [Handler]
        void OpenStageList(OriginalStoryMessage.OpenStageSelect msg) {
            // 에피소드 하나를 선택했을 때
            var initMsg = new OriginalStoryMessage.InitStageList();
            initMsg.episodeNumber = msg.episodeNumber;
            initMsg.ComicsData = msg.ComicsData;
            initMsg.Dispatch();
            
        }

        [Handler]
        void StartStage(OriginalStoryMessage.StartStage msg) {
            // Passes the stage on to the private overload below, which is chosen by its
            // OriginalStoryStageData parameter.
            this.StartStage(msg.StageData);
        }

        [Handler]
        void GoMarvelSite(OriginalStoryMessage.GoMarvel msg) {
            this.ShowNotice();
        }
        #endregion
        
        #region Internal Method
        void StartStage(OriginalStoryStageData stageData) {

            // Intro-comic stages open the comic view through the state module; every other stage
            // goes straight to a duel.
            if(stageData.IsIntroComics()) {
                var msg = new MVStateModule.SwitchToOriginalComics();
                msg.StageData = stageData;
                msg.Dispatch();
            }
            else {
                DuelFactory.CreateDuel(stageData);
            }
        }

        private void ShowNotice() {
            var canvas = GameObjectEx.Find("Main Canvas");
            // Each GoMarvel message creates a new notice under the "Main Canvas" object, so
            // repeated clicks stack several notices.
            var notice = BundleResources.Load<Button>("Prefabs/UI/Notice");
            var button = GameObject.Instantiate(notice, canvas.transform);
            button.onClick.AddListener(
                () => {
                    var cg = button.GetComponent<CanvasGroup>();
                    // A click fades the notice's CanvasGroup alpha to 0 over one second with
                    // DOTween, and the notice is destroyed only once the tween completes.
                    cg.DOFade(0, 1).OnComplete(
                        () => {
                            GameObject.Destroy(button.gameObject);
                        }
                    );
                }
            );
        }
        #endregion
    }
}
