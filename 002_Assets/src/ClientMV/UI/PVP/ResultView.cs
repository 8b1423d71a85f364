/*
 * Module that owns a duel result panel. On registration it instantiates the panel prefab under the
 * root canvas, caches its five text fields and hides it. A ShowResultView message fills the texts
 * and slides the panel in from above; the Close and OK buttons both slide it back up and
 * deactivate it. The handlers rely on the references cached in OnRegistered.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using IxmeZa;
using Melvezo;
using EvtaRel;
using EvtaRel.Duel;
using ClientMV.Localization;
using ClientMV.UI;

namespace ClientMV.UI.PVP
{
    public class ResultView : Module
    {
        /// <summary>
        /// Canvas that the instantiated panel is parented to.
        /// </summary>
        [SceneObject("Root/Canvas")]
        private Transform root;
        private GameObject resultViewPrefab;
        private GameObject resultView;
        private Text winText;
        private Text loseText;
        private Text timeText;
        private Text winnerDeckText;
        private Text loserDeckText;

        public override void OnRegistered()
        {
            // The prefab is loaded and instantiated once per registration; the instance is reused
            // for every result shown.
            resultViewPrefab = BundleResources.Load<GameObject>("Prefabs/UI/ResultView(Temp)");
            resultView = UnityEngine.Object.Instantiate(resultViewPrefab, root);
            resultView.name = "ResultView";

            // Text references are looked up by child name, so renaming these children in the
            // prefab breaks the lookups.
            winText = resultView.FindChildByName<Text>("WinText");
            loseText = resultView.FindChildByName<Text>("LoseText");
            timeText = resultView.FindChildByName<Text>("TimeText");
            winnerDeckText = resultView.FindChildByName<Text>("WinnerDeckText");
            loserDeckText = resultView.FindChildByName<Text>("LoserDeckText");

            // Hidden until a ShowResultView message arrives.
            resultView.SetActive(false);
        }
        
        /// <summary>
        /// 모든 text가 한 스크립트에서 참조하기 때문에 따로 뺏습니다.
        /// </summary>
        private void CreateInfomation(ShowResultView msg)
        {
            // The size tags are rich-text markup that enlarge the label part of each line.
            winText.CheckDefaultFont().text = string.Format("<size=45>WIN</size>     {0}", msg.Winner);
            loseText.CheckDefaultFont().text = string.Format("<size=45>LOSE</size>     {0}", msg.Loser);
            // Minutes and Seconds are TimeSpan components, so 1 h 5 min 7 s prints as 5 min : 7
            // sec.
            timeText.CheckDefaultFont().text = string.Format("<size=45>TOTAL   TIME</size>\n" + "{0} min   :   {1} sec", msg.ElapsedTime.Minutes, msg.ElapsedTime.Seconds);
            winnerDeckText.CheckDefaultFont().text = string.Format("<size=45>{0}'s   HISTORY</size>\n" + "RECRUIT CHARACTER :  {1}\nUSE ACTION CARD :  {2}", msg.Winner, msg.UsedCharacterCardOfWinner, msg.UsedActionCardOfWinner);
            loserDeckText.CheckDefaultFont().text = string.Format("<size=45>{0}'s   HISTORY</size>\n" + "RECRUIT CHARACTER :  {1}\nUSE ACTION CARD :  {2}", msg.Loser, msg.UsedCharacterCardOfLoser, msg.UsedActionCardOfLoser);
        }

        [Handler]
        private void OnShowResultView(ShowResultView msg)
        {
            CreateInfomation(msg);

            // Moves the panel to y 300 while it is still inactive, waits 0.2 s, activates it, then
            // eases it to y 0 over 0.3 s, so it never appears at its previous position.
            var sequence = DOTween.Sequence();
            sequence
                .AppendCallbackFix(() => resultView.transform.localPosition = new Vector3(0, 300, 0))
                .AppendIntervalFix(0.2f)
                .AppendCallbackFix(() => resultView.SetActive(true))
                .Append(resultView.transform.DOLocalMoveY(0, 0.3f).SetEase(Ease.OutExpo));
        }

        [Handler("ResultView/Close")]
        private void OnCloseButton(MVUIInputModule.MVUIClick msg)
        {
            // Slides the panel up to y 300 over 0.2 s and deactivates it only after the tween
            // completes.
            var sequence = DOTween.Sequence();
            sequence
                .Append(resultView.transform.DOLocalMoveY(300, 0.2f).SetEase(Ease.InExpo))
                .OnComplete(() => resultView.SetActive(false));
        }

        [Handler("ResultView/OK")]
        private void OnOKButton(MVUIInputModule.MVUIClick msg)
        {
            // Same exit animation as the close button.
            var sequence = DOTween.Sequence();
            sequence
                .Append(resultView.transform.DOLocalMoveY(300, 0.2f).SetEase(Ease.InExpo))
                .OnComplete(() => resultView.SetActive(false));
        }

        /// <summary>
        /// Payload sent to show the result panel.
        /// </summary>
        public class ShowResultView : MessageBase
        {
            public DuelType DuelType { get; set; }
            public string Winner { get; set; }
            public string Loser { get; set; }
            public PlayerNo WinnerNo { get; set; }
            public PlayerNo LoserNo { get; set; }
            public System.TimeSpan ElapsedTime { get; set; }
            public int UsedCharacterCardOfWinner { get; set; }
            public int UsedActionCardOfWinner { get; set; }
            public int UsedCharacterCardOfLoser { get; set; }
            public int UsedActionCardOfLoser { get; set; }
        }

    }
}
