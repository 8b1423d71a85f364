/*
 * Shows one stage in a chapter as one of three canvas groups: cleared, current or locked. It also
 * shows a three-star progress gauge. Init picks the group from the stage state and returns how
 * many stars are earned, which it reads from the story history module. ReadyToAddStage and then
 * AddIcon animate a cleared icon turning into the current one: the first stages both groups, and
 * the second cross-fades them and restores the Animator and button.
 */
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Protocol;
using Melvezo;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.SpecialMission
{
	using StageState = ClientMV.Data.StageState;
	class SpecialMissionStageIcon : MonoBehaviour
	{
		CanvasGroup current;
		CanvasGroup locked;
		CanvasGroup unlocked;
		List<StatusSelector> achieveList;

		void Awake()
		{
			current = transform.FindChildByName<CanvasGroup>("Current");
			locked = transform.FindChildByName<CanvasGroup>("Locked");
			unlocked = transform.FindChildByName<CanvasGroup>("Unlocked");
			// Every StatusSelector under ProgressGauge is collected and reset. SetAchieve indexes
			// the first three, so at least three must exist.
			achieveList = new List<StatusSelector>(transform.FindChildByName("ProgressGauge").GetComponentsInChildren<StatusSelector>());
			foreach (var item in achieveList)
			{
				item.Set("NoAchieve");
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
					// Stage numbers are padded to two digits, so 7 shows as "07".
					FontManager.CheckDefaultFont(unlocked.GetComponentInChildren<Text>()).text = data.Number.ToString().PadLeft(2, '0');
					GetComponent<Button>().interactable = true;
					break;
				case StageState.ToClear:
					current.SetActive(true);
					FontManager.CheckDefaultFont(current.GetComponentInChildren<Text>()).text = data.Number.ToString().PadLeft(2, '0');
					GetComponent<Button>().interactable = true;
					break;
				case StageState.NotCleared:
					locked.SetActive(true);
					GetComponent<Button>().interactable = false;
					break;
			}

			return SetAchieve(data.ID);
		}

		int SetAchieve(int stageID)
		{
			var subQuestData = GameSystem.FindModule<StoryHistoryModule>().GetSubQuestInfo(stageID);

			// The three star flags fill the first three gauge slots in order. For example, true,
			// false, true sets Achieve, NoAchieve, Achieve and returns 2.
			bool[] boolList = new bool[] { subQuestData.star1, subQuestData.star2, subQuestData.star3 };
			for (int i = 0; i < boolList.Length; i++)
			{
				achieveList[i].Set(boolList[i] ? "Achieve" : "NoAchieve");
			}
			return boolList.Count(x => x);
		}

		// 스테이지 추가 1단계 : 이펙트 전까지
		public void ReadyToAddStage()
		{
			GetComponent<Button>().interactable = false;
			unlocked.SetActive(true);
			// The current group's number is copied to the unlocked group, so both faces show the
			// same number during the cross-fade.
			FontManager.CheckDefaultFont(unlocked.GetComponentInChildren<Text>()).text = current.GetComponentInChildren<Text>().text;
			current.SetActive(true);								//current상태의 이펙트를 보여줌
			current.alpha = 0f;
			// The Animator is turned off so it cannot override the alpha tweens. AddIcon's
			// completion turns it back on.
			gameObject.GetComponent<Animator>().enabled = false;
		}

		// 스테이지 추가 2단계 : 전환 이펙트
		public Tween AddIcon()
		{
			Sequence seq = DOTween.Sequence();
			// Both one-second linear fades are joined, so they run at the same time.
			seq.Join(DOTween.To(() => current.alpha, (x) =>
			{
				current.alpha = x;
			}, 1f, 1f).SetEase(Ease.Linear));
			seq.Join(DOTween.To(() => unlocked.alpha, (x) =>
			{
				unlocked.alpha = x;
			}, 0f, 1f).SetEase(Ease.Linear));

			seq.OnComplete(() =>
			{
				this.gameObject.GetComponent<Animator>().enabled = true;
				unlocked.SetActive(false);
				GetComponent<Button>().interactable = true;
			});

			return seq;
		}
	}
}
