/*
 * Shows one special-mission stage as an icon with three stacked CanvasGroup layers (current,
 * locked, unlocked) and a gauge of star markers. Awake finds the children and hides every layer.
 * Init picks a layer from the stage's clear state, shows the stage number and sets whether the
 * button can be clicked, then returns how many of the three stars are earned. ReadyToAddStage and
 * AddIcon are used as a pair. The first shows the unlocked layer over a transparent current layer
 * and stops the Animator. The tween returned by the second crossfades to the current layer and
 * restores the Animator and the button when it finishes.
 */
using ClientMV.Localization;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using DG.Tweening;

using System.Collections.Generic;
using System.Linq;

using ClientMV.Protocol;
using ClientMV.Data;
using Melvezo;

namespace ClientMV.UI.SpecialMission
{
    partial class SpecialMissionStageIcon : MonoBehaviour
    {
        private void Awake()
        {
            current = transform.FindChildByName<CanvasGroup>("Current");
            locked = transform.FindChildByName<CanvasGroup>("Locked");
            unlocked = transform.FindChildByName<CanvasGroup>("Unlocked");

            // The markers are kept in hierarchy order, so index i stands for star i+1 in
            // SetAchieve, which reads indices 0 to 2; the gauge must therefore hold at least three
            // StatusSelectors.
            achieveList = new List<StatusSelector>(transform.FindChildByName("ProgressGauge").GetComponentsInChildren<StatusSelector>());
            foreach (var iter in achieveList)
            {
                iter.Set("NoAchieve");
            }

            current.SetActive(false);
            locked.SetActive(false);
            unlocked.SetActive(false);
        }

        public int Init(int index, SpecialMissionData data)
        {
            switch (data.ClearData.State)
            {
                case StageState.Cleared:
                    unlocked.SetActive(true);
                    // PadLeft gives every number at least two digits: stage 7 shows "07", and
                    // stage 12 stays "12".
                    unlocked.GetComponentInChildren<Text>().CheckDefaultFont().text = data.Number.ToString().PadLeft(2, '0');
                    GetComponent<Button>().interactable = true;
                    break;
                case StageState.ToClear:
                    current.SetActive(true);
                    current.GetComponentInChildren<Text>().CheckDefaultFont().text = data.Number.ToString().PadLeft(2, '0');
                    GetComponent<Button>().interactable = true;
                    break;
                // A locked stage shows no number, and its button is disabled.
                case StageState.NotCleared:
                    locked.SetActive(true);
                    GetComponent<Button>().interactable = false;
                    break;
            }

            // Stars are read and counted for every state, including locked stages.
            return SetAchieve(data.ID);
        }

        private int SetAchieve(int stageID)
        {
            // 이전 스테이지 정보 받아옴
            StageHistoryRow stageHistoryInfo = GameSystem.FindModule<StoryHistoryModule>().GetSubQuestInfo(stageID);

            bool[] objectiveValue = {
                stageHistoryInfo.star1,
                stageHistoryInfo.star2,
                stageHistoryInfo.star3
            };
            
            for (int i = 0; i < objectiveValue.Length; i++)
            {
                if (objectiveValue[i])
                    achieveList[i].Set("Achieve");
                else
                    achieveList[i].Set("NoAchieve");
            }

            // Counts the true flags, from 0 to 3; for example, star1 and star3 earned with star2
            // missing returns 2.
            return objectiveValue.Count(x => x);
        }

        public void ReadyToAddStage()
        {
            GetComponent<Button>().interactable = false;

            unlocked.SetActive(true);

            // The number is copied from the current layer so that both layers of the crossfade
            // show the same text.
            unlocked.GetComponentInChildren<Text>().CheckDefaultFont().text = current.GetComponentInChildren<Text>().text;
            current.SetActive(true);
            current.alpha = 0;

            // The Animator stays off until the sequence from AddIcon completes and switches it
            // back on.
            gameObject.GetComponent<Animator>().enabled = false;
        }

        public Tween AddIcon()
        {
            var seq = DOTween.Sequence();
            // Join makes the two fades run in parallel: current goes from 0 to 1 while unlocked
            // goes from 1 to 0, both linearly over one second.
            seq.Join(DOTween.To(() => current.alpha, (x) => current.alpha = x, 1, 1).SetEase(Ease.Linear));
            seq.Join(DOTween.To(() => unlocked.alpha, (x) => unlocked.alpha = x, 0, 1).SetEase(Ease.Linear));
            // This only gives the right result after ReadyToAddStage has set current.alpha to 0;
            // otherwise the first fade has nothing to animate.
            seq.OnComplete(()=> {
                gameObject.GetComponent<Animator>().enabled = true;
                unlocked.SetActive(false);
                GetComponent<Button>().interactable = true;
            });

            return seq;
        }
    }
}
