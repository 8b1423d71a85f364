/*
 * Owns a persistent screen-space canvas for popups and opens, layers and removes them in response
 * to dispatched messages, each nested message class carrying one popup's inputs to a [Handler]
 * method. Most open handlers return early when a popup with that component is already a direct
 * child of a layer, then call the private Instantiate, which loads the prefab, records it on two
 * paired stacks and fades in the shared dim background. SetBackgroundOrder keeps that background
 * just beneath the newest popup. A queue and coroutine delay mail reward popups while a reward
 * presentation plays.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using Melvezo;
using System.Collections;
using System.Collections.Generic;
using ClientMV.Protocol;
using ClientMV.Cutscene;
using EvtaRel;
using EvtaRel.Data;
using ClientMV.DeckEditor;
using ClientMV.Data;
using System.Linq;
using DrasaBex;
using EvtaRel.Duel;
using ClientMV.UI.DeckEditor;
using ClientMV.UI.Friend;
using ClientMV.UI.Rank;
using ClientMV.UI.InfinityMode;
using ClientMV.UI.SpecialMission;
using ClientMV.UI.RankingArena;
using IxmeZa;
using DeckType = ClientMV.DeckEditor.DeckType;

namespace ClientMV.UI.Modal
{
	using static ClientMV.Data.DB;
	/// <summary>
	/// Every handler uses the layers, canvas and background that OnRegistered creates, so
	/// registration must happen before any message is dispatched.
	/// </summary>
	public class ModalModule : Module
	{
		#region Message

		public class EnableInputBlock : MessageBase { }

		public class DisableInputBlock : MessageBase { }

		/// <summary>
		/// Adds an IPopup to the popups stack. That stack is kept apart from the modal instance
		/// stacks and is what GetCurrentPopup and CloseAllPopup read.
		/// </summary>
		public class PushPopup : MessageBase
		{
			public IPopup Popup;
		}

		/// <summary>
		/// Removes Popup only when it is the top of the popups stack.
		/// </summary>
		public class PopPopup : MessageBase
		{
			public IPopup Popup;
		}

		/// <summary>
		/// Target is destroyed only if it sits directly under the common or topmost layer.
		/// </summary>
		public class DestroyModalInstanceMessage : MessageBase
		{
			public GameObject Target;
		}

		public class CloseAllPopup : MessageBase
		{
			/// <summary>
			/// When false, IPopup entries flagged as system popups survive and are re-attached to
			/// the common layer. When true, every tracked popup is quick-closed.
			/// </summary>
			public bool IncludeSystemPopup = false;
		}

		/// <summary>
		/// Which text fields are empty picks the ConfirmCancelPopup layout. OnCancelAction and
		/// UseBackgroundClose reach the popup only when CancelText is set.
		/// </summary>
		public class OpenDialogueMessage : MessageBase
		{
			public string Title;
			public string Description;
			public string ConfirmText;
			public string CancelText;
			public Action OnConfirmAction;
			public Action OnCancelAction;
			public FrameColor Color;
			public bool UseBackgroundClose;
			/// <summary>
			/// Copied onto the popup's IsSytemPopup one update after creation; CloseAllPopup reads
			/// that flag to decide what to keep.
			/// </summary>
			public bool IsSystemPopup = false;
		}

		public class SetBlockQualityOptionControl : MessageBase
		{
			/// <summary>
			/// Stored by its handler and handed to each OptionPopup opened afterwards.
			/// </summary>
			public bool Value = false;
		}

		public class ShowErrorPopupMessage : MessageBase
		{
			/// <summary>
			/// Prefixed to FailReason to form the localization key.
			/// </summary>
			public string LocalizePath;
			public string FailReason;
		}

		public class OpenCampaignStartMessage : MessageBase
		{
			public int StageID;
		}

		public class OpenMissionStartMessage : MessageBase
		{
			public string TitleKey;
			public string DescKey;
			public int PageNum;
			public int StageID;
			public int StageNum;
			public string Leader;
			public Action OnClose;
			public Action OnConfirm;

		}

		public class OpenOperationStartMessage : MessageBase 
		{
			public int StageID;
			public Action OnClose;
			public Action OnConfirm;
			/// <summary>
			/// When false, the popup is created and initialized but Open is not called.
			/// </summary>
			public bool IsPresentationOn = true;
        }

		public class OpenEventModeStartMessage : MessageBase
		{
			public int StageID;
			public bool UseEntranceTicket;
			public Action OnClose;
			public Action OnConfirm;
        }

		public class OpenBlitzTrialStartMessage : MessageBase
		{
			public int StageID;
			public Action OnClose;
			public Action OnConfirm;
			public bool IsPresentationOn = true;
		}

		public class OpenStageDeckDetailPopup : MessageBase
		{
			public DuelParameter.DuelType DuelType;
			public List<DeckData> DeckDataList;
			public int CurrentIndex;
		}

		public class OpenOptionMenu : MessageBase
		{
			public bool IsDuel;
		}

		public class OpenTestMenu : MessageBase { }


		public class OpenDeckDetailViewPopup : MessageBase
		{
			public DeckType DeckType;
			public DeckInfo DeckInfo;
			/// <summary>
			/// Only one of three conditions the deck detail handler requires before the popup
			/// allows selection.
			/// </summary>
			public bool DeckSelectable = true;
		}


		public class OpenAboutCharacter : MessageBase
		{
			public string CardName;
			public bool HideSpeechBubble;
			public UnityEngine.Events.UnityAction OnCloseAction;
			/// <summary>
			/// Lets a second AboutCharacter open while one is already shown.
			/// </summary>
			public bool IsRelativeCardPopup;
		}

		public class CloseAboutCharacter : MessageBase
		{
		}


		public class OpenRatingMessage : MessageBase
		{
		}
		
		public class OpenDetailCardPopup : MessageBase
		{
			public CardInfo CardInfo;
			public bool SetupUpgrade;
			public bool IsRelativeCardPopup;
			public Vector3 StartPosition;
			// 다른 판의 모양: 카드 데이터와 레벨로 CardInfo 를 채웁니다
			public CardData CardData { get => CardDataRepository.GetCardData(CardInfo.CardName); set => CardInfo.CardName = value?.name; }
			/// <summary>
			/// CardData and Level both read and write through CardInfo, so CardInfo must be
			/// assigned before either is used; assigning a null CardData sets the card name to
			/// null.
			/// </summary>
			public int Level { get => CardInfo.Level; set => CardInfo.Level = value; }
		}

		public class OpenCardLevelUpPopup : MessageBase
		{
			public CardElement CardElement;
		}


		public class OpenChallengeRewardsPopup : MessageBase
		{
			public ChallengeRewardsPopup.PopupData PopupData;
		}


		public class OpenRankingArenaRewardsPopup : MessageBase
		{
			public RankingArenaRewardsPopup.PopupData PopupData;
		}

		public class OpenLabArenaRewardsPopup : MessageBase
		{
			public RankingArenaRewardsPopup.PopupData PopupData;
		}

		public class OpenEliminationRewardsPopup : MessageBase
		{
			public ChallengeRewardsPopup.PopupData PopupData;
		}

		public class OpenRankingBlitzRewardsPopup : MessageBase
		{
			public RankingArenaRewardsPopup.PopupData PopupData;
		}

		public class OpenDeckEditorDetailCardPopup : MessageBase
		{
			public CardElement CardElement;
			public Vector3 StartPosition;
			public DeckEditorCardSlot.SlotType SlotType;
		}

		public class OpenServerListPopupMessage : MessageBase
		{
			public List<ServerData> ServerList;
			public string SelectedServerName;

			/// <summary>
			/// One selectable server entry handed to ServerListSelectPopup.
			/// </summary>
			public class ServerData
			{
				public string ServerName;
				public string GameServer;
				public int Id;
			}
		}

		public class OpenLeaderSelectPopup : MessageBase
		{
			public DeckType DeckType;
			public string CurrentLeaderName;
			public List<LeaderData> LeaderDataList;
		}

		public class OpenMailBoxPopup : MessageBase
		{
		}

		public class OpenMailRewardCall : MessageBase
		{
			public string RewardKey { get; set; }

			public List<MailRewardData> RewardDataList { get; set; }

			public bool IsSkipPresentation { get; set; }

			/// <summary>
			/// Runs after the level-up dispatch, if any, inside the mail reward popup's callback.
			/// </summary>
			public Action OnCloseAction;

		}

		public class OpenLevelUpPopupCall : MessageBase
		{
			public int Level;
			public LevelUnlockContentData UnlockContents;
			public Action OnClickClose;
			/// <summary>
			/// When true, the popup goes under topmostLayer, which SetBackgroundOrder and the popup
			/// lookups check before the common layer.
			/// </summary>
			public bool UseTopmostLayer;
		}

		public class OpenAcquirableStagePopupCall : MessageBase
		{
			/// <summary>
			/// Set only through the constructor and read-only afterwards.
			/// </summary>
			public readonly string CardName;
			public OpenAcquirableStagePopupCall(string cardName)
			{
				CardName = cardName;
			}
		}

		public class OpenDecomposeNoticePopupCall : MessageBase
		{
			public Timestamp EndTime;
			public List<EvtaRel.CardInfo> ChangedCardInfoList;
		}

		public class OpenCardChangeLogPopupCall : MessageBase
		{
			public EvtaRel.Data.CardData BeforeCardData;
			public EvtaRel.Data.CardData AfterCardData;
			public int Level;
			public int Count;
		}

		public class OpenDecomposePopupCall : MessageBase
		{
			public EvtaRel.CardName CardName;
			public int Level;
			public string PowderType;
			public int PowderCount;
			public int Gold;
			public int GrindCount;
		}

		public class OpenSelectDecomposePopup : MessageBase
		{
			public EvtaRel.CardName CardName;
			public int Level;
			public int CardCount;
		}

		public class OpenCardFilterPopup : MessageBase
		{
			public FilterData FilterData;
		}

		public class OpenAttendanceCheckPopup : MessageBase
		{
			public bool IsMonthRewardReceive;
			public bool IsWeekRewardReceive;
			public bool IsNewUserRewardReceive;

			public bool IsWeekPeriod;
			public bool IsNewUserPeriod;

			public AttendanceRewardDecoData AttendanceRewardDecoData;
		}

		public class OpenAttendanceRewardPopup : MessageBase
		{
			public AttendanceRewardType Type { get; set; }
			public int Index { get; set; }
			public List<MailRewardData> Rewards { get; set; }
		}

		public class OpenFriendPopup : MessageBase
		{
		}

		public class OpenFriendSearchPopup : MessageBase
		{
		}

		public class OpenFriendRequestPopup : MessageBase
		{
		}

		public class OpenPointsinHoldingPopup : MessageBase
		{ 
		}

		public class OpenSelectLanguagePopup : MessageBase
		{
		}

		public class OpenInputCouponPopup : MessageBase
		{
		}

		public class OpenDeckSelectPopup : MessageBase
		{
			public Action OnClickSelect;
			public Action OnClickCancel;
		}

		public class OpenRewardInfoPopup : MessageBase
		{
			public string ProductType;
			public string ProductName;
			public Vector3 Position;
		}

		public class OpenTooltipInfoPopup : MessageBase
		{
			public string Comment;
			public DateTime? NextDay;
			public Vector3 Position;
		}

		public class OpenLeaderInfoPopup : MessageBase
		{
			public LeaderData LeaderData;
			public Vector3 Position;
		}

		public class OpenCongraturationsPopup : MessageBase
		{
			public CongratulationsPopup.CongraturationType Type;
			public EvtaRel.Duel.DuelType DuelType;
			public string Tier;
			public Action OnClose;
			public Action OnClickReward;
		}
		
		public class OpenWaitingLinePopup: MessageBase
		{
			public int Clients;
			public int RemainSecs;
		}

		public class OpenDuelRequestPopup : MessageBase
		{
			public long UserID;
		}

		public class OpenLiveNoticePopup : MessageBase
		{ 
			public string NoticeMessage;
		}

		public class OpenArenaTierUpRewardPopup : MessageBase
		{
			public string MyTier;
			public bool IsBlitz;
		}

		public class OpenInfinityRewardPopup : MessageBase
		{
			public int StageId;
			public Action Callback;
			public bool IsSkip;
		}

		public class CloseInfinityRewardPopup : MessageBase
		{
		}

		public class OpenInfinityTotalRewardPopup : MessageBase
		{
			public List<ProductData> RewardList;
			public int StageId;
		}
		
		public class OpenInstantCompleteResultPopup : MessageBase
		{
			public int StageID;
			public List<IEnumerable<MailRewardData>> RewardList;
		}

		public class OpenOpponentDeckDetailViewPopup : MessageBase
		{
			public string UserName;
			public int UserLevel;
			public DeckType DeckType;
			public DeckInfo DeckInfo;
		}		

		public class OpenDeckSelectDropdownPopup : MessageBase
		{
			public Vector3 startPosition;
			public Rect Rect;
			public bool useButton;
		}

		public class OpenDeckSelectDetailPopup : MessageBase
		{ }

		public class OpenChangeDeckNamePopup : MessageBase
		{
			public string DeckName;
			/// <summary>
			/// Passed unchanged to ChangeDeckNamePopup.Initialize, so a sender that never sets it
			/// passes -1.
			/// </summary>
			public int Index = -1;
		}

		public class OpenStageTicketPurchasePopup : MessageBase
		{
			public int StageID;
			public MoneyType MoneyType;
			public int Price;
		}

		public class OpenChestKeyPurchasePopup : MessageBase
		{
			public int ItemCount;
			public	MoneyType PriceKeyType;
			public PersonalChestKeyData PriceKeyData;
			public int Price;
			public Action OnClickBuy;
		}

		public class OpenCardPurchasePopup : MessageBase
		{
			public string CardName;
		}

		public class OpenYoutubePlayerPopup : MessageBase
		{
			public string Name;
			public bool UseFadeIn = true;
			public bool UseFadeOut = true;
			public Action OnPreComplete;
			public Action OnComplete;
		}

		public class CloseYoutubePlayerPopup : MessageBase
		{ }

		public class OpenVideoHubPopup : MessageBase
		{ }

		public class OpenEventNewsPopup : MessageBase
		{ }
		
		public class OpenCardSortPopup : MessageBase
		{ 
			public ClientMV.UI.SortType Current;
			public List<SortType> List;
			public Vector3 Position;
		}

		public class OpenCardAddToDeckPopup : MessageBase
		{ 
			public CardElement CardElement;
		}

		public class OpenCautionEntryPopup : MessageBase
		{ 
			public string Description;
			public System.Action OnCancel;
			public System.Action OnStart;
		}

		public class OpenLabArenaRankPopup : MessageBase
		{ 
			public Timestamp? EndTime;
			public List<ArenaScrollData> MyRankList;
			public List<ArenaScrollData> Top100RankList;
		}

		public class OpenEliminationRankPopup : MessageBase
		{ 
			public Timestamp? EndTime;
			public List<ArenaScrollData> MyRankList;
			public List<ArenaScrollData> Top100RankList;
		}

		public class OpenBlitzRankPopup : MessageBase
		{ 
			public Timestamp? EndTime;
			public List<ArenaScrollData> MyRankList;
			public List<ArenaScrollData> Top100RankList;
		}

		public class OpenUserTtileSelectPopup : MessageBase
		{
			public List<TitleName> TitleList;
			public TitleName MyTitleName;
		}

		public class OpenAcquireUserTitleInfo : MessageBase
		{
			public string TitleName;
			public System.Action OnClose;
		}


		public class OpenAutoInstantPopup : MessageBase
		{

		}

		#endregion

		/// <summary>
		/// NotchSupport object under the canvas; parent of all three layers, the background and the
		/// input block.
		/// </summary>
		private Transform root;
		private Canvas canvas;
		/// <summary>
		/// Default parent for popups, and the template cloned for the other layers in OnRegistered.
		/// </summary>
		private GameObject commonLayer;
		/// <summary>
		/// Searched and reordered before commonLayer by SetBackgroundOrder, Contains and GetPopup.
		/// </summary>
		private GameObject topmostLayer;
		/// <summary>
		/// Exposed through UserCustomLayer; no handler here places popups in it, and it is not
		/// searched or reordered.
		/// </summary>
		private GameObject userCustomLayer;
		private Image backgroundImage;
		/// <summary>
		/// Full-screen raycast target that EnableInputBlock turns on, and that DisableInputBlock,
		/// CloseAllPopup and FadeInBackground turn off.
		/// </summary>
		private RaycastTarget inputBlockRaycast;
		private bool blockQualityOptionControl;

		/// <summary>
		/// Paired with modalInstances: one hasFadeAnimation flag per modal, pushed and popped
		/// together so the top flag belongs to the top modal.
		/// </summary>
		private Stack<bool> instances = new Stack<bool>();
		/// <summary>
		/// Weak references let the stacks notice modals that were destroyed elsewhere, through
		/// IsAlive.
		/// </summary>
		private Stack<IxmeZa.WeakReference<GameObject>> modalInstances = new Stack<IxmeZa.WeakReference<GameObject>>();
		/// <summary>
		/// IPopup stack fed by PushPopup and PopPopup, independent of the two modal stacks.
		/// </summary>
		private Stack<IPopup> popups = new Stack<IPopup>();
		/// <summary>
		/// Common-layer children hidden while the canvas is in ScreenSpaceOverlay mode, kept so
		/// they can be shown again.
		/// </summary>
		private List<GameObject> cachedPopups = new List<GameObject>();
		/// <summary>
		/// Filled by the OpenMailRewardCall handler and drained one message per update by
		/// AwaitMailReward.
		/// </summary>
		private Queue<OpenMailRewardCall> rewardQueue = new Queue<OpenMailRewardCall>();

		/// <summary>
		/// True while a reward presentation plays; AwaitMailReward does not open queued popups
		/// until it is false.
		/// </summary>
		private bool isPlayingPresentation;

		/// <summary>
		/// End alpha of the dim fade-in and start alpha of the fade-out, both tweened over
		/// FADE_DURATION seconds.
		/// </summary>
		private static readonly float DIM_ALPHA = 1.0f;
		private static readonly float FADE_DURATION = 0.3f;
		/// <summary>
		/// Sorting order of the modal canvas; canvases with a lower order draw beneath it.
		/// </summary>
		private static readonly int SORTING_ORDER = 998;

        public GameObject UserCustomLayer
        {
            get { return userCustomLayer; }
        }
        
		[Handler]
		void OnHandler(EnableInputBlock msg)
		{
			inputBlockRaycast.enabled = true;
		}

		[Handler]
		void OnHandler(DisableInputBlock msg)
		{
			inputBlockRaycast.enabled = false;
		}

		[Handler]
		void OnHandler(PushPopup msg)
		{
			// No duplicate check, so pushing the same popup twice leaves two entries.
			popups.Push(msg.Popup);				
		}

		[Handler]
		void OnHandler(PopPopup msg)
		{
			// An empty stack makes the message a no-op.
			if (popups.Count == 0) return;

			IPopup popup = popups.Peek();
			// Pops only when the top is the given popup or a null entry; a popup further down
			// stays in the stack.
			if (popup == null || popup == msg.Popup)
			{
				popups.Pop();
			}
		}

		[Handler]
		private void OnHandle(DestroyModalInstanceMessage msg)
		{
			// Destroy와 함께 해당 메세지를 보낸 경우 ReferenceException 이슈 처리
			if (msg.Target == null) return;

			// Only objects directly under the common or topmost layer are handled; a target
			// parented anywhere else is left alive.
			if (msg.Target.transform.parent == commonLayer.transform || msg.Target.transform.parent == topmostLayer.transform)
			{
				// 모달인스턴스를 해제하기 전에 백그라운드 이미지를 옮겨둔다.
				msg.Target.transform.SetParent(null);
				// Detaching first means the background is positioned against the popups that
				// remain, not against the one being destroyed.
				SetBackgroundOrder();

				// The stacks are popped only when the target is the newest tracked modal; entries
				// for an older one stay until Instantiate's clean-up drops them as dead.
				if (modalInstances.Count > 0 && modalInstances.Peek().Target == msg.Target)
				{
					// 실제 FadeAnimation을 적용시킨 모달들과 로직 모달의 개수를 비교 
					// 로직에서 백그라운드 이미지 처리도 담당하기 때문
					if (instances.Count > 0)
					{
						instances.Pop();
					}

					modalInstances.Pop();
				}

				if (commonLayer.transform.childCount == 0 && topmostLayer.transform.childCount == 0)
				{
					// 모든 모델 인스턴스가 제거되었을 경우
					// 스택을 클리어해준다.
					if (modalInstances.Count > 0 ||  instances.Count > 0)
					{
						Debug.LogWarning($"실제 모달과 로직 모달 수가 일치 하지 않습니다. 강제로 스택을 초기화합니다.");

						modalInstances.Clear();
						instances.Clear();
					}
				}

				// Runs after the pops, so it reads the flag of the modal now on top: the dim stays
				// if that modal was created with a fade, and fades out when none is left or it was
				// created without one.
				FadeOutBackground();
				Destroy(msg.Target);
			}
		}

		[Handler]
		void OnHandler(CloseAllPopup msg)
		{
			// Moving the background to root first keeps it out of the layer clean-up below.
			backgroundImage.transform.SetParent(root);
			List<IPopup> closedPopups = new List<IPopup>();
			List<bool> isSkipBackgrounds = new List<bool>();
			List<GameObject> objectList = new List<GameObject>();
			while (popups.Count > 0)
			{
				var popup = popups.Pop();

				// Null entries are discarded and are not pushed back.
				if (popup == null)
				{
					continue;
				}

				// Unity overloads == so that a destroyed popup component compares equal to null
				// although the reference is set; such entries are discarded too.
				if (popup is UnityEngine.Object unityObject && unityObject == null)
				{
					continue;
				}

				// Non-system popups, or every popup when IncludeSystemPopup is set, are
				// quick-closed and are not kept.
				if (msg.IncludeSystemPopup || !popup.IsSytemPopup)
				{
					popup.QuickClose();
					continue;
				}
				else
				{
					// Discards modal entries above this system popup, and dead ones, until the top
					// refers to its GameObject; both stacks are popped together so they stay
					// paired.
					while (
						modalInstances.Count > 0 &&
						(popup.GameObject != modalInstances.Peek().Target || !modalInstances.Peek().IsAlive))
					{
						if (instances.Count > 0)
						{
							instances.Pop();
						}

						modalInstances.Pop();

					}

					// With no matching modal entry left, the system popup is left out of the
					// rebuilt stacks.
					if (modalInstances.Count <= 0)
					{
						continue;
					}

					var modalInstance = modalInstances.Pop();

					if (!modalInstance.IsAlive)
					{
						continue;
					}

					// Holds the fade flag that Instantiate recorded for this modal.
					bool isSkipBackground = (instances.Count > 0) ? instances.Pop() : false;

					closedPopups.Add(popup);
					isSkipBackgrounds.Add(isSkipBackground);

					// Detaching the kept popup from its layer takes it out of the layer clean-up
					// below; worldPositionStays keeps it where it is on screen.
					modalInstance.Target.transform.SetParent(null, true);
					
					objectList.Add(modalInstance.Target);
				}
			}

			// All three stacks are rebuilt from scratch below, using only the kept system popups.
			popups.Clear();
			instances.Clear();
			modalInstances.Clear();
			// The kept system popups are no longer children of either layer, so neither call on
			// each layer reaches them.
			commonLayer.transform.ClearChildren();
			commonLayer.transform.DetachChildren();
			topmostLayer.transform.ClearChildren();
			topmostLayer.transform.DetachChildren();

			// closedPopups was filled from the top of the stack down, so walking it backwards
			// pushes the lowest popup first and restores the order. Example: A below B gives the
			// list [B, A]; pushing A then B leaves B on top again.
			for (int closedIndex = closedPopups.Count - 1; closedIndex >= 0; --closedIndex)
			{
				if (closedPopups[closedIndex] == null)
					continue;

				popups.Push(closedPopups[closedIndex]);
			}

			// The same backwards walk rebuilds the paired fade flags and weak references and
			// reactivates each object; every kept popup goes to commonLayer, even one that was in
			// topmostLayer.
			for (int isSkipBackgroundIndex = isSkipBackgrounds.Count - 1; isSkipBackgroundIndex >= 0; --isSkipBackgroundIndex)
			{
				if (objectList[isSkipBackgroundIndex] == null)
					continue;

				instances.Push(isSkipBackgrounds[isSkipBackgroundIndex]);
				objectList[isSkipBackgroundIndex].transform.SetParent(commonLayer.transform, true);
				modalInstances.Push(new IxmeZa.WeakReference<GameObject>(objectList[isSkipBackgroundIndex]));
				objectList[isSkipBackgroundIndex].SetActive(true);
			}

			SetBackgroundOrder();
			// The input block is always switched off, and when nothing is kept the background is
			// hidden at once without a fade.
			inputBlockRaycast.enabled = false;

			if (popups.Count == 0)
			{
				backgroundImage.SetActive(false);
			}
		}

		/// <summary>
		/// Builds the modal hierarchy once: a canvas, a NotchSupport root, then CommonLayer,
		/// UserCustomLayer, TopmostLayer, Background and InputBlock as the root's children in that
		/// order. Later siblings draw over earlier ones until SetBackgroundOrder moves the
		/// background into a layer.
		/// </summary>
		public override void OnRegistered()
		{
			//로직 상에서 보여지는 캔버스
			var canvasObj = new GameObject("ModalCanvas");
			canvasObj.layer = LayerMask.NameToLayer("UI");
			// Keeping the canvas across scene loads keeps its popups and the module's stacks
			// pointing at live objects.
			GameObject.DontDestroyOnLoad(canvasObj);
			canvas = canvasObj.AddComponent<Canvas>();
			canvas.renderMode = RenderMode.ScreenSpaceCamera;
			canvas.sortingOrder = SORTING_ORDER;
			// Needs the canvas assigned above, since it writes its worldCamera.
			UpdateCanvasCamera();

			var canvasScaler = canvasObj.AddComponent<CanvasScaler>();
			canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
			// With Expand, the canvas scales from the default screen size and grows the reference
			// area so it fits the screen in both directions.
			canvasScaler.referenceResolution = ScreenEx.DEFAULT_SCREEN_SIZE;
			canvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;

			var canvasGraphicRaycaster = canvasObj.AddComponent<GraphicRaycaster>();

			var notch = new GameObject("NotchSupport");
			notch.transform.SetParent(canvasObj.transform, false);
			notch.AddComponent<NotchSupport>();
			root = notch.transform;

			commonLayer = new GameObject("CommonLayer");
			commonLayer.transform.SetParent(root);
			RectTransform layerRectTransform = commonLayer.GetOrAddComponent<RectTransform>();
			layerRectTransform.localPosition = Vector3.zero;
			layerRectTransform.localRotation = Quaternion.identity;
			layerRectTransform.localScale = Vector3.one;
			layerRectTransform.anchorMin = Vector2.zero;
			layerRectTransform.anchorMax = Vector2.one;
			layerRectTransform.offsetMin = Vector2.zero;
			layerRectTransform.offsetMax = Vector2.zero;

			// The other layers are clones of CommonLayer made while it still has no children, so
			// each starts as an empty full-stretch RectTransform.
			userCustomLayer = GameObject.Instantiate(commonLayer, root);
			userCustomLayer.name = "UserCustomLayer";

			topmostLayer = GameObject.Instantiate(commonLayer, root);
			topmostLayer.name = "TopmostLayer";

			var backgroundImageInstance = GameObject.Instantiate(commonLayer, root);
			backgroundImageInstance.name = "Background";
			backgroundImage = backgroundImageInstance.AddComponent<Image>();
			backgroundImage.color = new Color(0.19f, 0.3f, 0.35f);
			backgroundImage.material = BundleResources.Load<Material>("Materials/UI_Multiply");
			// The background takes no raycasts; input is blocked only by InputBlock and by the
			// popups themselves.
			backgroundImage.raycastTarget = false;
			backgroundImage.SetActive(false);
			// Extends the background 200 units past the left and right edges and 300 past the top
			// and bottom of the stretched rect.
			backgroundImage.rectTransform.offsetMax = new Vector2(200f, 300f);
			backgroundImage.rectTransform.offsetMin = new Vector2(-200f, -300f);


			var inputBlockRaycastInstance = GameObject.Instantiate(commonLayer, root);
			inputBlockRaycastInstance.name = "InputBlock";
			inputBlockRaycast = inputBlockRaycastInstance.AddComponent<RaycastTarget>();
			// Starts off; only EnableInputBlock turns it on.
			inputBlockRaycast.enabled = false;

			// Starts the mail reward loop, which runs for the module's whole lifetime.
			Chore.Execute(AwaitMailReward());
		}

		/// <summary>
		/// Places the background directly beneath the last child of the topmost layer if that layer
		/// has children, otherwise of the common layer; when both are empty it stays under root.
		/// Example: common-layer children [A, B] become [A, Background, B].
		/// </summary>
		private void SetBackgroundOrder()
		{
			// Destroy를 수행하지 않은 상태에서 메세지가 처리될 경우를 대비한 예외처리
			if (backgroundImage == null)
			{
				return;
			}

			// Reparenting to root first takes the background out of the layers, so the child
			// counts and the last child found below never include it.
			backgroundImage.transform.SetParent(root);
			Transform targetLayer;

			if (topmostLayer.transform.childCount > 0)
			{
				targetLayer = topmostLayer.transform;
			}
			else if (commonLayer.transform.childCount > 0)
			{
				targetLayer = commonLayer.transform;
			}
			else
			{
				return;
			}

			Transform lastObject = null;

			for (int idx = targetLayer.childCount - 1; idx >= 0; --idx)
			{
				lastObject = targetLayer.GetChild(idx);
				if (lastObject != null)
					break;
			}

			// SetParent appends the background as the last child; moving the previous last child
			// after it leaves the background one step below.
			backgroundImage.transform.SetParent(targetLayer);
			if (lastObject != null)
			{
				lastObject.SetAsLastSibling();
			}
		}

		/// <summary>
		/// Called before Instantiate pushes the new modal's flag, so it reads the flag of the modal
		/// below: the dim fades in from alpha 0 only when no modal is tracked or the one below was
		/// created without a fade. Over a fading modal the existing dim is left as it is.
		/// </summary>
		private void FadeInBackground()
		{
			if (instances.Count == 0 || instances.Peek() == false)
			{
				// dim
				if (backgroundImage != null)
				{
					backgroundImage.SetActive(true);
					backgroundImage.color.OverrideAlpha(0);

					Tweener colorTween = backgroundImage
						.DOFade(DIM_ALPHA, FADE_DURATION);
						// Registered in ActiveTweenPool under the image's hash code, the same key
						// the fade-out uses.
						ActiveTweenPool.Instance.Add(backgroundImage.GetHashCode(), colorTween);
				}

				if (inputBlockRaycast != null)
				{
					// Showing the dim turns the input block off.
					inputBlockRaycast.enabled = false;
				}
			}
		}

		/// <summary>
		/// Does nothing while the background is inactive; otherwise, under the same flag test as
		/// the fade-in, fades alpha from DIM_ALPHA to 0 over FADE_DURATION and deactivates the
		/// image when the tween completes, unless it has been destroyed by then.
		/// </summary>
		private void FadeOutBackground()
		{
			if (backgroundImage != null && backgroundImage.gameObject.activeInHierarchy)
			{
				if(instances.Count == 0 || instances.Peek() == false)
				{
					backgroundImage.color.OverrideAlpha(DIM_ALPHA);

					Tweener colorTween = backgroundImage
						.DOFade(0, FADE_DURATION)
						.OnComplete(() =>
						{
							if (backgroundImage != null)
							{
								backgroundImage.SetActive(false);
							}
						});

					ActiveTweenPool.Instance.Add(backgroundImage.GetHashCode(), colorTween);
				}
			}
		}

		/// <summary>
		/// Checks only direct children of the topmost and then the common layer, matching when any
		/// child's GameObject has a component of type T; nested objects and userCustomLayer are not
		/// searched.
		/// </summary>
		private bool Contains<T>() where T : UnityEngine.Object
		{
			Transform[] layers = new Transform[]
			{
				topmostLayer.transform,
				commonLayer.transform
			};

			foreach (var layer in layers)
			{
				for (int idx = 0; idx < layer.childCount; ++idx)
				{
					Transform instance = layer.GetChild(idx);

					T popup = instance.GetComponent<T>();
					if (popup != null)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Same search as Contains, but returns the first match, so a topmost-layer popup wins over
		/// one in the common layer; null when nothing matches.
		/// </summary>
		private T GetPopup<T>() where T : UnityEngine.Object
		{
			Transform[] layers = new Transform[]
			{
				topmostLayer.transform,
				commonLayer.transform
			};

			foreach (var layer in layers)
			{
				for (int idx = 0; idx < layer.childCount; ++idx)
				{
					Transform instance = layer.GetChild(idx);

					T popup = instance.GetComponent<T>();
					if (popup != null)
					{
						return popup;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Every popup opened by the handlers passes through here: the paired stacks are repaired,
		/// the dim is faded in if requested, the prefab is loaded from the bundle or from Resources
		/// and instantiated under parent, its fade flag and a weak reference are pushed, and the
		/// background is reordered.
		/// </summary>
		private T Instantiate<T>(string prefabName, Transform parent, bool hasFadeAnimation = true, bool fromBundle = true) where T : UnityEngine.Component
		{
            // Trims whichever stack is longer from its top until the counts match; e.g. 3 modal
            // entries and 2 flags lose the newest modal entry.
            while (modalInstances.Count > instances.Count)
            {
				modalInstances.Pop();
			}

			while (instances.Count > modalInstances.Count)
            {
				instances.Pop();
			}

			// Drops entries from the top while their object is destroyed or inactive in the
			// hierarchy, so the fade check below reads a live modal's flag; it stops at the first
			// live, active entry, so older dead ones remain.
			while (modalInstances.Count > 0 && 
					(modalInstances.Peek().IsAlive == false || modalInstances.Peek().Target.activeInHierarchy == false))
			{
				modalInstances.Pop();
				instances.Pop();
			}

			if (hasFadeAnimation)
			{
				FadeInBackground();
			}

			var prefab = fromBundle ? BundleResources.Load<T>(prefabName) : Resources.Load<T>(prefabName);
			var newModal = GameObject.Instantiate(prefab, parent);

			instances.Push(hasFadeAnimation);
			modalInstances.Push(new IxmeZa.WeakReference<GameObject>(newModal.gameObject));

			// Runs after the new modal is a child of its layer, so the background ends up just
			// beneath it.
			SetBackgroundOrder();

			return newModal;
		}

		/// <summary>
		/// Switching to ScreenSpaceOverlay hides every common-layer child and remembers it;
		/// switching back to ScreenSpaceCamera reactivates those that still exist and forgets the
		/// list. Topmost-layer popups are not touched, and WorldSpace only changes the render mode.
		/// </summary>
		public void ChangeCanvasMode(RenderMode renderMode)
		{
			canvas.renderMode = renderMode;

			switch (renderMode)
			{
				case RenderMode.ScreenSpaceOverlay:
					cachedPopups.Clear();

					for (int idx = 0; idx < commonLayer.transform.childCount; ++idx)
					{
						var child = commonLayer.transform.GetChild(idx);
						child.SetActive(false);
						cachedPopups.Add(child.gameObject);
					}

					break;

				case RenderMode.ScreenSpaceCamera:
					foreach (var popup in cachedPopups)
					{
						if(popup != null)
						{
							popup.SetActive(true);
						}
					}
					cachedPopups.Clear();

					break;
			}
		}

		/// <summary>
		/// Starts from Camera.main, then any camera whose GameObject is on the UI layer replaces
		/// it; with several such cameras the last in Camera.allCameras wins.
		/// </summary>
		public void UpdateCanvasCamera()
		{
			canvas.worldCamera = Camera.main;

			var cameras = Camera.allCameras;
			foreach (var camera in cameras)
			{
				if (camera.gameObject.layer == LayerMask.NameToLayer("UI"))
				{
					canvas.worldCamera = camera;
				}
			}
		}

		/// <summary>
		/// Pops null entries off the top and returns the first non-null popup without removing it;
		/// returns null once the stack is empty.
		/// </summary>
		public IPopup GetCurrentPopup()
		{
			IPopup result = null;

			while (popups.Count > 0)
			{
				result = popups.Peek();
				if (result != null)
				{
					return result;
				}

				popups.Pop();
			}

			return result;
		}

		#region Dialogue

		/// <summary>
		/// Runs as a coroutine. ConfirmCancelPopup is loaded from Resources and keeps the default
		/// background fade.
		/// </summary>
		[Handler]
		System.Collections.IEnumerator OnHandle(OpenDialogueMessage msg)
		{
			var instance = Instantiate<ConfirmCancelPopup>("Prefabs/UI/ConfirmCancelPopup", commonLayer.transform, fromBundle: false);

			// Branches by example: both button texts empty gives description and confirm action
			// only, Title ignored; ConfirmText alone gives one labelled button; ConfirmText plus
			// Title adds a title; CancelText without Title gives two buttons without a title;
			// everything set gives the full two-button form.
			if (msg.ConfirmText.IsNullOrEmpty() && msg.CancelText.IsNullOrEmpty())
			{
				instance.Initialize(msg.Description, msg.OnConfirmAction, msg.Color);
			}
			else if (msg.CancelText.IsNullOrEmpty() && msg.Title.IsNullOrEmpty())
			{
				instance.Initialize(msg.Description, msg.ConfirmText, msg.OnConfirmAction, msg.Color);
			}
			else if (msg.CancelText.IsNullOrEmpty())
			{
				instance.Initialize(msg.Title, msg.Description, msg.ConfirmText, msg.OnConfirmAction, msg.Color);
			}
			else if (msg.Title.IsNullOrEmpty())
			{
				instance.Initialize(msg.Description, msg.ConfirmText, msg.CancelText, msg.OnConfirmAction, msg.OnCancelAction, msg.Color, msg.UseBackgroundClose);
			}
			else
			{
				instance.Initialize(msg.Title, msg.Description, msg.ConfirmText, msg.CancelText, msg.OnConfirmAction, msg.OnCancelAction, msg.Color, msg.UseBackgroundClose);
			}

			//인스턴스 생성 후 팝업 수치 등록이 되므로 yield return을 해줍니다.
			yield return WaitFor.Update();

			// Unity's null check catches an instance destroyed during the one-update wait, and
			// then nothing is opened.
			if (instance != null)
            {
                instance.IsSytemPopup = msg.IsSystemPopup;
                instance.Open();
			}
		}
		#endregion

		[Handler]
		private void OnHandle(SetBlockQualityOptionControl msg)
		{
			blockQualityOptionControl = msg.Value;
		}

		#region ErrorPopup

		[Handler]
		void OnHandle(ShowErrorPopupMessage msg)
		{
			// Example: LocalizePath "Text/Error/" with FailReason "Timeout" looks up
			// "Text/Error/Timeout"; an empty translation falls back to the raw FailReason.
			string localizedText = LocalizationDataRepository.TranslateText(msg.LocalizePath + msg.FailReason);

			var dialogueMessage = new OpenDialogueMessage();
			dialogueMessage.Description = !localizedText.IsNullOrEmpty() ? localizedText : msg.FailReason;
			dialogueMessage.ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
			// With no CancelText and no Title, the dialogue handler takes its labelled one-button
			// branch, and the confirm action stays null.
			dialogueMessage.Color = FrameColor.GrayBlue;

			dialogueMessage.Dispatch();
		}
		#endregion

		#region StageStartPopup

		/// <summary>
		/// All five stage-start handlers check the same StageStartPopup type, so any one of them is
		/// ignored while another stage start is open; the popup is created without a fade, from the
		/// bundle.
		/// </summary>
		[Handler]
		private void OnHandle(OpenCampaignStartMessage msg)
		{

			if (Contains<StageStartPopup>())
			{
				return;
			}

			var popup = Instantiate<StageStartPopup>("Prefabs/UI/StageStartPopup", commonLayer.transform, false, true);
			popup.InitForCampaign(msg.StageID);
			popup.Open();
        }

		[Handler]
		private void OnHandle(OpenMissionStartMessage msg)
		{

			if (Contains<StageStartPopup>())
			{
				return;
			}

			var popup = Instantiate<StageStartPopup>("Prefabs/UI/StageStartPopup", commonLayer.transform, false, true);
			popup.InitForMission(msg.TitleKey, msg.DescKey, msg.PageNum, msg.StageID, msg.StageNum, msg.Leader, msg.OnClose, msg.OnConfirm);
			popup.Open();
		}

		[Handler]
		private void OnHandle(OpenOperationStartMessage msg)
		{
			if (Contains<StageStartPopup>())
			{
				return;
			}

			var popup = Instantiate<StageStartPopup>("Prefabs/UI/StageStartPopup", commonLayer.transform, false, true);
			popup.InitForOperation(msg.StageID, msg.OnClose, msg.OnConfirm);
			// With IsPresentationOn false the popup is built and initialized but stays unopened.
			if (msg.IsPresentationOn) popup.Open();
		}

		[Handler]
		private void OnHandle(OpenEventModeStartMessage msg)
		{
			if (Contains<StageStartPopup>())
			{
				return;
			}

			var popup = Instantiate<StageStartPopup>("Prefabs/UI/StageStartPopup", commonLayer.transform, false, true);
			popup.InitForEventMode(msg.StageID, msg.UseEntranceTicket, msg.OnClose, msg.OnConfirm);
			popup.Open();
		}

		[Handler]
		private void OnHandle(OpenBlitzTrialStartMessage msg)
		{
			if (Contains<StageStartPopup>())
			{
				return;
			}

			var popup = Instantiate<StageStartPopup>("Prefabs/UI/StageStartPopup", commonLayer.transform, false, true);
			// A blitz trial start uses the same InitForOperation path as an operation start.
			popup.InitForOperation(msg.StageID, msg.OnClose, msg.OnConfirm);
			if (msg.IsPresentationOn) popup.Open();
		}
		#endregion

		#region OptionMenus

		[Handler]
		void OnHandle(OpenOptionMenu msg)
		{
			if (Contains<OptionPopup>())
			{
				return;
			}

			var optionPopup = Instantiate<OptionPopup>("Prefabs/UI/OptionPopup", commonLayer.transform);
			optionPopup.name = "OptionPopup";
			// Passes the last value set through SetBlockQualityOptionControl, false until one is
			// received.
			optionPopup.Initialize(msg.IsDuel, blockQualityOptionControl);
		}

		#endregion

		#region TestMenus

		[Handler]
		void OnHandle(OpenTestMenu msg)
		{
			if (Contains<TestMenuPopup>())
			{
				return;
			}

			var testMenuPopup = Instantiate<TestMenuPopup>("Prefabs/UI/TestMenuPopup", commonLayer.transform);
			testMenuPopup.name = "TestMenuPopup";
			testMenuPopup.Initialize();
		}

		#endregion

		#region DeckDetailView

		[Handler]
		void OnHandle(OpenStageDeckDetailPopup msg)
		{
			if (Contains<Assets.Scripts.UI.Deck.StageDeckDetailPopup>())
			{
				return;
			}

			// Created without the background fade.
			var popup = Instantiate<Assets.Scripts.UI.Deck.StageDeckDetailPopup>("Prefabs/UI/StageDeckDetailPopup", commonLayer.transform, false);
			popup.Initialize(msg.DuelType, msg.DeckDataList, msg.CurrentIndex);
		}

		[Handler]
		void OnHandle(OpenDeckDetailViewPopup msg)
		{
			if (Contains<ClientMV.UI.DeckEditor.DeckDetailViewPopup>())
			{
				return;
			}

			var deckModule = GameSystem.FindModule<DeckModule>();
			var mvStateModule = GameSystem.FindModule<MVStateModule>();

			// Without an explicit DeckInfo, the deck module's deck for DeckType is shown.
			DeckInfo deckInfo = msg.DeckInfo ?? deckModule.GetDeckInfo(msg.DeckType);

			var popup = Instantiate<ClientMV.UI.DeckEditor.DeckDetailViewPopup>("Prefabs/UI/DeckDetailViewPopup", commonLayer.transform, false);
			// Selection is allowed only when the message permits it, no explicit DeckInfo was
			// given and the state is not ContentsDeckEditor; the second flag is true only in the
			// DeckEditor state.
			popup.Initialize(deckInfo,
				msg.DeckSelectable && msg.DeckInfo == null && mvStateModule.CurrentState != MVStateModule.State.ContentsDeckEditor,
				mvStateModule.CurrentState == MVStateModule.State.DeckEditor);
		}

		#endregion

		#region AboutCharacter

		[Handler]
		void OnHandle(OpenAboutCharacter msg)
		{
			// A relative-card request opens even when one is already shown, so several can stack.
			if (Contains<AboutCharacter>()
				&& !msg.IsRelativeCardPopup)
			{
				return;
			}

			var popup = Instantiate<AboutCharacter>("Prefabs/Cutscene/AboutCharacter", commonLayer.transform);

			popup.Initialize(msg.CardName, msg.HideSpeechBubble, msg.IsRelativeCardPopup, msg.OnCloseAction);
		}

		[Handler]
		void OnHandle(CloseAboutCharacter msg)
		{
            if (Contains<AboutCharacter>() == false) return;

			// With several open, only the first match, topmost layer first, is closed.
			AboutCharacter popup = GetPopup<AboutCharacter>();
			popup.Close();
		}

		#endregion

		#region AppRating

		/// <summary>
		/// The handler does nothing, so dispatching this message has no effect.
		/// </summary>
		[Handler]
		void OnHandle(OpenRatingMessage msg)
		{
		}
		#endregion

		#region DetailCardPopup

		[Handler]
		void OnHandle(OpenDetailCardPopup msg)
		{
			if (Contains<DetailCardPopup>()
				&& !msg.IsRelativeCardPopup)
			{
				return;
			}

			// Skips opening when the deck editor's detail popup already shows the same card,
			// compared with == against the repository's data for the requested name.
			if (Contains<ClientMV.UI.DeckEditor.DeckEditorDetailCardPopup>())
			{
				var editorPopup = GetPopup<ClientMV.UI.DeckEditor.DeckEditorDetailCardPopup>();

				if (editorPopup.CardData == CardDataRepository.GetCardData(msg.CardInfo.CardName))
				{
					return;
				}
			}

			var popup = Instantiate<DetailCardPopup>("Prefabs/UI/DetailCardPopup", commonLayer.transform);

			var cardModule = GameSystem.FindModule<CardModule>();

			var cardRow = cardModule.GetCard(msg.CardInfo.CardName);
			// The owned card row is used only when it exists at the requested level; e.g. owning
			// level 3 while asking for level 5 falls back to msg.CardInfo.
			if (cardRow != null && cardRow.level == msg.CardInfo.Level)
			{
				popup.Initialize(cardRow, msg.SetupUpgrade, msg.IsRelativeCardPopup, msg.StartPosition);
			}
			else
			{
				popup.Initialize(msg.CardInfo, msg.SetupUpgrade, msg.IsRelativeCardPopup, msg.StartPosition);
			}
		}
		#endregion

		#region CardLevelUpPopup

		[Handler]
		void OnHandle(OpenCardLevelUpPopup msg)
		{
			if (Contains<ClientMV.UI.DeckEditor.CardLevelUpPopup>())
			{
				return;
			}

			var instance = Instantiate<ClientMV.UI.DeckEditor.CardLevelUpPopup>("Prefabs/UI/CardLevelUpPopup", commonLayer.transform);

			instance.Initialize(msg.CardElement);
		}

		#endregion
		
		#region ChallengeRewardsPopup

		[Handler]
		void OnHandle(OpenChallengeRewardsPopup msg)
		{
			if (Contains<ChallengeRewardsPopup>())
			{
				return;
			}

			// Holds AwaitMailReward back while the presentation plays; the flag is cleared in the
			// callback after this popup has been created.
			isPlayingPresentation = true;

			string productGroup = "CHALLENGE_SEASON_REWARD";
			var mailModule = GameSystem.FindModule<MailModule>();
			// The rewards taken for this product group feed both the presentation and the popup.
			var rewards = mailModule.PopRewards(productGroup);

			Presentation.RewardPresentationHelper.Play(rewards, () =>
			{
				var popup = Instantiate<ChallengeRewardsPopup>("Prefabs/UI/ChallengeRewardsPopup", commonLayer.transform);
				popup.Init(msg.PopupData, rewards);
				isPlayingPresentation = false;
			});
        }


        #endregion

        #region RankingArenaRewardsPopup

        [Handler]
        void OnHandle(OpenRankingArenaRewardsPopup msg)
        {
            if (Contains<RankingArenaRewardsPopup>())
            {
                return;
            }

            // Same pattern as the challenge rewards handler, with the ranking arena product group.
            isPlayingPresentation = true;

            string productGroup = "RANKING_PVP_SEASON_REWARD";
            var mailModule = GameSystem.FindModule<MailModule>();
            var rewards = mailModule.PopRewards(productGroup);

            Presentation.RewardPresentationHelper.Play(rewards, () =>
            {
                var popup = Instantiate<RankingArenaRewardsPopup>("Prefabs/UI/RankingArenaRewardsPopup", commonLayer.transform);
                popup.Init(msg.PopupData, rewards);
                isPlayingPresentation = false;
            });
        }

		[Handler]
        void OnHandle(OpenLabArenaRewardsPopup msg)
        {
            // Checks the same RankingArenaRewardsPopup type as the ranking arena and blitz
            // handlers, so one blocks the others.
            if (Contains<RankingArenaRewardsPopup>())
            {
                return;
            }

            isPlayingPresentation = true;

            string productGroup = "LAB_ARENA_SEASON_REWARD";
            var mailModule = GameSystem.FindModule<MailModule>();
            var rewards = mailModule.PopRewards(productGroup);

            Presentation.RewardPresentationHelper.Play(rewards, () =>
            {
                var popup = Instantiate<RankingArenaRewardsPopup>("Prefabs/UI/RankingArenaRewardsPopup", commonLayer.transform);
                popup.Init(msg.PopupData, rewards);
                isPlayingPresentation = false;
            });
        }

		[Handler]
		void OnHandle(OpenEliminationRewardsPopup msg)
		{
			// Checks the same ChallengeRewardsPopup type as the challenge handler.
			if (Contains<ChallengeRewardsPopup>())
			{
				return;
			}

			isPlayingPresentation = true;

			string productGroup = "ELIMINATION_SEASON_REWARD";
			var mailModule = GameSystem.FindModule<MailModule>();
			var rewards = mailModule.PopRewards(productGroup);

			Presentation.RewardPresentationHelper.Play(rewards, () =>
			{
				var popup = Instantiate<ChallengeRewardsPopup>("Prefabs/UI/ChallengeRewardsPopup", commonLayer.transform);
				popup.Init(msg.PopupData, rewards);
				isPlayingPresentation = false;
			});
        }

		[Handler]
		void OnHandle(OpenRankingBlitzRewardsPopup msg)
		{
			if (Contains<RankingArenaRewardsPopup>())
			{
				return;
			}
		
			isPlayingPresentation = true;

			string productGroup = "BLITZ_ARENA_SEASON_REWARD";
			var mailModule = GameSystem.FindModule<MailModule>();
			var rewards = mailModule.PopRewards(productGroup);

			Presentation.RewardPresentationHelper.Play(rewards, () =>
			{
				var popup = Instantiate<RankingArenaRewardsPopup>("Prefabs/UI/RankingArenaRewardsPopup", commonLayer.transform);
				popup.Init(msg.PopupData, rewards);
				isPlayingPresentation = false;
			});
		}

		#endregion

		#region DeckEditorDetailCardPopup

		[Handler]
		void OnHandle(OpenDeckEditorDetailCardPopup msg)
		{
			if (Contains<ClientMV.UI.DeckEditor.DeckEditorDetailCardPopup>())
			{
				return;
			}

			// A null element or null card data cancels the popup without a message.
			if (msg.CardElement == null || msg.CardElement.CardData == null)
			{
				return;
			}

			var deckEditorDetailCardModule = GameSystem.FindModule<ClientMV.DeckEditor.DeckEditorSceneModule>();
			var reddotModule = GameSystem.FindModule<ReddotIndicator.ReddotIndicatorModule>();

			bool cardEnhanceRedDotStatus = reddotModule.GetCardEnhanceIndicatorStatus(msg.CardElement.CardData.name, msg.CardElement.NextLevelUpGold);
			bool cardRedDotStatus = reddotModule.GetCardIndicatorStatus(msg.CardElement.CardData.name);
			// Collection slots browse the filtered collection; other slots browse the deck list
			// with empty slots removed.
			List<CardElement> cardListSort =
										msg.SlotType == DeckEditorCardSlot.SlotType.CardCollection ?
										deckEditorDetailCardModule.FilteredCardList :
										deckEditorDetailCardModule.DeckCardList.Where(x => x != null).ToList();

			var blitzQuery = new global::CardView.IsBlitzMode();
			bool isBlitzMode = blitzQuery.Query(null);

			// In blitz mode only cards with useBlitz stay; e.g. 10 deck cards with 4 blitz cards
			// pass a list of 4.
			if (isBlitzMode && cardListSort != null)
			{
				cardListSort = cardListSort.Where(x => x.CardData.useBlitz).ToList();
			}

			var popup = Instantiate<DeckEditorDetailCardPopup>("Prefabs/UI/Modal/DeckEditorDetailCardPopup", commonLayer.transform);

			popup.Initialize(msg.CardElement, cardEnhanceRedDotStatus, cardRedDotStatus, msg.StartPosition, cardListSort);
		}
		#endregion

		#region ServerListPopup

		[Handler]
		void OnHandle(OpenServerListPopupMessage msg)
		{
			if (Contains<ServerListSelectPopup>())
			{
				return;
			}

			// Created without the background fade and loaded from Resources.
			var popup = Instantiate<ServerListSelectPopup>("Prefabs/UI/ServerSelectPopup", commonLayer.transform, false, false);

			popup.Init(msg.ServerList, msg.SelectedServerName);
		}

		#endregion

		#region DeckEditor Popups

		[Handler]
		void OnHandle(OpenLeaderSelectPopup msg)
		{
			if (Contains<ClientMV.UI.DeckEditor.LeaderSelectPopup>())
			{
				return;
			}

			var popup = Instantiate<ClientMV.UI.DeckEditor.LeaderSelectPopup>("Prefabs/UI/Modal/LeaderSelectPopup", commonLayer.transform);

			popup.Initialize(msg.DeckType, msg.CurrentLeaderName, msg.LeaderDataList);
		}

		#endregion

		#region MailBoxPopup

		[Handler]
		void OnHandle(OpenMailBoxPopup msg)
		{
            if (Contains<MailBoxPopup>())
            {
                return;
            }

			var popup = Instantiate<MailBoxPopup>("Prefabs/UI/Modal/MailBoxPopup", commonLayer.transform);

			popup.Initialize();
		}
		#endregion

		#region MailRewardCall

		[Handler]
		void OnHandle(OpenMailRewardCall msg)
		{
			// RewardDataList must be non-null, since Any throws on a null source; an empty list
			// drops the message.
			if (!msg.RewardDataList.Any())
			{
				return;
			}

			if (!msg.IsSkipPresentation)
			{
				isPlayingPresentation = true;

				Presentation.RewardPresentationHelper.Play(msg.RewardDataList, () =>
				{
					isPlayingPresentation = false;
				});
			}
			// Queued even when the presentation is skipped; the popup itself is always opened by
			// AwaitMailReward.
			rewardQueue.Enqueue(msg);
		}

		/// <summary>
		/// Never ends. Each pass waits until a message is queued and no presentation is playing,
		/// opens one MailRewardPopup, then yields an update, so queued rewards open one per update
		/// without waiting for the previous popup to close.
		/// </summary>
		private IEnumerator AwaitMailReward()
		{
			while (true)
			{
				while (rewardQueue.Count == 0 || isPlayingPresentation)
				{
					yield return WaitFor.Update();
				}

				var msg = rewardQueue.Dequeue();

				Action callBack = null;
				// Combined delegates run in order: the level-up dispatch, added when any reward
				// has ProductType "Exp", runs before the caller's OnCloseAction; with neither,
				// callBack stays null.
				if (msg.RewardDataList.Exists(x => x.ProductType == "Exp"))
				{
					callBack += () =>
					{
						new LevelUpPopupMessage().Dispatch();
					};
				}

				if(msg.OnCloseAction != null)
				{
					callBack += msg.OnCloseAction;
				}

				var popup = Instantiate<MailRewardPopup>("Prefabs/UI/MailRewardPopup", commonLayer.transform);

				popup.Initialize(msg.RewardKey, msg.RewardDataList, callBack);

				// The tutorial is notified after the popup has been created and initialized.
				new ClientMV.TutorialModule.MailRewardOpenCall().Dispatch();

				yield return WaitFor.Update();
			}
		}
		#endregion

		#region UserLevelUp

		[Handler]
		void OnHandle(OpenLevelUpPopupCall msg)
		{
			if (Contains<UserLevelUpPopup>())
			{
				return;
			}

			// Placing it under topmostLayer puts it above common-layer popups and makes the
			// background follow it.
			var popup = Instantiate<UserLevelUpPopup>("Prefabs/UI/Modal/UserLevelUpInfo",
				!msg.UseTopmostLayer ? commonLayer.transform : topmostLayer.transform);

			popup.Initialize(msg.Level, msg.UnlockContents, msg.OnClickClose);
		}

		#endregion

		#region AcquirableStagePopupCall

		[Handler]
		void OnHandle(OpenAcquirableStagePopupCall msg)
		{
			if (Contains<AcquirableStagePopup>())
			{
				return;
			}

			var popup = Instantiate<AcquirableStagePopup>("Prefabs/UI/Modal/AcquirableStagePopup", commonLayer.transform);

			popup.Show(msg.CardName);
		}		
		#endregion

		#region DecomposePopupCall

		[Handler]
		void OnHandle(OpenDecomposeNoticePopupCall msg)
		{
			if (Contains<DecomposeNoticePopup>())
			{
				return;
			}

			var popup = Instantiate<DecomposeNoticePopup>("Prefabs/UI/Modal/DecomposeNoticePopup", commonLayer.transform);

			// The end time and changed card list are passed to the popup unchanged.
			popup.Initialize(msg.EndTime, msg.ChangedCardInfoList);
		}
		#endregion

		#region CardChangeLogPopupCall

		[Handler]
		void OnHandle(OpenCardChangeLogPopupCall msg)
		{
			if (Contains<CardChangeLogPopup>())
			{
				return;
			}

			var popup = Instantiate<CardChangeLogPopup>("Prefabs/UI/Modal/CardChangeLogPopup", commonLayer.transform, false);

			// Created without the background fade.
			popup.Initialize(msg.BeforeCardData, msg.AfterCardData, msg.Level, msg.Count);
		}
		#endregion

		#region DecomposePopupCall

		[Handler]
		void OnHandle(OpenDecomposePopupCall msg)
		{
			if (Contains<DecomposePopup>())
			{
				return;
			}

			var popup = Instantiate<DecomposePopup>("Prefabs/UI/Modal/DecomposePopup", commonLayer.transform, false);

			popup.Initialize(msg.CardName, msg.Level, msg.PowderType, msg.PowderCount, msg.Gold, msg.GrindCount);
		}
		#endregion

		#region SelectDecomposePopup
		[Handler]
		void OnHandle(OpenSelectDecomposePopup msg)
		{
			if (Contains<SelectDecomposePopup>())
			{
				return;
			}

			var popup = Instantiate<SelectDecomposePopup>("Prefabs/UI/Modal/SelectDecomposePopup", commonLayer.transform);

			popup.Initialize(msg.CardName, msg.Level, msg.CardCount);
		}
		#endregion		

		#region FilterPopup

		[Handler]
		void OnHandle(OpenCardFilterPopup msg)
		{
			if (Contains<ClientMV.UI.DeckEditor.CardFilterPopup>())
			{
				return;
			}

			var popup = Instantiate<ClientMV.UI.DeckEditor.CardFilterPopup>("Prefabs/UI/Modal/CardFilterPopup", commonLayer.transform);

			popup.Initialize(msg.FilterData);
		}

		#endregion

		#region AttendanceCheckPopup

		[Handler]
		void OnHandle(OpenAttendanceCheckPopup msg)
        {
			if (Contains<AttendanceCheckPopup_new>())
			{
				return;
			}

			// Created without the background fade.
			var popup = Instantiate<AttendanceCheckPopup_new>("Prefabs/UI/Modal/AttendanceCheckPopup_new", commonLayer.transform, false);
			popup.Initialize(msg.IsNewUserRewardReceive, msg.IsNewUserPeriod, msg.IsMonthRewardReceive, msg.IsWeekRewardReceive, msg.IsWeekPeriod, msg.AttendanceRewardDecoData);
        }
        #endregion

        #region AttendanceRewardPopup
        [Handler]
        void OnHandle(OpenAttendanceRewardPopup msg)
        {
            if (Contains<AttendanceRewardPopup>())
            {
                return;
            }

            // Same hold-and-release of isPlayingPresentation as the season reward handlers, so
            // mail reward popups wait for this presentation too.
            isPlayingPresentation = true;

            Presentation.RewardPresentationHelper.Play(msg.Rewards, () =>
            {
                var popup = Instantiate<AttendanceRewardPopup>("Prefabs/UI/Modal/AttendanceRewardPopup", commonLayer.transform, false);
                popup.Initialize(msg.Type, msg.Index, msg.Rewards);
                isPlayingPresentation = false;
            });
        }

        #endregion

        #region FriendPopup

        [Handler]
		void OnHandle(OpenFriendPopup msg)
		{
			if (Contains<FriendPopup>())
			{
				return;
			}

			var popup = Instantiate<FriendPopup>("Prefabs/UI/Modal/FriendPopup", commonLayer.transform, false);
			popup.Initialize();
		}
		#endregion

		#region FriendSearchPopup

		[Handler]
		void OnHandle(OpenFriendSearchPopup msg)
		{
			if (Contains<FriendSearchPopup>())
			{
				return;
			}

			var popup = Instantiate<FriendSearchPopup>("Prefabs/UI/Modal/FriendSearchPopup", commonLayer.transform, false);
			popup.Initialize();
		}
		#endregion

		#region FriendRequestPopup

		[Handler]
		void OnHandle(OpenFriendRequestPopup msg)
		{
			if (Contains<FriendRequestPopup>())
			{
				return;
			}

			var popup = Instantiate<FriendRequestPopup>("Prefabs/UI/Modal/FriendRequestPopup", commonLayer.transform, false);
			popup.Initialize();
		}
		#endregion

		#region PointsinHoldingPopup

		[Handler]
		void OnHandle(OpenPointsinHoldingPopup msg)
		{
			if (Contains<PointsinHoldingPopup>())
			{
				return;
			}

			var serverData = GameSystem.FindModule<SELRINOR.Network.ServerDataModule>();
			// Reads the user's Gem and Gold money entries; the cash and free amounts of each go to
			// the popup.
			var cashData = serverData.User.Money.ReadByKey(EnumImpl<MoneyType>.FromRawValue(MoneyType.Gem.RawValue));
			var goldData = serverData.User.Money.ReadByKey(EnumImpl<MoneyType>.FromRawValue(MoneyType.Gold.RawValue));

			var popup = Instantiate<PointsinHoldingPopup>("Prefabs/UI/PointsinHoldingPopup", commonLayer.transform);
			popup.Initialize(cashData.cash, cashData.free, goldData.cash, goldData.free);
		}

		#endregion

		#region SelectLanguagePopup

		[Handler]
		void OnHandle(OpenSelectLanguagePopup msg)
		{
			if (Contains<SelectLanguagePopup>())
			{
				return;
			}

			var popup = Instantiate<SelectLanguagePopup>("Prefabs/UI/SelectLanguagePopup", commonLayer.transform);
			popup.Initialize();
		}

		#endregion

		#region CouponPopup

		[Handler]
		void OnHandle (OpenInputCouponPopup msg)
        {
			if (Contains<InputCouponPopup>())
			{
				return;
			}

			// The coupon popup receives no Initialize call.
			var popup = Instantiate<InputCouponPopup>("Prefabs/UI/InputCouponPopup", commonLayer.transform);
		}		

		#endregion

		#region DeckSelectPopup

		[Handler]
		void OnHandle(OpenDeckSelectPopup msg)
		{
			// An open DeckSelectPopup is not a reason to skip: it is sent a destroy message and a
			// new one is created.
			if (Contains<DeckSelectPopup>())
			{
				var destroyMessage = new DestroyModalInstanceMessage();
				destroyMessage.Target = GetPopup<DeckSelectPopup>().gameObject;
				destroyMessage.Dispatch();
			}

			var deckModule = GameSystem.FindModule<DeckModule>();
			// Sets the current deck for the default deck type before the popup reads
			// CurrentDeckInfo.
			deckModule.InitCurrentDeck(DeckType.Default);

			var popup = Instantiate<DeckSelectPopup>("Prefabs/UI/Modal/DeckSelectPopup", commonLayer.transform);
			popup.Initialize(msg.OnClickSelect, msg.OnClickCancel, deckModule.CurrentDeckInfo);
		}

		#endregion

		#region RewardInfoPopup

		[Handler]
		void OnHandle(OpenRewardInfoPopup msg)
		{
			// Same replace-then-open pattern as the deck select popup; the new one is created
			// without a fade and shown explicitly.
			if (Contains<RewardInfoPopup>())
			{
				var destroyMessage = new DestroyModalInstanceMessage();
				destroyMessage.Target = GetPopup<RewardInfoPopup>().gameObject;
				destroyMessage.Dispatch();
			}

			var popup = Instantiate<RewardInfoPopup>("Prefabs/UI/Modal/RewardsInfoPopup", commonLayer.transform, false);
			popup.Initialize(msg.ProductType, msg.ProductName, msg.Position);
			popup.Show();
		}

		#endregion

		#region TooltipInfoPopup

		[Handler]
		void OnHandle(OpenTooltipInfoPopup msg)
		{
			// Same replace-then-open pattern as the reward info popup.
			if (Contains<TooltipInfoPopup>())
			{
				var destroyMessage = new DestroyModalInstanceMessage();
				destroyMessage.Target = GetPopup<TooltipInfoPopup>().gameObject;
				destroyMessage.Dispatch();
			}

			var popup = Instantiate<TooltipInfoPopup>("Prefabs/UI/Modal/ToolTipInfoPopup", commonLayer.transform, false);
			popup.Initialize(msg.Comment, msg.NextDay, msg.Position);
			popup.Show();
		}

		#endregion

		#region LeaderInfoPopup

		[Handler]
		void OnHandle(OpenLeaderInfoPopup msg)
		{
			// Same replace-then-open pattern as the reward info popup.
			if (Contains<LeaderInfoPopup>())
			{
				var destroyMessage = new DestroyModalInstanceMessage();
				destroyMessage.Target = GetPopup<LeaderInfoPopup>().gameObject;
				destroyMessage.Dispatch();
			}

			var popup = Instantiate<LeaderInfoPopup>("Prefabs/UI/Modal/LeaderInfoPopup", commonLayer.transform, false);
			popup.Initialize(msg.LeaderData, msg.Position);
			popup.Show();
		}

		#endregion


		#region ArenaCongraturationsPopup

		[Handler]
		void OnHandle(OpenCongraturationsPopup msg)
		{
			if (Contains<CongratulationsPopup>())
			{
				return;
			}

			var popup = Instantiate<CongratulationsPopup>("Prefabs/UI/CongratulationsPopup", commonLayer.transform, false);
			popup.Initialize(msg.Type, msg.DuelType, msg.Tier, msg.OnClose, msg.OnClickReward);
		}
		#endregion


		#region ArenaWaitingLinePopup

		[Handler]
		void OnHandle(OpenWaitingLinePopup msg)
		{
			WaitingLinePopup popup = null;

			if (Contains<WaitingLinePopup>())
			{
				return;
			}

			// Uses the background fade but loads the prefab from Resources rather than the bundle.
			popup = Instantiate<WaitingLinePopup>("Prefabs/UI/WaitingLinePopup", commonLayer.transform, true, false);
			popup.Initialize(msg.Clients, msg.RemainSecs);
		}
		#endregion

		#region ArenaDuelRequestPopup

		[Handler]
		void OnHandle(OpenDuelRequestPopup msg)
		{
			if (Contains<DuelRequestPopup>())
			{
				return;
			}

			var popup = Instantiate<DuelRequestPopup>("Prefabs/UI/Modal/DuelRequestPopup", commonLayer.transform, false);
			popup.Initialize();
		}
		#endregion

		#region LiveNoticePopup

		[Handler]
		void OnHandle(OpenLiveNoticePopup msg)
		{
			if (Contains<LiveNoticePopup>())
			{
				return;
			}

			var popup = Instantiate<LiveNoticePopup>("Prefabs/UI/RealTimeNotice", commonLayer.transform, false);
			popup.Initialize(msg.NoticeMessage);
		}
		#endregion

		#region ArenaTierUpRewardPopup

		[Handler]
		void OnHandle(OpenArenaTierUpRewardPopup msg)
        {
			if (Contains<ClientMV.UI.Rank.ArenaTierUpRewardPopup>())
			{
				return;
			}

			var popup = Instantiate<ClientMV.UI.Rank.ArenaTierUpRewardPopup>("Prefabs/UI/Modal/ArenaTierUpRewardPopup", commonLayer.transform);
			popup.Initialize(msg.MyTier, msg.IsBlitz);
        }
		#endregion

		#region InfinityModeRewardPopup

		[Handler]
		void OnHandle(OpenInfinityRewardPopup msg)
		{
			if (Contains<InfinityModeRewardPopup>())
			{
				return;
			}

			var mailModule = MailModule.GetInstance();

			// Rewards for msg.StageId and the duel drop rewards are both fetched here; the popup
			// also receives the topmost layer and the canvas's layer index.
			List<IEnumerable<MailRewardData>> mailRewardList = mailModule.PeekStageRewards(msg.StageId);
			List<IEnumerable<MailRewardData>> duelDropRewardList = mailModule.PopDuelDropRewards();

			var popup = Instantiate<InfinityModeRewardPopup>("Prefabs/UI/Modal/InfinityModeRewardPopup", commonLayer.transform);
			popup.Initialize(msg.StageId, mailRewardList, duelDropRewardList, msg.Callback, topmostLayer.transform, canvas.gameObject.layer, msg.IsSkip);
		}

		[Handler]
		void OnHandle(CloseInfinityRewardPopup msg)
		{
			if (Contains<InfinityModeRewardPopup>() == false) return;

			InfinityModeRewardPopup popup = GetPopup<InfinityModeRewardPopup>();
			popup.Close();
		}
		#endregion

		#region InfinityModeTotalRewardPopup

		[Handler]
		void OnHandle(OpenInfinityTotalRewardPopup msg)
		{
			if (Contains<InfinityModeTotalRewardPopup>())
			{
				return;
			}

			var popup = Instantiate<InfinityModeTotalRewardPopup>("Prefabs/UI/Modal/InfinityModeTotalRewardPopup", commonLayer.transform);
			popup.Initialize(msg.RewardList, msg.StageId);
		}
        #endregion

        #region InstantCompleteResultPopup

		[Handler]
		void OnHandle(OpenInstantCompleteResultPopup msg)
        {
			// An open result popup is re-initialized with the new stage and rewards instead of a
			// second one being created.
			if (Contains<InstantCompleteResultPopup_new>())
            {
				GetPopup<InstantCompleteResultPopup_new>().Initialize(msg.StageID, msg.RewardList);
				return;
            }

			var popup = Instantiate<InstantCompleteResultPopup_new>("Prefabs/UI/InstantCompleteResultPopup", commonLayer.transform);
			popup.Initialize(msg.StageID, msg.RewardList);
		}
		#endregion

		#region OpponentDeckDetailViewPopup

		[Handler] 
		void OnHandle(OpenOpponentDeckDetailViewPopup msg)
        {
			if (Contains<OpponentDeckDetailViewPopup>())
			{
				return;
			}

			var popup = Instantiate<OpponentDeckDetailViewPopup>("Prefabs/UI/OpponentDeckDetailViewPopup", commonLayer.transform);
			popup.Initialize(msg.UserName, msg.UserLevel, msg.DeckType, msg.DeckInfo);
		}
		#endregion

		#region Deck Change

		[Handler]
		void OnHandle(OpenDeckSelectDropdownPopup msg)
		{
			if (Contains<DeckSelectDropdownPopup>())
			{
				return;
			}

			var editorState = GameSystem.FindModule<MVStateModule>();
			var deckModule = GameSystem.FindModule<DeckModule>();
			var popup = Instantiate<DeckSelectDropdownPopup>("Prefabs/UI/Modal/DeckSelectDropdownPopup", commonLayer.transform, false);
			// The third argument is true only in the DeckEditor state.
			popup.Initialize(deckModule.GetDeckInfoList(), deckModule.CurrentDeckIndex, editorState.CurrentState == MVStateModule.State.DeckEditor, msg.useButton, msg.startPosition, msg.Rect);
		}

		[Handler]
		void OnHandle(OpenDeckSelectDetailPopup msg)
		{
			if (Contains<DeckSelectDetailPopup>())
			{
				return;
			}

			var deckModule = GameSystem.FindModule<DeckModule>();
			var popup = Instantiate<DeckSelectDetailPopup>("Prefabs/UI/Modal/DeckSelectDetailPopup", commonLayer.transform);
			popup.Initialize(deckModule.GetDeckInfoList(), deckModule.CurrentDeckIndex);
		}

		[Handler]
		void OnHandle(OpenChangeDeckNamePopup msg)
		{
			if (Contains<ChangeDeckNamePopup>())
			{
				return;
			}

			var popup = Instantiate<ChangeDeckNamePopup>("Prefabs/UI/Modal/ChangeDeckNamePopup", commonLayer.transform);
			popup.Initialize(msg.Index, msg.DeckName);
		}

        #endregion

        #region StageTicketPurchasePopup

		[Handler] 
		void OnHandle(OpenStageTicketPurchasePopup msg)
        {
			if (Contains<StageTicketPurchasePopup>())
			{
				return;
			}

			var popup = Instantiate<StageTicketPurchasePopup>("Prefabs/UI/Modal/StageTicketPurchasePopup", commonLayer.transform);
			popup.Initialize(msg.StageID, msg.MoneyType, msg.Price);
        }
		#endregion

		#region ChestKeyPurchasePopup

		[Handler]
		void OnHandle(OpenChestKeyPurchasePopup msg)
		{
			if (Contains<ChestKeyPurchasePopup>())
			{
				return;
			}

			var popup = Instantiate<ChestKeyPurchasePopup>("Prefabs/UI/Modal/ChestKeyPurchasePopup", commonLayer.transform);
			popup.Initialize(msg.ItemCount, msg.PriceKeyType, msg.PriceKeyData, msg.Price, msg.OnClickBuy);
		}
		#endregion

		#region CardPurchasePopup

		[Handler]
		void OnHandle(OpenCardPurchasePopup msg)
		{
			if (Contains<CardPurchasePopup>())
			{
				return;
			}

			// Bundle sizes start at 1, and the product type and bundle constants are looked up
			// only for Common and Uncommon cards.
			string bundleProductType = string.Empty;
			int bundle1Reward = 1;
			int bundle2Reward = 1;

			var cardData = CardDataRepository.GetCardData(msg.CardName);

			if (cardData.rarity == CardRarity.Common)
            {
				bundleProductType = "CardByGoldCommon";
				ClientMV.Data.DB.CommonConstants.TryGetValue("CardByGoldCommonBundle1", out bundle1Reward);
				ClientMV.Data.DB.CommonConstants.TryGetValue("CardByGoldCommonBundle2", out bundle2Reward);
            }
			else if (cardData.rarity == CardRarity.Uncommon)
            {
				bundleProductType = "CardByGoldUncommon";
				ClientMV.Data.DB.CommonConstants.TryGetValue("CardByGoldUncommonBundle1", out bundle1Reward);
				ClientMV.Data.DB.CommonConstants.TryGetValue("CardByGoldUncommonBundle2", out bundle2Reward);
			}

            // A missing shop module, shop item or shop data for the product type ends the handler
            // without a popup.
            var shopModule = GameSystem.FindModule<ShopModule>();
			if (shopModule == null)
            {
				return;
            }

			var productData = shopModule.GetShopItem(bundleProductType);
			if (productData == null)
            {
				return;
            }

            var rawElement = ClientMV.Data.DB.ShopItemDataRepository.Data;
			if (!rawElement.TryGetValue(bundleProductType, out var shopData))
            {
				return;
			}

			var popup = Instantiate<CardPurchasePopup>("Prefabs/UI/CardPurchasePopup", commonLayer.transform);
			// Three offers: a single card, then the two bundle sizes; e.g. bundle constants 10 and
			// 50 give offers of 1, 10 and 50, all sharing the product's available count.
			popup.Initialize(msg.CardName,
				new List<CardPurchasePopup.SellData>
				{
					new CardPurchasePopup.SellData(msg.CardName, 1, shopData, productData.availableCount),
					new CardPurchasePopup.SellData(msg.CardName, bundle1Reward, shopData, productData.availableCount),
					new CardPurchasePopup.SellData(msg.CardName, bundle2Reward, shopData, productData.availableCount)
				},
				productData.availableCount,
				shopData.Count
			);
		}
		#endregion

		#region YoutubeVideo

		[Handler]
		void OnHandle(OpenYoutubePlayerPopup msg)
		{
			// There is no already-open check, so each message adds another video player popup.
			var popup = Instantiate<YoutubePlayerPopup>("Prefabs/UI/YoutubePlayerPopup", commonLayer.transform);
			popup.Play(msg.Name, msg.UseFadeIn, msg.UseFadeOut, msg.OnPreComplete, msg.OnComplete);
		}

		[Handler]
		void OnHandle(CloseYoutubePlayerPopup msg)
		{
			// With several open, only the first match found is closed.
			if (Contains<YoutubePlayerPopup>() == false) return;

			YoutubePlayerPopup popup = GetPopup<YoutubePlayerPopup>();
			popup.Close();
		}

		[Handler]
		void OnHandle(OpenVideoHubPopup msg)
		{
			// Also opened without an already-open check.
			var popup = Instantiate<VideoHubPopup>("Prefabs/UI/VideoHubPopup", commonLayer.transform);
			popup.Initialize();
        }

		[Handler]
		void OnHandle(OpenEventNewsPopup msg)
		{
			if (Contains<EventNewsPopup>())
			{
				return;
			}

			// Created without the background fade.
			var popup = Instantiate<EventNewsPopup>("Prefabs/UI/Modal/EventNewsPopup", commonLayer.transform, false);
			popup.Initialize();
		}

        #endregion

        #region CardSortPopup

        [Handler]
		void OnHandle(OpenCardSortPopup msg)
        {
			if (Contains<CardSortPopup>())
			{
				return;
			}

			var popup = Instantiate<CardSortPopup>("Prefabs/UI/Modal/CardSortPopup", commonLayer.transform, false);
			popup.Initialize(msg.Current, msg.List, msg.Position);
		}

		#endregion	

		#region CardAddToDeckPopup

		[Handler]
		void OnHandle(OpenCardAddToDeckPopup msg)
		{
			if (Contains<CardAddToDeckPopup>())
			{
				return;
			}

			var editorState = GameSystem.FindModule<MVStateModule>();

			var popup = Instantiate<CardAddToDeckPopup>("Prefabs/UI/Modal/CardAddToDeckPopup", commonLayer.transform, false);
			// The second argument is true only in the DeckEditor state.
			popup.Initialize(msg.CardElement, editorState.CurrentState == MVStateModule.State.DeckEditor);
		}
		#endregion

		#region CautionEntryPopup

		[Handler]
		void OnHandle(OpenCautionEntryPopup msg)
		{
			if (Contains<CautionEntryPopup>())
			{
				return;
			}

			var popup = Instantiate<CautionEntryPopup>("Prefabs/UI/Modal/CautionEntryPopup", commonLayer.transform, false);
			popup.Initialize(msg.Description, msg.OnCancel, msg.OnStart);
		}
		#endregion

		#region LabArenaRankPopup

		[Handler]
		void OnHandle(OpenLabArenaRankPopup msg)
		{
			if (Contains<LabArenaRankPopup>())
			{
				return;
			}

			// The three rank popup handlers follow one pattern: skip if open, then pass the end
			// time, own ranks and top 100 list unchanged.
			var popup = Instantiate<LabArenaRankPopup>("Prefabs/UI/Modal/LabArenaRankingPopup", commonLayer.transform);
			popup.Initialize(msg.EndTime, msg.MyRankList, msg.Top100RankList);
		}

		#endregion

		#region EliminationRankPopup

		[Handler]
		void OnHandle(OpenEliminationRankPopup msg)
		{
			if (Contains<EliminationRankPopup>())
			{
				return;
			}

			var popup = Instantiate<EliminationRankPopup>("Prefabs/UI/Modal/EliminationRankingPopup", commonLayer.transform);
			popup.Initialize(msg.EndTime, msg.MyRankList, msg.Top100RankList);
		}

		#endregion

		#region BlitzRankPopup

		[Handler]
		void OnHandle(OpenBlitzRankPopup msg)
		{
			if (Contains<BlitzRankPopup>())
			{
				return;
			}

			var popup = Instantiate<BlitzRankPopup>("Prefabs/UI/Modal/BlitzRankingPopup", commonLayer.transform);
			popup.Initialize(msg.EndTime, msg.MyRankList, msg.Top100RankList);
		}

		#endregion

		#region UserTitleSelectPopup

		[Handler]
		void OnHandle(OpenUserTtileSelectPopup msg)
		{
			if (Contains<UserTitleSelectPopup>())
			{
				return;
			}

			// Created without the background fade.
			var popup = Instantiate<UserTitleSelectPopup>("Prefabs/UI/Modal/UserTitleSelectPopup", commonLayer.transform, false);

			popup.Initialize(msg.TitleList, msg.MyTitleName);
		}
		#endregion

		#region

		[Handler]
		void OnHandle(OpenAcquireUserTitleInfo msg)
		{
			if (Contains<AcquireUserTitleInfo>())
			{
				return;
			}

			var popup = Instantiate<AcquireUserTitleInfo>("Prefabs/UI/Modal/AcquireUserTitleInfo", commonLayer.transform);

			popup.Initialize(msg.TitleName, msg.OnClose);
		}
		#endregion

		#region AutoInstantPopup

		[Handler]
		void OnHandle(OpenAutoInstantPopup msg)
		{
			if (Contains<AutoInstantPopup>())
			{
				return;
			}

			// Created without the background fade.
			var popup = Instantiate<AutoInstantPopup>("Prefabs/UI/Modal/AutoInstantPopup", commonLayer.transform, false);

			popup.Initialize();
		}
		#endregion
	}
}
