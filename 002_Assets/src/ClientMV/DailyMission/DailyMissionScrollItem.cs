/*
 * Fills one daily-mission row of a scrolling list from a DailyMissionItem and wires its reward and
 * move buttons. SetData stores the item and redraws. OnEnable redraws from the item already
 * stored, so a row that is reactivated shows its current item again. UpdateData writes the title,
 * description, percent, count and status, then SetRewards clears the reward group and calls
 * SetReward once per reward, and SetReward creates an icon only for a positive count. Both button
 * handlers read Item when clicked, so they act on whichever item was set last.
 */
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.UI;
using ClientMV.Localization;
using ClientMV.Sound;
using ClientMV.Data;

namespace ClientMV.DailyMission
{

#region ##### DailyMissionScrollItem #####

/// <summary>
/// 일간 임무 개별 아이템의 스크롤 뷰의 컨트롤을 담당합니다.
///
/// 스크롤 내에서의 코루틴 사용은 무한 스크롤로 이벤트 처리를 받을 수 없기 때문에 사용하지 않는다.
///
/// </summary>
public class DailyMissionScrollItem : ScrollItem
{
	#region ##### Variables #####

	// UI

	[SceneObject("./")]
	private StatusSelector statusSelector = null;

	[SceneObject("./Title")]
	private Text titleText = null;

	[SceneObject("./MissionText")]
	private Text contentText = null;

	[SceneObject("./Number")]
	private Text stateText = null;

	[SceneObject("./PercentText")]
	private Text percentText = null;

	[SceneObject("./MoveButton")]
	private Button moveButton = null;

	[SceneObject("./RewardButton")]
	private Button rewardButton = null;

	[SceneObject("./RewardsGroup")]
	private Transform rewardsGroup = null;

	[SceneObject("./RewardsGroup_New/RewardsItem")]
	private GameObject rewardsItemPrefab = null;

	// Data
	public DailyMissionItem Item { get; private set; }


	#endregion

	#region ##### MonoBehaviour Lifecycle #####

	/// <summary>
	/// Listeners are added once per instance. The lambdas read Item when they run, not when they
	/// are registered, so they stay correct after SetData swaps the item.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		rewardButton.onClick.AddListener(() =>
		{
			SoundModule.PlayUISound(UISound.Click, rewardButton.gameObject);
			// The click sound always plays, but the reward event is dispatched only for an item
			// that is present and not yet done.
			if (this.Item != null && !this.Item.IsDone)
			{
				OpenMissionRewards stateEvent = new OpenMissionRewards();
				stateEvent.Name = this.Item.Data.Name;
				stateEvent.Dispatch();
			}
		});

		moveButton.onClick.AddListener(() =>
		{
			SoundModule.PlayUISound(UISound.Click, moveButton.gameObject);
			new MoveToMissionObjective(this.Item.Data.Name).Dispatch();
		});
	}

	protected override void OnEnable()
	{
		// Before the first SetData, Item is null and UpdateData returns without touching the UI.
		UpdateData();
	}

	#endregion

	#region ##### ScrollItem Interface #####

	public override void SetData(IScrollItemData scrollData)
	{
		// The 'as' cast leaves Item null when the data is not a DailyMissionItem. UpdateData then
		// returns early, and the row keeps the texts it showed before.
		this.Item = scrollData as DailyMissionItem;
		this.UpdateData();
	}

	#endregion

	#region ##### Private Methods #####

	private void UpdateData()
	{
		if (this.Item == null)
		{
			return;
		}

		// If the reward entry is missing, the whole refresh stops, including title and progress,
		// so the row keeps its earlier contents.
		RewardData rewardData = DB.RewardDataRepository.GetRewardData(this.Item.Data.RewardName);
		if (rewardData == null)
		{
			return;
		}

		titleText.SetTextTranslator(this.Item.GetTitleKey());
		this.Item.SetDescTranslator(contentText);
		moveButton.SetActive(this.Item.Data.MoveTo != MVStateModule.State.None);

		// The float division keeps the fraction before scaling: 3 of 4 gives 75. The int cast
		// truncates, so 2 of 3 gives 66. Overshoot is clamped on the next line, so 6 of 4 gives
		// 150, which becomes 100.
		int percent = (int)((float)this.Item.CurrentCount / this.Item.Data.ObjectiveCount * 100);
		percent = Mathf.Min(percent, 100);
		percentText.CheckDefaultFont().text = string.Format("{0}%", percent);

		// Reward icons are drawn in grayscale with a dim count once the mission is done.
		SetRewards(rewardData, !this.Item.IsDone);

		// The "After" or "Before" status is chosen by count, and the count text is only rewritten
		// in the "Before" branch.
		if (this.Item.CurrentCount >= this.Item.Data.ObjectiveCount)
		{
			statusSelector.Set("After");
		}
		else
		{
			statusSelector.Set("Before");
			stateText.CheckDefaultFont().text = string.Format("{0}/{1}", this.Item.CurrentCount, this.Item.Data.ObjectiveCount);
		}

		// This is checked last so "Disable" overrides whichever of "After" or "Before" was just
		// set.
		if (this.Item.IsDone)
		{
			statusSelector.Set("Disable");
		}
	}

	private void SetRewards(RewardData data, bool enable)
	{
		// Old icons are removed first so repeated refreshes do not stack duplicates.
		rewardsGroup.ClearChildren();

		foreach (var d in data.ToAvailableList())
		{
			switch (d.Type)
			{
				// Card and RandomBox share the "Card" icon state. Product types not listed in this
				// switch add no icon.
				case ProductType.Card:
				case ProductType.RandomBox:
					SetReward("Card", d.Count, enable);
					break;
				case ProductType.Leader:
					SetReward("Leader", d.Count, enable);
					break;
				case ProductType.Title:
					SetReward("Title", d.Count, enable);
					break;
				case ProductType.Money:
					// For Money, a personal chest key entry with the product's name supplies its
					// KeyIcon as the state. Otherwise the product name itself is used as the
					// state.
					var key = DB.RandomBoxDataRepository.GetPersonalChestKeyData(d.Name);
					if (key != null)
					{
						SetReward(key.KeyIcon, d.Count, enable);
					}
					else
					{
						SetReward(d.Name, d.Count, enable);
					}
					break;
				case ProductType.Exp:
					SetReward("Exp", d.Count, enable);
					break;
			}
		}
	}

	private void SetReward(string state, int count, bool enable)
	{
		// Zero or negative counts create nothing.
		if (count > 0)
		{
			var itemInst = GameObject.Instantiate(rewardsItemPrefab.gameObject, rewardsGroup) as GameObject;
			// Each new icon goes last, so icons follow the order of ToAvailableList.
			itemInst.transform.SetAsLastSibling();
			itemInst.SetActive(true);

			var frameSelector = itemInst.GetComponent<UI.StateSelector.StateSelector_V3>();
			frameSelector.Set(state);

			// Every Text under the icon receives the count.
			var countTexts = itemInst.GetComponentsInChildren<Text>();
			foreach (var countText in countTexts)
			{
				countText.CheckDefaultFont().text = count.ToString();
			}

			itemInst.GetComponentInChildren<UIEffect>().UseGrayscale = !enable;
			// Only the first Text found is recolored: a dim gray when the reward is disabled,
			// white otherwise.
			itemInst.GetComponentInChildren<Text>().color = !enable ? ColorEx.FromARGB("FF545E65") : Color.white;
		}
	}

	#endregion
}

#endregion
}
