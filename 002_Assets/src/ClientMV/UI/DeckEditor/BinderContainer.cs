/*
 * A deck-editor binder panel that lays out a card list as scrolling rows of 3 or 4 slots, with
 * sort, filter and reset controls. The buttons only dispatch popup or filter messages. The chosen
 * sort and filter come back through the Sort and ApplyFilter handlers, which store them and
 * relabel the buttons. The card list itself arrives through ChangeBinder, and the panel keeps the
 * last list and total so that a resolution change can regroup the rows. Other handlers find a
 * visible slot by card name, scroll to the row holding a card, and refresh a single slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Melvezo;
using EvtaRel;
using EvtaRel.Data;
using ClientMV.Data;
using ClientMV.DeckEditor;
using ClientMV.Localization;
using ClientMV.UI.Common;
using ClientMV.UI.Modal;
using ClientMV.Sound;

namespace ClientMV.UI.DeckEditor
{
	public class BinderContainer : MVUIPartBehaviour
	{
		#region Variable
		[SceneObject("./NumberOfCardsText")]
		private Text cardCountText = null;
		[SceneObject("./Text_InvisibleCards")]
		private GameObject noResult = null;

		[SceneObject("./SortPopupPos")]
		private Transform sortPopupPos = null;

		[SceneObject("./SortButton")]
		private Button sortButton = null;
		[SceneObject("./SortButton/Text")]
		private Text sortButtonText = null;

		[SceneObject("./FilterButton")]
		private Button filterButton = null;
		[SceneObject("./FilterButton/Text")]
		private Text filterButtonText = null;

		[SceneObject("./Button_Reset")]
		private Button resetButton = null;

		[SceneObject("./ScrollRect")]
		private MVScrollRect scrollRect = null;

		FilterData filterData;
		/// <summary>
		/// This value is used until Initialize or a Sort message replaces it.
		/// </summary>
		SortType sortType = SortType.Rarity;

		/// <summary>
		/// The last list and total received, reused when the resolution changes.
		/// </summary>
		List<CardElement> currentCardList;
		int totalCardCount;
		#endregion

		protected override void Awake()
		{
			base.Awake();

			sortButton.onClick.AddListener(() =>
			{
				Sound.SoundModule.PlayUISound(Sound.UISound.Click, sortButton.gameObject);

				// The options offered are every SortType value except None, Level and Star;
				// further options are removed below depending on the filter and upgrade view.
				List<SortType> sortTypeList = Enum.GetValues(typeof(SortType)).Cast<SortType>().ToList();
				sortTypeList.Remove(SortType.None);

				sortTypeList.Remove(SortType.Level);
				sortTypeList.Remove(SortType.Star);

				if(filterData != null)
				{
					// CardType is a bit mask with the bit 1 << value for each card type. The Atk
					// and Hp sorts stay only when the melee or range character bit is set. When
					// filterData is null, every one of them is kept.
					bool isAtkHpSelected = (filterData.CardType & (1 << (int)CardType.MeleeCharacterCard)) > 0 || (filterData.CardType & (1 << (int)CardType.RangeCharacterCard)) > 0;

					if(isAtkHpSelected == false)
					{
						sortTypeList.Remove(SortType.Atk);
						sortTypeList.Remove(SortType.Hp);
						sortTypeList.Remove(SortType.AtkHp);
					}
				}

				var viewButtons = new DeckEditorSceneModule.ViewButtons();
				// When the view-buttons query is answered and the upgrade view is off, the
				// get-time and upgradeable sorts are dropped.
				var needReplaceServer = viewButtons.Query() && viewButtons.ViewUpgradeButton == false;
				if(needReplaceServer)
				{
					sortTypeList.Remove(SortType.GetTime);
					sortTypeList.Remove(SortType.Upradeable);
				}

				var query = new ModalModule.OpenCardSortPopup();
				query.Current = sortType;
				query.List = sortTypeList;
				query.Position = sortPopupPos.position;
				query.Dispatch();
			});

			filterButton.onClick.AddListener(() =>
			{
				var query = new ModalModule.OpenCardFilterPopup();
				query.FilterData = filterData;
				query.Dispatch();

				Sound.SoundModule.PlayUISound(Sound.UISound.Click, filterButton.gameObject);
			});

			resetButton.onClick.AddListener(() =>
			{
				Sound.SoundModule.PlayUISound(Sound.UISound.Click, filterButton.gameObject);

				// Reset sends the same ApplyFilter message as the popup, with FilterData.None, so
				// this panel's own handler updates the label.
				var modelMessage = new CardFilterPopup.ApplyFilter();
				modelMessage.FilterData = FilterData.None;
				modelMessage.Dispatch();
			});

			SetFilterData(null);
		}

		[Handler]
		private void Handler(Initialize msg)
		{
			SetSortType(msg.SortType);
			SetFilterData(msg.FilterData);
		}

		[Handler]
		private void Handler(ClientMV.DeckEditor.DeckEditorSceneModule.ChangeBinder msg)
		{
			ChangeBinder(msg.CardElementList, msg.TotalCardCount);
		}

		[Handler]
		private void Handler(ResolutionModule.CompletedChangeResolution msg)
		{
			// The binder is rebuilt from the stored list, so the rows regroup to the slot count
			// for the new screen ratio.
			ChangeBinder(currentCardList, totalCardCount);
		}
		[Handler]
		private void Handler(ClientMV.DeckEditor.DeckEditorSceneModule.ChangeDeck msg)
		{
			// This only refreshes the existing items; the list and rows stay as they are.
			scrollRect.UpdateItemList();
		}

		[Handler]
		private void Handler(UI.CardSortPopup.Sort msg)
		{
			SetSortType(msg.SortType);
		}

		[Handler]
		private bool OnQuery(DeckEditorMessage.GetFilterData query)
		{
			query.FilterData = filterData;
			return true;
		}

		[Handler]
		private void Handler(CardFilterPopup.ApplyFilter msg)
		{
			SetFilterData(msg.FilterData);
		}

		[Handler]
		private bool Handler(GetBinderCardSlot msg)
		{
			// The search covers only the instantiated scroll items, not every data row. The first
			// slot whose card name matches is returned.
			foreach(var item in scrollRect.GetItemList())
			{
				foreach(var slot in (item as BinderScrollItem).slotList)
				{
					var card = slot.CardData;

					// 카드가 비어있는 슬롯은 체크하지 않는다.
					if(card != null)
					{
						if(card.name == msg.CardName)
						{
							msg.BinderCardSlot = slot;
							return true;
						}
					}
				}
			}

			return false;
		}

		[Handler]
		private void Handler(GoToBinderItem msg)
		{
			// The data list is searched, so a row that is not currently instantiated can still be
			// found; i is a row index, not a card index.
			var list = scrollRect.GetDataList();

			for(var i = 0; i < list.Count; i++)
			{
				var data = list[i] as BinderScrollData;

				bool isExist = data.CardElementList.Exists(element => element.CardData.name == msg.FindCardName);
				if(isExist)
				{
					// 일정시간 이동중이라면 움직이는 시간동안 스냅(alignCenter)이 실행돼서 시간이 꼬일까봐 튜토리얼 강제이동은 스냅하지 않고 분기 동작하도록
					var tutorial = GameSystem.FindModule<TutorialModule>();
					var isTutorialPlaying = tutorial != null && tutorial.IsPlaying;

					float moveTime = isTutorialPlaying ? 0.0f : 0.5f;

					scrollRect.MoveToItem(i, MVScrollRect.SnapPosition.Center, moveTime);
					break;
				}
			}
		}

		[Handler]
		private void OnUpdateDeckCard(DeckEditorMessage.UpdateBinderCard msg)
		{
			foreach(var item in scrollRect.GetItemList())
			{
				foreach(var slot in (item as BinderScrollItem).slotList)
				{
					// The match is by card Index among the visible slots, and only the first match
					// is updated.
					if(slot.CardIndex == msg.CardElement.Index)
					{
						slot.SetCard(msg.CardElement);
						if(msg.CardElement.IsInDeck == false)
						{
							// The scale-up plays only when the card has just left the deck and is
							// back in the binder.
							slot.PlayCardScaleUp();
						}
						return;
					}
				}
			}
		}

		
		void SetSortType(SortType sortType)
		{
			this.sortType = sortType;
			sortButtonText.CheckDefaultFont().text = CardListHelper.GetSortText(sortType);
		}

		void SetFilterData(FilterData filterData)
		{
			this.filterData = filterData;
			if(filterData != null && filterData.UseFilter)
			{
				filterButtonText.SetTextTranslator("Text/DeckEditor/Filter/Use");
			}
			else
			{
				filterButtonText.SetTextTranslator("Text/DeckEditor/Filter/NotUse");
			}
		}

		void ChangeBinder(List<CardElement> _cardElementList, int _totalCardCount)
		{
			currentCardList = _cardElementList;
			totalCardCount = _totalCardCount;

			// For example, 2340 / 1080 gives about 2.17, which is above 2, so the row gets 4
			// slots; 1920 / 1080 gives about 1.78, so it gets 3.
			float screenHeightRatio = (float)Screen.height / (float)Screen.width;

			// 노치 디바이스라면 슬롯카운트 4로 한다
			BinderScrollItem.slotCount = screenHeightRatio > 2f ? 4 : 3;

			// The queue is cut into rows. For example, 7 cards with 3 slots give rows of 3, 3 and
			// 1. A partial last row is added when the queue empties, and no empty trailing row is
			// ever added. An empty list gives no rows, which shows the no-result text.
			Queue<CardElement> temp = new Queue<CardElement>(currentCardList);

			List<BinderScrollData> list = new List<BinderScrollData>();
			var data = new BinderScrollData()
			{
				CardElementList = new List<CardElement>()
			};

			while(temp.Count > 0)
			{
				data.CardElementList.Add(temp.Dequeue());
				if(data.CardElementList.Count >= BinderScrollItem.slotCount)
				{
					list.Add(data);
					data = new BinderScrollData()
					{
						CardElementList = new List<CardElement>()
					};
				}
				else if(temp.Count == 0)
				{
					list.Add(data);
				}
			}

			scrollRect.SetData(list);
			scrollRect.SetAlignCenter();

			string totalCardCountText = currentCardList.Count.ToString();
			// The shown count is coloured when the filter hides some of the total.
			if(currentCardList.Count != totalCardCount)
			{
				totalCardCountText = string.Format("<color=#FF4E00FF>{0}</color>", currentCardList.Count);
			}

			cardCountText.text = string.Format("{0} / {1}", totalCardCountText, totalCardCount);
			noResult.SetActive(list.Count == 0);
		}

		/// <summary>
		/// This message sets the sort and filter labels only; the card list arrives separately
		/// through ChangeBinder.
		/// </summary>
		public class Initialize : MessageBase
		{
			public SortType SortType;
			public FilterData FilterData;
		}

		public class GoToBinderItem : MessageBase
		{ 
			public string FindCardName;
		}

		public class GetBinderCardSlot : QueryBase
		{
			public string CardName;
			[QueryReply]
			public string FullPath;
			[QueryReply]
			public BinderCardSlot BinderCardSlot;
		}
	}

	/// <summary>
	/// One binder row, holding up to slotCount card elements.
	/// </summary>
	public class BinderScrollData : IScrollItemData
	{
		public List<CardElement> CardElementList;
	}
}
