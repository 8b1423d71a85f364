/*
 * Shows an event's quest panel and keeps it in step with the messages it receives. Initialize
 * fills the title, the background art, the dates, the remaining time, the overall progress, the
 * total reward and the quest list. Update recomputes the progress and refreshes the quest list.
 * The receive button sends a ReceiveReward request, whose reply, together with the red-dot
 * message, drives the button's state. The event data stored by Initialize is what the later
 * handlers and the button click read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ClientMV.AssetBundle;
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Protocol;
using ClientMV.Sound;
using ClientMV.UI;
using ClientMV.UI.MVLayoutGroup;
using ClientMV.UI.StateSelector;
using EvtaRel;
using DG.Tweening;
using Melvezo;
using DrasaBex;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
	using static ClientMV.Data.DB;
	public class EventQuestUI : MVUIPartBehaviour
	{
		[SceneObject("./Background")]
		private Image background;

		[SceneObject("./RemainTimeGroup")]
		private StateSelector_V3 remainTimeSelector;
		[SceneObject("./Text_RemainTime")]
		private Text remainTimeText;

		[SceneObject("./DateGroup")]
		private Image dateGroup;
		[SceneObject("./Text_Date")]
		private Text dateText;

		[SceneObject("./Text_Title")]
		private Text titleText;

		[SceneObject("./ProgressGroup")]
		private StateSelector_V3 totalRewardSelector;

		[SceneObject("./GaugeBar")]
		private StatusSelector progressSelector;
		[SceneObject("./GaugeBar")]
		private MVProgressBar progressBar;
		[SceneObject("./Text_Progress")]
		private Text detailProgressText;

		[SceneObject("./RewardIcon")]
		private RewardIcon rewardIcon;
		[SceneObject("./Text_RewardPrice")]
		private Text rewardCountText;
		[SceneObject("./Button_ReceiveReward")]
		private Button receiveButton;
		[SceneObject("./Button_ReceiveReward")]
		private StatusSelector receiveButtonSelector;

		[SceneObject("./ScrollRect")]
		private ScrollRect scrollRect;
		[SceneObject("./ItemGroup")]
		private Transform itemGroup;
		[SceneObject("./Content")]
		private MVVerticalLayoutGroup contentLayoutGroup;
		[SceneObject("./Content/ItemGroup")]
		private MVVerticalLayoutGroup itemGroupLayoutGroup;

		[SerializeField]
		private EventQuestScrollItem eventQuestItemSample;

		private CanvasGroup canvasGroup;
		private EventNewsItem eventNewsData;
		private List<EventQuestScrollData> scrollDataList;
		private List<EventQuestScrollItem> scrollItemList = new List<EventQuestScrollItem>();
		/// <summary>
		/// Carries everything the panel needs to open: the event, its total rewards, one entry per
		/// quest, whether the total reward was already received, and an optional downloaded cover
		/// image.
		/// </summary>
		public class Initialize : MessageBase
		{
			public EventNewsItem EventNewsData { get; set; }
			public List<ProductData> RewardData { get; set; }
			public List<EventQuestScrollData> ScrollDataList { get; set; }
			public bool IsReceive { get; set; }
			public Texture2D CoverImage;
		}

		public class Update : MessageBase
		{
			public List<EventQuestScrollData> ScrollDataList { get; set; }
		}

		/// <summary>
		/// Request for the event's total reward; its reply comes back to the ReceiveReward handler
		/// below.
		/// </summary>
		public class ReceiveReward : SuccessRequestBase
		{
			public EventNewsItem EventNewsData;
		}

		/// <summary>
		/// The panel starts hidden and is only activated by the Initialize handler.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			receiveButton.onClick.AddListener(OnClick_ReceiveReward);
			gameObject.SetActive(false);
			canvasGroup = gameObject.GetOrAddComponent<CanvasGroup>();
		}

		/// <summary>
		/// Opens the panel at zero alpha and makes it visible only after layout, so it is never
		/// seen half built. It first registers a back-history entry whose back action hides the
		/// panel and pops the state history.
		/// </summary>
		[Handler]
		IEnumerator Handler(Initialize msg)
		{
			canvasGroup.alpha = 0;
			gameObject.SetActive(true);

			UIHistoryModule.PushHistory eventUIHistory = new UIHistoryModule.PushHistory();
			eventUIHistory.OnBack = OnEventUIExited;
			eventUIHistory.Dispatch(null);

			this.eventNewsData = msg.EventNewsData;
			this.scrollDataList = msg.ScrollDataList;

			EventQuestGroupData groupData = null;
			if (EventQuestDataRepository.EventQuestGroupDatas.ContainsKey(eventNewsData.LinkTarget))
			{
				groupData = EventQuestDataRepository.EventQuestGroupDatas[eventNewsData.LinkTarget];
				titleText.CheckDefaultFont().text = LocalizationDataRepository.TranslateText(groupData.TitleKey);
			}
			else
				titleText.CheckDefaultFont().text = string.Empty;

			//set background
			GameObject characterImage = background.gameObject.FindChild("image_character");
			// A character image left over from an earlier opening is hidden here and shown again
			// only in the asset-based branch.
			if (characterImage != null)
				characterImage.SetActive(false);
			Texture2D coverTexture = msg.CoverImage;
			// A downloaded cover fades in from transparent black to white over 0.1 seconds. It is
			// wrapped in a centred-pivot sprite named with "<web>" plus the link target, and
			// HideAndDontSave keeps that sprite out of saved scenes and the hierarchy.
			if (coverTexture != null)
			{
				var color = new Color(0f, 0f, 0f, 0f);
				background.color = color;
				background.DOColor(Color.white, 0.1f);
				var spr = Sprite.Create(coverTexture,
					Rect.MinMaxRect(0, 0, coverTexture.width, coverTexture.height),
					Vector2.one * 0.5f);
				spr.name = "<web>" + msg.EventNewsData.LinkTarget;
				spr.hideFlags = HideFlags.HideAndDontSave;
				background.sprite = spr;
			}
			else if (groupData != null)
			{
				// Without a downloaded cover, the "bg" and "character" sprites are loaded from the
				// group's cover path, and each aspect ratio is set from its texture size.
				string groupCoverImagePath = groupData.CoverImagePath;
				Sprite sprite = AssetBundleManager.LoadCardAsset<Sprite>(groupCoverImagePath, "bg");
				background.GetComponent<AspectRatioFitter>().aspectRatio = sprite.texture.width / (float)sprite.texture.height;
				background.sprite = sprite;
				Rect rect = background.GetComponent<RectTransform>().rect;

				// The character layer is created only once, by cloning the background object. Its
				// tweens are stopped and disabled so it does not animate with the background, and
				// it is sized to a square of the larger background side, so a 1280x720 rect gives
				// 1280x1280.
				if (characterImage == null)
				{
					characterImage = background.gameObject.Clone("image_character");
					characterImage.transform.SetParent(background.transform);
					characterImage.gameObject.GetComponent<TweenSelector_V3>().KillTweens();
					characterImage.gameObject.GetComponent<TweenSelector_V3>().enabled = false;
					characterImage.transform.localPosition = Vector3.zero;
					characterImage.transform.localRotation = Quaternion.identity;
					characterImage.transform.localScale = Vector3.one;
					characterImage.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(Vector2.one * Mathf.Max(rect.width, rect.height));
				}
				else
					characterImage.SetActive(true);

				sprite = AssetBundleManager.LoadCardAsset<Sprite>(groupCoverImagePath, "character");
				characterImage.GetComponent<AspectRatioFitter>().aspectRatio = sprite.texture.width / (float)sprite.texture.height;
				Image image = characterImage.GetComponent<Image>();
				image.sprite = sprite;
			}

			// Times are stored in UTC. The offset label is local minus UTC in whole hours, so
			// UTC+9 shows "+9", UTC-5 shows "-5" and UTC shows "+0".
			if (eventNewsData.EndTime != null)
			{
				DateTime endTime = eventNewsData.EndTime.Value.ToDateTime(Timezone.UTC);
				DateTime localEndTime = endTime.ToLocalTime();
				TimeSpan diff = localEndTime - endTime;
				int hour = diff.Hours;
				string timezoneString = ((hour < 0) ? hour.ToString() : ("+" + hour));
				string startTime = eventNewsData.StartTime.ToDateTime(Timezone.UTC).ToLocalTime().ToString("yyyy.MM.dd hh:mm tt");
				string endTimeString = localEndTime.ToString("yyyy.MM.dd hh:mm tt");

				dateGroup.SetActive(true);
				dateText.CheckDefaultFont().text = $"{startTime}  -  {endTimeString} (UTC {timezoneString})";

				// Picks the largest non-zero unit and fills the label's existing text as a format
				// pattern. For example, 2 days 5 hours shows Days with 2, and 3 hours 10 minutes
				// shows Hours with 3. Under one minute, or after the end, no branch runs and the
				// label is left as it was.
				TimeSpan remainTime = endTime - DateTime.UtcNow;

				if (remainTime.Days > 0)
				{
					remainTimeSelector.Set("Days");
					remainTimeText.text = string.Format(remainTimeText.text, remainTime.Days);
				}
				else if (remainTime.Hours > 0)
				{
					remainTimeSelector.Set("Hours");
					remainTimeText.text = string.Format(remainTimeText.text, remainTime.Hours);
				}
				else if (remainTime.Minutes > 0)
				{
					remainTimeSelector.Set("Mins");
					remainTimeText.text = string.Format(remainTimeText.text, remainTime.Minutes);
				}
			}
			else
			{
				dateGroup.SetActive(false);
				remainTimeSelector.Set("Default");
				remainTimeText.text = string.Empty;
			}

			// Progress sums every objective of every quest, so quests at 3/4 and 1/6 give 4/10, a
			// bar value of 0.4 and "40%". The percentage is floored, so 0.999 shows 99%.
			int objProgress = 0;
			int objMax = 0;
			foreach (EventQuestScrollData data in msg.ScrollDataList)
			{
				foreach (EventQuestObjectiveUIData objData in data.ObjectiveDataList)
				{
					objProgress += objData.ProgressCount;
					objMax += objData.MaxCount;
				}
			}
			progressBar.Value = (float)objProgress / (float)objMax;
			detailProgressText.text = $"{Mathf.FloorToInt((float)objProgress / (float)objMax * 100f)}%";

			// A quest counts as cleared once its reward has been received. The completed states
			// are shown only when every quest is cleared.
			int clearCount = msg.ScrollDataList.FindAll(data => { return data.IsReceive; }).Count;
			int maxCount = msg.ScrollDataList.Count;
			progressSelector.Set(clearCount < maxCount ? "Unupgradeable" : "Upgradeable");
			totalRewardSelector.Set(clearCount < maxCount ? "AllEventQuestProgress" : "AllEventQuestCompleted");
			totalRewardSelector.gameObject.SetActive(msg.RewardData.Any());

			// The total reward can be claimed only if it has not been received yet and every quest
			// is cleared.
			bool available = !msg.IsReceive && clearCount >= maxCount;
			if (available)
				receiveButtonSelector.Set("On");

			receiveButton.interactable = available;

			// A single icon and label show the reward, so with several entries only the last one
			// stays displayed.
			foreach (var rewardData in msg.RewardData)
			{
				rewardIcon.SetData(rewardData);
				rewardCountText.CheckDefaultFont().text = rewardData.Count.ToString();
			}

			// Clearing the pool and the children makes SetScrollItem instantiate a fresh item for
			// every quest.
			scrollItemList.Clear();
			itemGroup.ClearChildren();
			SetScrollItem();

			// Resets the list's scroll position to its origin when the panel is reopened.
			scrollRect.content.anchoredPosition = Vector3.zero;

			// Waits a frame and then for the display, so the layout settles before alpha is
			// restored.
			yield return null;
			yield return WaitFor.OnDisplaying();
			canvasGroup.alpha = 1;
		}

		/// <summary>
		/// Back action registered in Initialize.
		/// </summary>
		void OnEventUIExited()
		{
			gameObject.SetActive(false);
			var task = new MVStateModule.PopHistory();
			task.Dispatch(null);
		}

		/// <summary>
		/// Repeats the progress calculation from Initialize for the new quest data. Here
		/// availability depends only on every quest being received, and the button is set Off only
		/// when it is unavailable.
		/// </summary>
		[Handler]
		IEnumerator Handler(Update msg)
		{
			this.scrollDataList = msg.ScrollDataList;

			int objProgress = 0;
			int objMax = 0;
			foreach (EventQuestScrollData data in scrollDataList)
			{
				foreach (EventQuestObjectiveUIData objData in data.ObjectiveDataList)
				{
					objProgress += objData.ProgressCount;
					objMax += objData.MaxCount;
				}
			}
			progressBar.Value = (float)objProgress / (float)objMax;
			detailProgressText.text = $"{Mathf.FloorToInt((float)objProgress / (float)objMax * 100f)}%";

			int clearCount = scrollDataList.FindAll(data => { return data.IsReceive; }).Count;
			int maxCount = scrollDataList.Count;
			totalRewardSelector.Set(clearCount < maxCount ? "AllEventQuestProgress" : "AllEventQuestCompleted");
			progressSelector.Set(clearCount < maxCount ? "Unupgradeable" : "Upgradeable");

			bool available = clearCount >= maxCount;
			if (!available && receiveButtonSelector != null)
				receiveButtonSelector.Set("Off");

			receiveButton.interactable = available;

			// The quest items are refreshed one frame after the summary values.
			yield return null;

			SetScrollItem();
		}

		/// <summary>
		/// On success the button stays disabled and Off. On failure it stays as
		/// OnClick_ReceiveReward left it, which is also disabled.
		/// </summary>
		[ReplyHandler]
		void Handler(ReceiveReward msg)
		{
			if (msg.Success)
			{
				receiveButton.interactable = false;
				if (receiveButtonSelector != null)
					receiveButtonSelector.Set("Off");
			}
		}

		/// <summary>
		/// Applies only after Initialize has stored an event. It mirrors this event's red-dot state
		/// on the button's look without changing whether the button can be pressed.
		/// </summary>
		[Handler]
		void Handler(ReddotMessage.SetEventQuestReddotCall msg)
		{
			if (eventNewsData != null)
			{
				bool isRedDot;
				EventNewsModule.ReddotQuery reddotQuery = new EventNewsModule.ReddotQuery();
				reddotQuery.EventName = eventNewsData.LinkTarget;
				isRedDot = reddotQuery.Query(null);
				receiveButtonSelector.Set(isRedDot ? "On" : "Off");
			}
		}

		/// <summary>
		/// Reuses pooled items before creating new ones. With 5 items and 3 quests, items 3 and 4
		/// are hidden and 0 to 2 are refilled. With 2 items and 4 quests, items 0 and 1 are
		/// refilled and two new ones are instantiated from the sample.
		/// </summary>
		void SetScrollItem()
		{
			int count = scrollItemList.Count;
			int dataCount = scrollDataList.Count;

			for (int i = dataCount; i < count; i++)
				scrollItemList[i].SetActive(false);

			for (int i = 0; i < dataCount; i++)
			{
				if (i < count)
				{
					scrollItemList[i].SetActive(true);
					scrollItemList[i].SetData(scrollDataList[i]);
				}
				else
				{
					var item = Instantiate(eventQuestItemSample, itemGroup);
					item.SetData(scrollDataList[i]);
					scrollItemList.Add(item);
				}
			}
		}

		/// <summary>
		/// The button is disabled before the request is sent, so it cannot be pressed again while
		/// the reply is pending.
		/// </summary>
		void OnClick_ReceiveReward()
		{
			if (receiveButtonSelector != null)
				receiveButtonSelector.Set("Off");
			receiveButton.interactable = false;
			ReceiveReward task = new ReceiveReward
			{
				EventNewsData = eventNewsData,
			};
			task.Request(this, null);
			SoundModule.PlayUISound(UISound.Confirm, receiveButton.gameObject);
		}
	}
}
