/*
 * Totals reward entries from lists of mail reward data by product type, builds one hidden reward
 * slot per reward under the Product container, and then reveals the slots in a staged
 * presentation. Initialize or InfinityInitialize runs first; each resets all state through
 * CleanUpReward before parsing and creating slots. PlayPresentation or
 * PlayPresentationWithoutUserProfile then runs the reveal. Queued popup actions play one at a
 * time, then new leaders and new cards, each waiting for a click and a PresentationEnd message,
 * then the other leaders and cards. A tween sequence then shows titles, gems, points, tickets,
 * gold and exp, and finally dispatches ExitPlayReward.
 */
using ClientMV.Data;
using ClientMV.CommonTools;
using ClientMV.Presentation;
using ClientMV.UI.Modal;
using EvtaRel.Data;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;
using Melvezo;
using IxmeZa;

namespace ClientMV.UI
{
	using static ClientMV.Data.DB;
	/// <summary>
	/// Keeps per-reward totals, card and name collections, and one list of created slots per reward
	/// kind; every Set method and every presentation step reads these shared fields.
	/// </summary>
	public class PlayRewardModule : Melvezo.Module
	{
		/// <summary>
		/// Filled from the scene path in the attribute; the UserProfile property repeats the same
		/// path lookup if the field is still null when first read.
		/// </summary>
		[SceneObject("MainUILayoutCanvas/UserProfile")]
		UserProfile userProfile;
		GameObject plusSlotPrefab;
		GameObject product;
		[SceneObject("OverlayCanvas/Transition")]
		Image overlayImage;

		/// <summary>
		/// Counts slots made since the last CleanUpReward, across every kind. Creation stops once
		/// it exceeds rewardMaxCount, so with a cap of 7 the counts 0 through 7 all pass and up to
		/// eight slots are made.
		/// </summary>
		int rewardCount;
		int rewardGold;
		int rewardExp;
		int rewardGem;
		int rewardTicket;
		/// <summary>
		/// Holds the sum of every entry whose ProductType matches no named case, and
		/// rewardPointName keeps only the last such name, so different unmatched types end up in
		/// one slot under one name.
		/// </summary>
		int rewardPoint;
		string rewardPointName;

		/// <summary>
		/// int.MaxValue leaves the slot count effectively unlimited; InfinityInitialize lowers it
		/// to 7.
		/// </summary>
		int rewardMaxCount = int.MaxValue;

		/// <summary>
		/// Card name to summed count. Cards that CardModule reports as new go to newCardDic
		/// instead; leaderList is filled only by InfinityParseRewards and newleaderList only by
		/// ParseRewards.
		/// </summary>
		Dictionary<string, int> cardDic = new Dictionary<string, int>();
		Dictionary<string, int> newCardDic = new Dictionary<string, int>();
		List<string> leaderList = new List<string>();
		List<string> newleaderList = new List<string>();
		List<string> titleList = new List<string>();

		/// <summary>
		/// Slots in creation order, one list per kind; PlayCardReward and PlayRewardChore reveal
		/// each list in turn, which sets the order players see them in.
		/// </summary>
		List<RewardSlotButton> goldSlots = new List<RewardSlotButton>();
		List<RewardSlotButton> expSlots = new List<RewardSlotButton>();
		List<RewardSlotButton> gemSlots = new List<RewardSlotButton>();
		List<RewardSlotButton> pointSlots = new List<RewardSlotButton>();
		List<RewardSlotButton> ticketSlots = new List<RewardSlotButton>();
		List<RewardSlotButton> cardSlots = new List<RewardSlotButton>();
		List<RewardSlotButton> newCardSlots = new List<RewardSlotButton>();
		List<RewardSlotButton> leaderSlots = new List<RewardSlotButton>();
		List<RewardSlotButton> newleaderSlots = new List<RewardSlotButton>();
		List<RewardSlotButton> titleSlots = new List<RewardSlotButton>();

		/// <summary>
		/// Parent and optional layer for the lens flare effect played when a new card or leader is
		/// opened; while effectLayer is null the effect keeps its own layer.
		/// </summary>
		Transform effectParent;
		int? effectLayer;

		/// <summary>
		/// Delays in seconds inserted between reveals; the profile delays surround the user profile
		/// update for gem, gold and exp slots.
		/// </summary>
		public float TweenInterval = 0.3f;
		public float ProfilebeforeDelay = 0.2f;
		public float ProfileAfterDelay = 0.2f;

		/// <summary>
		/// Actions run by PlayPopupChore before any slot is shown. After each one the chore waits
		/// for OnClosePopup, so every queued action must lead to that message being dispatched.
		/// CleanUpReward does not clear this queue.
		/// </summary>
		Queue<Action> popupQueue = new Queue<Action>();

		/// <summary>
		/// Reads the serialized field and falls back to a path lookup the first time it is null.
		/// </summary>
		UserProfile UserProfile
		{
			get
			{
				if (userProfile == null)
				{
					userProfile = GameObjectEx.Find("MainUILayoutCanvas/UserProfile").GetComponent<UserProfile>();
				}

				return userProfile;
			}
		}

		/// <summary>
		/// Returns the object set by InitializeGameObject, or looks it up by name while none is
		/// set.
		/// </summary>
		GameObject PlusSlotPrefab
		{
			get
			{
				if (plusSlotPrefab == null)
				{
					plusSlotPrefab = GameObjectEx.Find("Prefabs/PlusSlot");
				}

				return plusSlotPrefab;
			}
			set
			{
				plusSlotPrefab = value;
			}
		}

		/// <summary>
		/// Parent of every reward slot; CleanUpReward clears its children, and every Create method
		/// instantiates under it.
		/// </summary>
		GameObject Product
		{
			get
			{
				if (product == null)
				{
					product = GameObjectEx.Find("Product");
				}

				return product;
			}
			set
			{
				product = value;
			}
		}

		/// <summary>
		/// Call this before Initialize so that CleanUpReward and slot creation use these objects
		/// rather than name lookups.
		/// </summary>
		public void InitializeGameObject(GameObject product, GameObject plusSlotPrefab)
		{
			Product = product;
			PlusSlotPrefab = plusSlotPrefab;
		}

		/// <summary>
		/// Without this call effectParent stays null, and the opened-card effect is reparented to
		/// the scene root.
		/// </summary>
		public void InitializeEffectLayer(Transform effectParent, int effectLayer)
		{
			this.effectParent = effectParent;
			this.effectLayer = effectLayer;
		}

		/// <summary>
		/// Resets, removes the cap and parses every group, then creates slots in this order: new
		/// leaders, new cards, leaders, cards, titles, gem, point, ticket, gold, exp. Under a cap,
		/// kinds created earlier take the slots first.
		/// </summary>
		public void Initialize(List<IEnumerable<MailRewardData>> rewards)
		{
			CleanUpReward();

			rewardMaxCount = Int32.MaxValue;

			ParseRewards(rewards);
			// ParseRewards never fills leaderList, so SetLeaderRewardList adds nothing on this
			// path.
			SetNewLeaderRewardList(newleaderList);
			SetNewCardRewardList(newCardDic);
			SetLeaderRewardList(leaderList);
			SetCardRewardList(cardDic);
			SetTitleRewardList(titleList);

			if (rewardGem > 0)
			{
				SetGemText(rewardGem);
			}

			if (rewardPoint > 0)
			{
				SetPointText(rewardPoint, rewardPointName);
			}

			if (rewardTicket > 0)
			{
				SetTicketText(rewardTicket);
			}

			if (rewardGold > 0)
			{
				SetGoldText(rewardGold);
			}

			if (rewardExp > 0)
			{
				SetExpText(rewardExp);
			}
		}


		/// <summary>
		/// Caps the slots at rewardMaxCount and treats the last group apart from the rest. The
		/// caller's list loses that group through Remove.
		/// </summary>
		public void InfinityInitialize(List<IEnumerable<MailRewardData>> rewards)
		{
			CleanUpReward();

			rewardMaxCount = 7;

			var playMoneyReward = new List<IEnumerable<MailRewardData>>() { rewards.LastElement() };
			rewards.Remove(rewards.LastElement());

			// Every group but the last is parsed without the new-card check, so its cards and
			// leaders show without waiting for a click. The last group goes through ParseRewards,
			// where new cards and all leaders become click-to-open slots.
			InfinityParseRewards(rewards);
			ParseRewards(playMoneyReward);
			SetNewLeaderRewardList(newleaderList);
			SetNewCardRewardList(newCardDic);
			SetLeaderRewardList(leaderList);
			SetCardRewardList(cardDic);
			SetTitleRewardList(titleList);

			if (rewardGem > 0)
			{
				SetGemText(rewardGem);
			}

			if (rewardPoint > 0)
			{
				SetPointText(rewardPoint, rewardPointName);
			}

			if (rewardTicket > 0)
			{
				SetTicketText(rewardTicket);
			}

			if (rewardGold > 0)
			{
				SetGoldText(rewardGold);
			}

			if (rewardExp > 0)
			{
				SetExpText(rewardExp);
			}
		}

		/// <summary>
		/// Queued actions only run once PlayPresentation or PlayPresentationWithoutUserProfile
		/// starts PlayPopupChore.
		/// </summary>
		public void EnqueuePopupAction(Action action)
		{
			popupQueue.Enqueue(action);
		}

		/// <summary>
		/// Adds each entry to the matching total or collection. Cards are summed by name, so
		/// entries "A" x2 and "A" x3 that are not new give cardDic["A"] = 5 and one slot showing 5.
		/// Leaders and titles add one list item per entry, duplicates included.
		/// </summary>
		void ParseRewards(List<IEnumerable<MailRewardData>> rewards)
		{
			foreach (IEnumerable<MailRewardData> rewardStates in rewards)
			{
				foreach (MailRewardData rewardState in rewardStates)
				{
					switch (rewardState.ProductType)
					{
						case "Card":
							// The new-card check is made per entry, and its result decides whether
							// the card waits for a click during the presentation.
							CardModule cardModule = GameSystem.FindModule<CardModule>();

							if (cardModule.IsNewCard(rewardState.ProductName))
							{

								if (newCardDic.ContainsKey(rewardState.ProductName))
								{
									newCardDic[rewardState.ProductName] += rewardState.Count;
								}
								else
								{
									newCardDic.Add(rewardState.ProductName, rewardState.Count);
								}
							}
							else
							{
								if (cardDic.ContainsKey(rewardState.ProductName))
								{
									cardDic[rewardState.ProductName] += rewardState.Count;
								}
								else
								{
									cardDic.Add(rewardState.ProductName, rewardState.Count);
								}
							}

							break;

						case "Leader":
							newleaderList.Add(rewardState.ProductName);
							break;

						case "Title":
							titleList.Add(rewardState.ProductName);
							break;

						case "Gem":
							rewardGem += rewardState.Count;
							break;

						case "InstantCompleteTicket":
							rewardTicket += rewardState.Count;
							break;

						case "Gold":
							rewardGold += rewardState.Count;
							break;

						case "Exp":
							rewardExp += rewardState.Count;
							break;

						// Any unrecognised type adds to rewardPoint and overwrites
						// rewardPointName.
						default:
							rewardPointName = rewardState.ProductName;
							rewardPoint += rewardState.Count;
							break;
					}
				}
			}
		}

		/// <summary>
		/// Same routing as ParseRewards, except that every card goes to cardDic and every leader to
		/// leaderList, so nothing parsed here becomes a click-to-open slot.
		/// </summary>
		void InfinityParseRewards(List<IEnumerable<MailRewardData>> rewards)
		{
			foreach (IEnumerable<MailRewardData> rewardStates in rewards)
			{
				foreach (MailRewardData rewardState in rewardStates)
				{
					switch (rewardState.ProductType)
					{
						case "Card":
							if (cardDic.ContainsKey(rewardState.ProductName))
							{
								cardDic[rewardState.ProductName] += rewardState.Count;
							}
							else
							{
								cardDic.Add(rewardState.ProductName, rewardState.Count);
							}
							break;

						case "Leader":
							leaderList.Add(rewardState.ProductName);
							break;

						case "Title":
							titleList.Add(rewardState.ProductName);
							break;

						case "Gem":
							rewardGem += rewardState.Count;
							break;

						case "InstantCompleteTicket":
							rewardTicket += rewardState.Count;
							break;

						case "Gold":
							rewardGold += rewardState.Count;
							break;

						case "Exp":
							rewardExp += rewardState.Count;
							break;

						default:
							rewardPointName = rewardState.ProductName;
							rewardPoint += rewardState.Count;
							break;
					}
				}
			}
		}

		/// <summary>
		/// The profile slide and the reward chore start in the same call; the chore waits for
		/// popups and card reveals on its own.
		/// </summary>
		public void PlayPresentation()
		{
			PlayUserProfileReward(rewardExp, rewardGold, rewardGem);
			PlayRewardProduction(rewardExp, rewardGold, rewardGem);
		}

		public void PlayPresentationWithoutUserProfile()
		{
			PlayRewardProduction(rewardExp, rewardGold, rewardGem);
		}

		/// <summary>
		/// PlayPopupChore waits for OnClosePopup after each popup action; ExitPlayReward is
		/// dispatched as the last step of the reveal sequence.
		/// </summary>
		public class OnClosePopup : MessageBase { }
		public class ExitPlayReward : MessageBase { }

		/// <summary>
		/// Destroys the previous slots and zeroes every collection and total. rewardPointName is
		/// left as is, but it is only read when rewardPoint &gt; 0, and that needs a new unmatched
		/// entry, which overwrites the name first.
		/// </summary>
		public void CleanUpReward()
		{
			Product.transform.ClearChildren();

			cardDic.Clear();
			newCardDic.Clear();
			leaderList.Clear();
			newleaderSlots.Clear();
			newleaderList.Clear();
			titleList.Clear();
			gemSlots.Clear();
			ticketSlots.Clear();
			pointSlots.Clear();
			goldSlots.Clear();
			expSlots.Clear();
			leaderSlots.Clear();
			cardSlots.Clear();
			newCardSlots.Clear();
			titleSlots.Clear();

			rewardGem = 0;
			rewardTicket = 0;
			rewardPoint = 0;
			rewardGold = 0;
			rewardExp = 0;
			rewardCount = 0;
		}

		/// <summary>
		/// Makes one slot for the whole gem total, skipped when the cap is already passed or the
		/// total is below 1. The point, ticket, gold and exp setters follow the same rule.
		/// </summary>
		void SetGemText(int gem)
		{
			if (rewardCount > rewardMaxCount)
			{
				return;
			}

			if (gem < 1)
			{
				return;
			}

			var slot = CreateCommonRewardCard(gem, "Gem");
			gemSlots.Add(slot);
			rewardCount++;
		}

		/// <summary>
		/// moneyType is the name kept from the last unmatched entry, and it is passed on as the
		/// slot's data name.
		/// </summary>
		void SetPointText(int point, string moneyType)
		{
			if (rewardCount > rewardMaxCount)
			{
				return;
			}

			if (point < 1)
			{
				return;
			}

			var slot = CreateCommonRewardCard(point, moneyType);
			pointSlots.Add(slot);
			rewardCount++;
		}

		void SetTicketText(int ticket)
		{
			if (rewardCount > rewardMaxCount)
			{
				return;
			}

			if (ticket < 1)
			{
				return;
			}

			var slot = CreateCommonRewardCard(ticket, "InstantCompleteTicket");
			ticketSlots.Add(slot);
			rewardCount++;
		}

		void SetGoldText(int gold)
		{
			if (rewardCount > rewardMaxCount)
			{
				return;
			}

			if (gold < 1)
			{
				return;
			}

			var slot = CreateCommonRewardCard(gold, "Gold");
			goldSlots.Add(slot);
			rewardCount++;
		}

		void SetExpText(int exp)
		{
			if (rewardCount > rewardMaxCount)
			{
				return;
			}

			if (exp < 1)
			{
				return;
			}

			var slot = CreateCommonRewardCard(exp, "Exp");
			expSlots.Add(slot);
			rewardCount++;
		}

		/// <summary>
		/// Makes one slot per list entry and stops as soon as the running count passes the cap, so
		/// later entries get no slot.
		/// </summary>
		void SetLeaderRewardList(List<string> leaderList)
		{
			if (leaderList.Count == 0)
			{
				return;
			}

			foreach (var leader in leaderList)
			{
				if (rewardCount > rewardMaxCount)
				{
					break;
				}

				leaderSlots.Add(SetLeaderReward(leader, 1, false));
				rewardCount++;
			}
		}

		/// <summary>
		/// Leaders made here are flagged new, so each one waits for a click in PlayCardReward.
		/// </summary>
		void SetNewLeaderRewardList(List<string> newleaderList)
		{
			if (newleaderList.Count == 0)
			{
				return;
			}

			foreach (var leader in newleaderList)
			{
				if (rewardCount > rewardMaxCount)
				{
					break;
				}

				newleaderSlots.Add(SetLeaderReward(leader, 1, true));
				rewardCount++;
			}
		}

		/// <summary>
		/// Makes one slot per card name carrying its summed count, in dictionary enumeration order.
		/// </summary>
		void SetCardRewardList(Dictionary<string, int> rewardCards)
		{
			if (rewardCards.Count == 0)
			{
				return;
			}

			foreach (var kv in rewardCards)
			{
				if (rewardCount > rewardMaxCount)
				{
					break;
				}

				cardSlots.Add(SetRewardCard(kv.Key, kv.Value, false));
				rewardCount++;
			}
		}

		void SetNewCardRewardList(Dictionary<string, int> newCardDic)
		{
			if (newCardDic.Count == 0)
			{
				return;
			}

			foreach (var kv in newCardDic)
			{
				if (rewardCount > rewardMaxCount)
				{
					break;
				}

				newCardSlots.Add(SetRewardCard(kv.Key, kv.Value, true));
				rewardCount++;
			}
		}

		void SetTitleRewardList(List<string> titleList)
		{
			if (titleList.Count == 0)
			{
				return;
			}

			foreach (var title in titleList)
			{
				if (rewardCount > rewardMaxCount)
				{
					break;
				}

				titleSlots.Add(CreateRewardTitle(title));
				rewardCount++;
			}
		}

		/// <summary>
		/// Builds a leader slot. When it is new, the slot gets an open callback and a blue loop
		/// effect named "LoopEffect". The callback plays the flare effect, dispatches CardClicked,
		/// which releases the wait in PlayCardReward, and stops the slot's idle tween.
		/// PlayLeaderGetScene later finds the loop effect by that name and despawns it.
		/// </summary>
		RewardSlotButton SetLeaderReward(string cardName, int count, bool isNewCard)
		{
			CardData cardData = CardDataRepository.GetCardData(cardName);

			RewardSlotButton rewardSlotButton = CreateRewardLeader(cardData, count, isNewCard, (obj) =>
			{
				GameObject effect = EffectTool.PlayOnce(
					"Prefabs/FX/Fx_UIRewards_Open_Lensflare",
					obj.transform,
					true);
				// The flare is spawned at the slot, rescaled to one, then moved under effectParent
				// and onto effectLayer when one is set.
				effect.transform.localScale = Vector3.one;
				effect.transform.SetParent(effectParent);

				if (effectLayer.HasValue)
				{
					effect.SetLayer(effectLayer.Value);
				}

				new CardClicked().Dispatch();
				obj.GetComponent<RewardSlotButton>().DestroyIdleTween();
			});

			if (isNewCard)
			{
				GameObject newLoopEffect = EffectPrefabPool.Spawn(
					"Prefabs/FX/Fx_UIRewards_Open_Loop",
					rewardSlotButton.transform);
				newLoopEffect.transform.localScale = Vector3.one;
				newLoopEffect.transform.SetParent(rewardSlotButton.transform);
				newLoopEffect.name = "LoopEffect";
				ColorSelector.Set(newLoopEffect, "Blue");
			}

			return rewardSlotButton;
		}

		/// <summary>
		/// clickable is true only for cards from newCardDic; such slots get the same open callback
		/// and loop effect as new leaders.
		/// </summary>
		RewardSlotButton SetRewardCard(string cardName, int count, bool clickable)
		{
			CardData cardData = CardDataRepository.GetCardData(cardName);

			bool isClickable = clickable;

			RewardSlotButton rewardSlotButton = CreateRewardCard(cardData, count, clickable, (obj) =>
			{
				if (isClickable)
				{
					GameObject effect = EffectTool.PlayOnce(
						"Prefabs/FX/Fx_UIRewards_Open_Lensflare",
						obj.transform,
						true);
					effect.transform.localScale = Vector3.one;
					effect.transform.SetParent(effectParent);

					if (effectLayer.HasValue)
					{
						effect.SetLayer(effectLayer.Value);
					}

					new CardClicked().Dispatch();
					obj.GetComponent<RewardSlotButton>().DestroyIdleTween();
				}
			});

			if (isClickable)
			{
				GameObject newLoopEffect = EffectPrefabPool.Spawn(
				"Prefabs/FX/Fx_UIRewards_Open_Loop",
				rewardSlotButton.transform);
				newLoopEffect.transform.localScale = Vector3.one;
				newLoopEffect.transform.SetParent(rewardSlotButton.transform);
				newLoopEffect.name = "LoopEffect";
				ColorSelector.Set(newLoopEffect, "Blue");
			}

			return rewardSlotButton;
		}

		/// <summary>
		/// Instantiates the slot prefab as the last child of Product, so sibling order follows
		/// creation order. Clicking the compact card child opens the detail popup with upgrade set
		/// up. New cards register the open callback, and every slot starts hidden until the
		/// presentation shows it.
		/// </summary>
		RewardSlotButton CreateRewardCard(CardData cardData, int count, bool isNewCard, Action<GameObject> onOpenCard = null)
		{
			RewardSlotButton rewardSlotButton = UnityEngine.Object.Instantiate<RewardSlotButton>(
				BundleResources.Load<RewardSlotButton>(UIPrefabPath.RewardSlotButton),
				Product.transform);
			rewardSlotButton.transform.SetAsLastSibling();

			ShowDetailCardPointerHandler showDetailCard = rewardSlotButton.transform.FindChildByName<ShowDetailCardPointerHandler>("CARD_Compact_RT");
			showDetailCard.OnClick = (card) =>
			{
				var msg = new ModalModule.OpenDetailCardPopup();
				msg.CardInfo = card.GetCardInfo();
				msg.SetupUpgrade = true;
				msg.Dispatch();
			};

			rewardSlotButton.SetData("Card", cardData.name, count);

			if (isNewCard)
			{
				rewardSlotButton.SetNewCard(onOpenCard);
			}

			rewardSlotButton.Hide();

			return rewardSlotButton;
		}

		/// <summary>
		/// Same as CreateRewardCard, but tagged "Leader" and without the detail-card click.
		/// </summary>
		RewardSlotButton CreateRewardLeader(CardData cardData, int count, bool isNewCard, Action<GameObject> onOpenCard = null)
		{
			RewardSlotButton rewardSlotButton = UnityEngine.Object.Instantiate<RewardSlotButton>(
				BundleResources.Load<RewardSlotButton>(UIPrefabPath.RewardSlotButton),
				Product.transform);
			rewardSlotButton.transform.SetAsLastSibling();
			rewardSlotButton.SetData("Leader", cardData.name, count);

			if (isNewCard)
			{
				rewardSlotButton.SetNewCard(onOpenCard);
			}

			rewardSlotButton.Hide();

			return rewardSlotButton;
		}

		/// <summary>
		/// Money-type slots carry the currency name and amount; they have no open callback.
		/// </summary>
		RewardSlotButton CreateCommonRewardCard(int count, string moneyType)
		{
			RewardSlotButton rewardSlotButton = UnityEngine.Object.Instantiate<RewardSlotButton>(
				BundleResources.Load<RewardSlotButton>(UIPrefabPath.RewardSlotButton),
				Product.transform);
			rewardSlotButton.transform.SetAsLastSibling();
			rewardSlotButton.SetData("Money", moneyType, count);
			rewardSlotButton.Hide();

			return rewardSlotButton;
		}

		/// <summary>
		/// Title slots always carry a count of 1.
		/// </summary>
		RewardSlotButton CreateRewardTitle(string titleName)
		{
			RewardSlotButton rewardSlotButton = UnityEngine.Object.Instantiate<RewardSlotButton>(
				BundleResources.Load<RewardSlotButton>(UIPrefabPath.RewardSlotButton),
				Product.transform);
			rewardSlotButton.transform.SetAsLastSibling();
			rewardSlotButton.SetData("Title", titleName, 1);
			rewardSlotButton.Hide();

			return rewardSlotButton;
		}

		/// <summary>
		/// When a card's level changes, every card and new-card slot with that name is reset with
		/// its summed count from the matching dictionary.
		/// </summary>
		[Handler]
		void Handler(CardLevelUpModule.UpdateCardLevel msg)
		{
			foreach (var cardSlot in cardSlots)
			{
				if (cardSlot.CardName == msg.CardName)
				{
					cardSlot.SetData("Card", msg.CardName, cardDic[msg.CardName]);
				}
			}

			foreach (var newCardSlot in newCardSlots)
			{
				if (newCardSlot.CardName == msg.CardName)
				{
					newCardSlot.SetData("Card", msg.CardName, newCardDic[msg.CardName]);
				}
			}
		}

		/// <summary>
		/// Starts the profile's reward display with the totals and then animates the panel.
		/// Subtracting up * -80 raises it 80 units, so a target y of 0 starts at y 80 and slides
		/// back linearly over 0.3 s.
		/// </summary>
		void PlayUserProfileReward(int addedExp, int addedGold, int addedGem)
		{
			UserProfile.InitProductReward(addedExp, addedGold, addedGem);

			RectTransform rectTf = UserProfile.transform as RectTransform;
			var targetPos = rectTf.localPosition;
			rectTf.localPosition -= Vector3.up * -80;
			UserProfile.SkipProduct();

			Sequence sequence = DOTween.Sequence();
			sequence.Append(DOTween.To(
				() => rectTf.localPosition,
				(v) => rectTf.localPosition = v,
				targetPos, 0.3f).SetEase(Ease.Linear));

			sequence.Play();
			new UserProfile.Show() { IsShow = true }.Dispatch();
		}

		/// <summary>
		/// Runs the chore without waiting; callers return at once.
		/// </summary>
		void PlayRewardProduction(int addedExp, int addedGold, int addedGem)
		{
			Chore.Execute(PlayRewardChore(addedExp, addedGold, addedGem));
		}

		/// <summary>
		/// Waits for the popups and then the card reveals, then builds one sequence for the rest.
		/// With the default delays each gem, gold or exp slot adds 0.2 + 0.2 + 0.3 = 0.7 s of
		/// intervals, and each title, point or ticket slot adds 0.3 s. The chore does not wait for
		/// the sequence, so ExitPlayReward marks the true end.
		/// </summary>
		IEnumerator PlayRewardChore(int addedExp, int addedGold, int addedGem)
		{
			yield return WaitFor.Chore(Chore.Execute(PlayPopupChore));

			yield return WaitFor.Chore(Chore.Execute(PlayCardReward()));
			Sequence seq = DOTween.Sequence();

			// Each title is shown and then opens its acquire-title modal, 0.3 s apart by default.
			foreach (var slot in titleSlots)
			{
				seq.AppendCallbackFix(slot.Show);
				seq.AppendCallbackFix(() =>
				{
					new ModalModule.OpenAcquireUserTitleInfo() { TitleName = slot.TitleName }.Dispatch();
				});
				seq.AppendIntervalFix(TweenInterval);
			}

			foreach (var slot in gemSlots)
			{
				seq.AppendCallbackFix(slot.Show);
				seq.AppendIntervalFix(ProfilebeforeDelay);
				seq.AppendCallbackFix(() => { UserProfile.UpdateGem(); });
				seq.AppendIntervalFix(ProfileAfterDelay);
				seq.AppendIntervalFix(TweenInterval);
			}

			foreach (var slot in pointSlots)
			{
				seq.AppendCallbackFix(slot.Show);
				seq.AppendIntervalFix(TweenInterval);
			}

			foreach (var slot in ticketSlots)
			{
				seq.AppendCallbackFix(slot.Show);
				seq.AppendIntervalFix(TweenInterval);
			}

			foreach (var slot in goldSlots)
			{
				seq.AppendCallbackFix(slot.Show);
				seq.AppendIntervalFix(ProfilebeforeDelay);
				seq.AppendCallbackFix(() => { UserProfile.UpdateGold(); });
				seq.AppendIntervalFix(ProfileAfterDelay);
				seq.AppendIntervalFix(TweenInterval);
			}

			foreach (var slot in expSlots)
			{
				seq.AppendCallbackFix(slot.Show);
				seq.AppendIntervalFix(ProfilebeforeDelay);
				seq.AppendCallbackFix(() => { UserProfile.UpdateExp(); });
				seq.AppendIntervalFix(ProfileAfterDelay);
				seq.AppendIntervalFix(TweenInterval);
			}

			seq.AppendCallbackFix(() => { new ExitPlayReward().Dispatch(); });
		}

		/// <summary>
		/// Reveals new leaders, then new cards, one at a time. Each waits TweenInterval, then for a
		/// CardClicked from its open callback, then for PresentationEnd, so a slot that is never
		/// opened holds the chore at that step. Plain leaders and cards then appear TweenInterval
		/// apart.
		/// </summary>
		IEnumerator PlayCardReward()
		{
			CardGetPresentationData cardGetPres = PresentationDataRepository.Data.CardGetData;

			foreach (var slot in newleaderSlots)
			{
				slot.Show();
				yield return WaitFor.Seconds(TweenInterval);
				yield return WaitFor.Message<CardClicked>();

				// Copied so the delayed callbacks refer to this iteration's slot.
				var currentSlot = slot;
				var seq = DOTween.Sequence();
				// After PlayCardGetStartTime the get scene starts, and 3 s later the slot data is
				// refreshed. The loop goes on only when PresentationEnd arrives, which may come
				// before or after that refresh.
				seq.AppendIntervalFix(cardGetPres.PlayCardGetStartTime);
				seq.AppendCallbackFix(() => { PlayLeaderGetScene(currentSlot); });
				seq.AppendIntervalFix(3f);
				seq.AppendCallbackFix(() => { currentSlot.SetData("Leader"); });

				yield return WaitFor.Message<PresentationEnd>();
			}

			foreach (var slot in newCardSlots)
			{
				slot.Show();
				yield return WaitFor.Seconds(TweenInterval);
				yield return WaitFor.Message<CardClicked>();

				var currentSlot = slot;
				var seq = DOTween.Sequence();
				seq.AppendIntervalFix(cardGetPres.PlayCardGetStartTime);
				seq.AppendCallbackFix(() => { PlayCardGetScene(currentSlot); });
				seq.AppendIntervalFix(3f);
				seq.AppendCallbackFix(() => { currentSlot.SetData("Card"); });

				yield return WaitFor.Message<PresentationEnd>();
			}

			foreach (var slot in leaderSlots)
			{
				slot.Show();
				yield return WaitFor.Seconds(TweenInterval);
			}

			foreach (var slot in cardSlots)
			{
				slot.Show();
				yield return WaitFor.Seconds(TweenInterval);
			}

			yield return WaitFor.Seconds(TweenInterval);
		}

		/// <summary>
		/// The first yield defers the popups by one frame. A null action is skipped, but the wait
		/// for OnClosePopup still follows it, so a null entry still needs that message.
		/// </summary>
		IEnumerator PlayPopupChore()
		{
			yield return null;

			while (popupQueue.Count > 0)
			{
				Action action = popupQueue.Dequeue();

				if (action != null)
				{
					action();
				}

				// Wait for closing popup ended.
				yield return WaitFor.Message<OnClosePopup>();
			}
		}

		/// <summary>
		/// Flashes the overlay fully white and fades it out over StartWhiteFadeInDuration, then
		/// asks for the card get scene. When that scene completes, the overlay flashes black and
		/// fades out over 0.5 s. The slot's loop effect, if present, returns to the pool.
		/// </summary>
		void PlayCardGetScene(
			RewardSlotButton currentSlot
			)
		{
			CardGetPresentationData cardGetPresData = PresentationDataRepository.Data.CardGetData;
			
			overlayImage.SetActive(true);
			overlayImage.color = new Color(1f, 1f, 1f, 1f);
			overlayImage.DOFade(0, cardGetPresData.StartWhiteFadeInDuration).OnComplete(() =>
			{
				overlayImage.SetActive(false);
			});
			System.Action onComplete = () =>
			{
				overlayImage.SetActive(true);
				overlayImage.color = new Color(0f, 0f, 0f, 1f);
				overlayImage.DOFade(0, 0.5f).OnComplete(() =>
				{
					overlayImage.SetActive(false);
				});
			};
			new ShowCardGet()
			{
				CardName = currentSlot.CardName,
				OnComplete = onComplete,
			}.Dispatch();

			Transform loopEffect = currentSlot.transform.FindChildByName("LoopEffect");
			if (loopEffect != null)
			{
				EffectPrefabPool.Despawn(loopEffect);
			}
		}

		/// <summary>
		/// Leader version of PlayCardGetScene, with the same white and black overlay fades, sending
		/// ShowLeaderGet instead.
		/// </summary>
		void PlayLeaderGetScene(
			RewardSlotButton currentSlot
			)
		{
			CardGetPresentationData cardGetPresData = PresentationDataRepository.Data.CardGetData;

			overlayImage.SetActive(true);
			overlayImage.color = new Color(1f, 1f, 1f, 1f);
			overlayImage.DOFade(0, cardGetPresData.StartWhiteFadeInDuration).OnComplete(() =>
			{
				overlayImage.SetActive(false);
			});

			var msg = new ShowLeaderGet();
			msg.LeaderName = currentSlot.CardName;
			msg.OnComplete = () =>
			{
				overlayImage.SetActive(true);
				overlayImage.color = new Color(0f, 0f, 0f, 1f);
				overlayImage.DOFade(0, 0.5f).OnComplete(() =>
				{
					overlayImage.SetActive(false);
				});
			};
			msg.Dispatch();

			Transform loopEffect = currentSlot.transform.FindChildByName("LoopEffect");
			if (loopEffect != null)
			{
				EffectPrefabPool.Despawn(loopEffect);
			}
		}

		/// <summary>
		/// Dispatched by the open callbacks of new cards and leaders; PlayCardReward waits on it
		/// before starting each get scene.
		/// </summary>
		private class CardClicked : MessageBase
		{
		}
	}
}
