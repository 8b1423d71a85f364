/*
 * Lays out, animates and tears down the local player's hand cards in a duel scene. Draw requests
 * queue up in DrawCard, and Update releases them one per AddMyHandCardDuration, playing either the
 * full library-to-centre-to-hand draw or the face-down observe draw. Every live card is tracked in
 * the cards list and placed by CalculatePosition along an angled line, using its sibling index
 * under this transform. Message handlers hide, show, reorder, use, remove and discard cards. Used
 * and removed cards leave their last point in releasedPositionCache so that later effects can
 * still be placed at that point.
 */
using ClientMV.CommonTools;
using ClientMV.Data;
using static ClientMV.Data.DB;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using ClientMV.Sound;
using ClientMV.UI;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using System;
using System.Collections.Generic;
using ClientMV.Localization;
using UnityEngine;
using static MVUIInputModule;
using DG.Tweening.Core;


namespace ClientMV.DuelScene
{
	partial class MyPlayerHandBehaviour : MonoBehaviour
	{
		/// <summary>
		/// Lazily builds a root for the draw dummies. It sits right after the
		/// OpponentDetailCardShow object among that object's siblings, so dummies draw above it,
		/// and it copies this hand's local transform so that both share one frame.
		/// </summary>
		RectTransform HandDrawRoot
		{
			get
			{
				if (handDrawRoot == null)
				{
					var rootObj = new GameObject("HandDrawRoot", typeof(RectTransform));
					var parent = GameSystem.FindModule<DuelSceneMainModule>().FrontLayersTransform.FindChildByName("OpponentDetailCardShow");
					handDrawRoot = rootObj.GetComponent<RectTransform>();
					handDrawRoot.SetParent(parent.parent);
					handDrawRoot.SetSiblingIndex(parent.GetSiblingIndex() + 1);
					
					var thisRectTransform = gameObject.GetComponent<RectTransform>();
					handDrawRoot.localPosition = thisRectTransform.localPosition;
					handDrawRoot.localRotation = thisRectTransform.localRotation;
					handDrawRoot.localScale = thisRectTransform.localScale;
				}

				return handDrawRoot;
			}
		}

		/// <summary>
		/// Counts every child of this transform, including holders still mid-draw or in the centre,
		/// not just entries in cards.
		/// </summary>
		int Count => transform.childCount;
		/// <summary>
		/// Time into the current glow half-cycle. Update wraps it at GlowTime and flips
		/// IsAtBackCycle each time it wraps.
		/// </summary>
		public float CurrentGlowTime { get; private set; }
		public bool IsAtBackCycle { get; private set; }
		public bool IsHide => isHide;

		/// <summary>
		/// Looks the module up on first use and caches it in the backing field.
		/// </summary>
		MyPlayerHandModule Module => module ?? (module = GameSystem.FindModule<MyPlayerHandModule>());

		void Awake()
		{
			// Paired with UnregisterObject in OnDestroy.
			GameSystem.RegisterObject(this);
			cards = new List<HandCardBehaviour>();
			CurrentGlowTime = .0f;
			IsAtBackCycle = false;
			drawDelay = .0f;
			drawCardQueue = new Queue<DrawParameter>();
			releasedPositionCache = new Dictionary<int, Vector2>();
		}

        private void OnDestroy()
		{
			GameSystem.UnregisterObject(this);
		}

		void Update()
		{
			// Nothing runs, glow or draw queue, until the data store is ready, so queued draws
			// simply wait.
			if (!ClientMV.Data.DB.DB.IsInitialized)
				return;
			
			CurrentGlowTime += Time.deltaTime;
			// Example: with GlowTime 2 and the time reaching 2.1, the time wraps to 0.1 and the
			// cycle direction flips.
			if (CurrentGlowTime / PresentationDataRepository.Data.PlayerHand.GlowTime > 1.0f)
			{
				CurrentGlowTime %= PresentationDataRepository.Data.PlayerHand.GlowTime;
				IsAtBackCycle = !IsAtBackCycle;
			}

			// While a delay is pending, nothing is taken from the queue this frame.
			if (drawDelay > .0f)
			{
				drawDelay -= Time.deltaTime;
				return;
			}

			if (drawCardQueue.Count > 0)
			{
				var p = drawCardQueue.Dequeue();
				// A hidden card seen in observe mode gets the face-down draw unless observe mode
				// is set to show the hand.
				if (Module.IsObserveMode && !p.CardDesc.IsVisible && !Module.IsObserveModeShowHand)
					DrawCardObserve(p.CardDesc, p.LibraryCount, p.Index, p.AddedCard, p.Sound);
				else
					DrawCardInternal(p.CardDesc, p.LibraryCount, p.Index, p.AddedCard, p.Sound);

				// The delay is armed only when more draws are waiting. Three draws queued in one
				// frame play at once, after one delay and after two delays, with no delay left
				// after the last.
				if (drawCardQueue.Count > 0)
					drawDelay = PresentationDataRepository.Data.PlayerHand.AddMyHandCardDuration;
			}
		}

		public void Initialize(HandCardPool pool, bool isPvp)
		{
			cardPool = pool;
			isWatchVisualized = isPvp;

			// 글로우 프리팹
			if (cardInReadyEffect == null)
			{
				// The loop glow is created once and reused on later calls. The same instance goes
				// to every hand card in CreateHandCard.
				var root = GameObjectEx.Find<Transform>("Root/MyPlayerHandLayer");
				cardInReadyEffect = ClientMV.Presentation.EffectPrefabPool.Instantiate("Prefabs/FX/Fx_Handcard_loop", root).GetComponent<ParticleSystem>();
			}

			cardInReadyCanvasGroup = cardInReadyEffect.GetOrAddComponent<CanvasGroup>();
			cardInReadyEffect.gameObject.SetActive(false);

			//결투 서버에서 발생하는 이벤트와는 핸들러를 통해 메시지로 받는다.
			handler = GetComponent<DetailCardDragHandler>();

			handler.Initialize();
		}

		/// <summary>
		/// Only queues the draw, which starts in a later Update. Dropping any cached release point
		/// means GetReleasedPoint and a later Add into the cache will not meet a stale entry when
		/// the card returns.
		/// </summary>
		public void DrawCard(CardDesc cardDesc, int libraryCount, int index, HandCard addedCard, DrawSound sound = DrawSound.Single)
		{
			var param = new DrawParameter
			{
				CardDesc = cardDesc,
				LibraryCount = libraryCount,
				Index = index,
				AddedCard = addedCard,
				Sound = sound
			};
			drawCardQueue.Enqueue(param);
			releasedPositionCache.Remove(cardDesc.CardId);
		}

		public void PutCard(CardDesc cardDesc, HandCard handCard, bool showAnimation = true)
		{
			// Places a card straight into the hand with no library flight. With animation it
			// starts a quarter of the screen height below its slot and slides up.
			var cardData = CardDataRepository.GetCardData(cardDesc.Name);

			releasedPositionCache.Remove(cardDesc.CardId);
			var holder = CreateHandCard(cardDesc, cardData, handCard);
			var cardView = holder.GetComponentInChildren<CardView>();
			var behaviour = holder.GetComponent<HandCardBehaviour>();
			cards.Add(behaviour);

			var scale = PresentationDataRepository.Data.PlayerHand.CardScale;
			var position = CalculatePosition(holder.transform.GetSiblingIndex());

			if (showAnimation)
			{
				holder.transform.localPosition = position - new Vector3(0, Screen.height / 4.0f, 0);
			}
			else
			{
				holder.transform.localPosition = position;
			}

			holder.transform.localRotation = Quaternion.identity;
			holder.transform.localScale = new Vector3(scale, scale, 1.0f);


			var useCardAsk = new AskFlag
			{
				DuelFlag = DuelFlag.UseHandCardEffect
			};
			// The mask and the hidden card info are applied only when the flag query succeeds and
			// the flag is set.
			if (useCardAsk.Query() && useCardAsk.HasFlag)
			{
				cardView.SetVisibleCardInfo(false);
				var activeMask = ClientMV.Presentation.EffectPrefabPool.Spawn("Prefabs/FX/Fx_Handcard_Mask_001", cardView.gameObject.FindChild("temporary").transform);
				activeMask.transform.localPosition = Vector3.zero;
				activeMask.transform.localRotation = Quaternion.identity;
				activeMask.transform.localScale = Vector3.one;
			}

			// The new card is left out of the rearrange because its own tween, or the position
			// just set, already puts it in its slot.
			RearrangeAll(behaviour);


			if (showAnimation)
			{
				var sequence = DOTween.Sequence();
				var move = holder.transform.DOLocalMove(position, PresentationDataRepository.Data.PlayerHand.NoLibraryDuration)
					.SetEase(PresentationDataRepository.Data.PlayerHand.NoLibraryEase);

				sequence.Join(move);
				sequence.OnComplete(() => { behaviour.SetNeutral(); });

				Holder.Add(sequence);
				sequence.Play();
			}
			else
			{
				behaviour.SetNeutral();
			}
		}

		/// <summary>
		/// Swaps a hand card for a detail card at the same world position, turned 180 degrees about
		/// Y, and sends it to the centre. The hand card's object is destroyed.
		/// </summary>
		public void ShowCenterCardFromHand(CardDesc cardDesc)
		{
			var card = GetCard(cardDesc.CardId);
			var cardData = CardDataRepository.GetCardData(cardDesc);

			var cardView = CreateDetailCard(cardDesc, cardData, transform);
			var tr = cardView.transform;
			tr.localScale = Vector3.one * PresentationTimingConstants.FitDetailToHandScale;
			tr.position = card.transform.position;
			tr.localRotation = Quaternion.identity;
			tr.Rotate(0.0f, -180.0f, 0.0f);

			UnityEngine.Object.Destroy(card.gameObject);
			UnityEngine.Object.Destroy(cardView.transform.FindChildByPath<MVUIAssistant>("HitBox"));

			Holder.Add(HandSequence.HandToCenter(tr));
		}

		/// <summary>
		/// Shows a library card in the centre without adding it to the hand. onInit is called
		/// twice, first with the holder and then with the dummy, and each time everything it
		/// receives is still inactive.
		/// </summary>
		public void ShowCenterCardFromLibrary(CardDesc cardDesc, Action<GameObject> onInit, Action onComplete, bool isRemove, float? removeDelay)
		{
			// Holder 생성 --------------------
			var cardData = CardDataRepository.GetCardData(cardDesc.Name);
			var holder = CreateHandCard(cardDesc, cardData, new HandCard(cardDesc));
			holder.SetActive(false);

			// 디테일 카드 생성 ---------------
			var detailView = CreateDetailCard(cardDesc, cardData, holder.transform);
			detailView.transform.localScale = Vector3.one * PresentationTimingConstants.FitDetailToHandScale;
			detailView.SetActive(false);

			// 이펙트 생성 ------------------
			var effectObj = EffectTool.PlayLoop("Prefabs/FX/Fx_Handcard", holder.transform, null);
			effectObj.transform.localPosition = Vector3.zero;
			effectObj.transform.localRotation = Quaternion.identity;
			effectObj.transform.localScale = Vector3.one;
			effectObj.SetActive(false);

			// 초기화 라운드 -------------------
			onInit?.Invoke(holder);


			// 더미 생성 ---------------------
			var dummy = new GameObject($"Dummy: {cardDesc.Name}", typeof(RectTransform));
			dummy.transform.SetParent(HandDrawRoot);
			dummy.transform.SetAsFirstSibling();
			var dummyCardView = CreateDummyCard(cardDesc, cardData, dummy.transform);
			dummy.SetActive(false);
			

			// 초기화 라운드 -------------------
			onInit?.Invoke(dummy);


			// 뒷면 상호작용 제거 -------------
			var allHitbox = new List<MVUIAssistant>
			{
				holder.transform.FindChildByPath<MVUIAssistant>("HitBox"),
				detailView.transform.FindChildByPath<MVUIAssistant>("HitBox"),
				dummyCardView.transform.FindChildByPath<MVUIAssistant>("HitBox")
			};
			// Hit boxes are turned off so the flying card can't be clicked. They are never turned
			// back on, because the holder is destroyed at the end.
			foreach (var hitBox in allHitbox)
				hitBox.enabled = false;


			// 시퀀스 생성 -------------------
			var seq = HandSequence.LibraryToCenter(holder.transform, dummy.transform, transform);
			// The card stays in the centre for removeDelay seconds, or 1 second when it is null,
			// before the callback tears it down.
			seq.AppendIntervalFix(removeDelay ?? 1.0f);
			seq.AppendCallbackFix(() =>
			{
				onComplete?.Invoke();
				UnityEngine.Object.Destroy(dummy);
				UnityEngine.Object.Destroy(holder);

				if(isRemove)
				{
					// When isRemove is set, a destroy effect plays at a fixed anchored point, (0,
					// 91) at three times scale, on the front canvas after the card is removed.
					var destroyEff = DirectorTool.PlayOnce("Prefabs/FX/Fx_Duel_CardDestroy", frontLayersCanvas.transform);
					var cachedTransform = destroyEff.GetOrAddComponent<RectTransform>();
					cachedTransform.anchoredPosition = new Vector2(0, 91);
					cachedTransform.localScale = Vector3.one * 3;
				}
			});

			// The holder remains a child of this transform, and so counts toward Count, until the
			// callback destroys it.
			holder.transform.SetAsLastSibling();
			Holder.Add(seq);
		}

		/// <summary>
		/// Linear search of the tracked cards, first match wins. A card that is not tracked reports
		/// false, like GetCard's null.
		/// </summary>
		public bool IsAboveHand(int cardId)
		{
			foreach(var card in cards)
			{
				if(card.CardId == cardId)
					return card.IsAboveHand;
			}

			return false;
		}

		public HandCardBehaviour GetCard(int cardId)
		{
			foreach(var card in cards)
			{
				if(card.CardId == cardId)
					return card;
			}

			return null;
		}

		public GameObject GetCardObject(int cardId)
		{
			foreach (var card in cards)
			{
				if (card.CardId == cardId)
					return card.gameObject;
			}

			return null;
		}

		/// <summary>
		/// Converts the local slot from CalculatePosition into world space. overrideHandCount lets
		/// callers ask for a slot in a hand of a different size.
		/// </summary>
		public Vector3 GetHandCardPosition(int index, int? overrideHandCount = default)
		{
			return transform.TransformPoint(CalculatePosition(index, overrideHandCount));
		}

		/// <summary>
		/// Full draw. The card flies from the library to the centre (p0), holds for HoldDuration,
		/// then moves to the hand (p1) while the detail view turns into the hand view partway
		/// through.
		/// </summary>
		void DrawCardInternal(CardDesc cardDesc, int libraryCount, int index, HandCard addedCard, DrawSound sound)
		{
			var cardData = CardDataRepository.GetCardData(cardDesc.Name);

			// Holder 생성 ------------------------
			var holder = CreateHandCard(cardDesc, cardData, addedCard);
			var handView = holder.GetComponentInChildren<CardView>();
			var behaviour = holder.GetComponent<HandCardBehaviour>();
			// Holder, detail view, effect and dummy all start inactive. The HandSequence tweens
			// are passed their transforms and are the only step here that can show the holder and
			// dummy, since this method activates only the detail view.
			holder.SetActive(false);

			// 디테일 카드  생성 --------------------
			var detailView = CreateDetailCard(cardDesc, cardData, holder.transform);
			detailView.transform.localScale = Vector3.one * PresentationTimingConstants.FitDetailToHandScale;
			detailView.SetActive(false);

			// 이펙트 생성 -------------------------
			var effectObj = EffectTool.PlayLoop("Prefabs/FX/Fx_Handcard", holder.transform);
			effectObj.transform.localPosition = Vector3.zero;
			effectObj.transform.localRotation = Quaternion.identity;
			effectObj.transform.localScale = Vector3.one;
			effectObj.SetActive(false);

			// 더미 생성 ---------------------------
			var dummy = new GameObject($"Dummy: {cardDesc.Name}", typeof(RectTransform));
			dummy.transform.SetParent(HandDrawRoot);
			dummy.transform.SetAsFirstSibling();
			var dummyCardView = CreateDummyCard(cardDesc, cardData, dummy.transform);
			dummy.SetActive(false);
			// The dummy is linked to the behaviour before the tweens start.
			behaviour.RelatedDummy = dummy;

			var holdingTime = PresentationDataRepository.Data.PlayerHand.HoldDuration;

			// 시퀀스 생성 ------------------------
			var seq = DOTween.Sequence();
			var uiAssistants = new List<MVUIAssistant>
			{
				holder.transform.FindChildByPath<MVUIAssistant>("HitBox"),
				detailView.transform.FindChildByPath<MVUIAssistant>("HitBox"),
				dummyCardView.transform.FindChildByPath<MVUIAssistant>("HitBox")
			};
			// Hit boxes stay off for the whole flight and come back in OnComplete. The holder's
			// BoxCollider is also created disabled, so Collide raycasts skip the drawing card.
			foreach (var p in uiAssistants)
				p.enabled = false;

			// The card is tracked from the start so that GetCard and the RemoveCard handler can
			// find it mid-draw. RearrangeAll skips it while IsDrawing reports true.
			cards.Add(behaviour);
			var p0 = HandSequence.LibraryToCenter(holder.transform, dummy.transform, transform);

			// Moving the holder to the last sibling before computing p1's target gives it the last
			// slot in the hand.
			holder.transform.SetAsLastSibling();
			var p1 = HandSequence.CenterToMyHand(holder.transform, dummy.transform, CalculatePosition(holder.transform.GetSiblingIndex()));
			p1.OnComplete(() =>
			{
				cardPool.DespawnCard(dummyCardView.gameObject.name, dummyCardView);
				UnityEngine.Object.Destroy(dummy.gameObject);
			});

			seq.Append(p0);
			seq.AppendIntervalFix(holdingTime);
			// After the hold, the others close up as if the hand held index + 1 cards. The new
			// card is excluded because p1 moves it.
			seq.AppendCallbackFix(() =>
			{
				detailView.SetActive(true);
				RearrangeAll(behaviour, index + 1);
			});
			// Join after a callback starts p1 at the callback's time, that is, right after the
			// hold.
			seq.Join(p1);

			var changeDone = false;
			seq.OnUpdate(() =>
			{
				// changeDone makes the change effect start only once, the first time progress
				// passes ChangeToHandCardTiming, instead of on every later update.
				if(seq.ElapsedPercentage() > PresentationDataRepository.Data.PlayerHand.ChangeToHandCardTiming && !changeDone)
				{
					var detailObj = detailView.gameObject;
					changeDone = true;
					HandSequence.ChangingEffect(detailObj, handView.gameObject, effectObj, () =>
					{
						// The detail view goes back to the pool only if its object still exists
						// when the change effect finishes.
						if(detailObj != null)
							cardPool.DespawnCard(detailView.gameObject.name, detailView);

						EffectTool.Destroy(effectObj);
					}).Play();
				}
			});

			// The module is read once here, and the completion callback uses that captured value.
			var playerHand = Module;
			seq.OnComplete(() =>
			{
				// A full rearrange runs once the draw is over, now that the new card no longer
				// counts as drawing and can be moved into place too.
				RearrangeAll();
				foreach (var p in uiAssistants)
					p.enabled = true;

				behaviour.Collider.enabled = true;
				behaviour.SetNeutral();

				if (playerHand != null)
				{
					playerHand.UpdateDisable();
					playerHand.UpdateSynergy();
				}
			});

			seq.Play();
			Holder.Add(seq);
		}

		/// <summary>
		/// Face-down draw for observe mode. There is no detail card or change effect, the card is
		/// marked flipped, and it flies from the library straight to its hand slot with
		/// LibraryToHand.
		/// </summary>
		void DrawCardObserve(CardDesc cardDesc, int libraryCount, int index, HandCard addedCard, DrawSound sound)
		{
			var cardData = CardDataRepository.GetCardData(cardDesc.Name);

			// Holder 생성 ------------------------
			var holder = CreateHandCard(cardDesc, cardData, addedCard);
			var behaviour = holder.GetComponent<HandCardBehaviour>();
			holder.SetActive(false);

			// 더미 생성 ---------------------------
			var dummy = new GameObject($"Dummy: {cardDesc.Name}", typeof(RectTransform));
			dummy.transform.SetParent(HandDrawRoot);
			dummy.transform.SetAsFirstSibling();
			var dummyCardView = CreateDummyCard(cardDesc, cardData, dummy.transform);
			dummy.SetActive(false);
			behaviour.RelatedDummy = dummy;
			behaviour.isFlipped = true;

			// 시퀀스 생성 ------------------------
			var seq = DOTween.Sequence();
			var uiAssistants = new List<MVUIAssistant>
			{
				holder.transform.FindChildByPath<MVUIAssistant>("HitBox"),
				dummyCardView.transform.FindChildByPath<MVUIAssistant>("HitBox")
			};
			foreach (var p in uiAssistants)
				p.enabled = false;

			cards.Add(behaviour);
			// The slot is taken from the holder's sibling index at this point, before it is moved
			// to the last sibling.
			var p0 = HandSequence.LibraryToHand(holder.transform, dummy.transform, transform, CalculatePosition(holder.transform.GetSiblingIndex()));
			holder.transform.SetAsLastSibling();
			p0.OnComplete(() =>
			{
				cardPool.DespawnCard(dummyCardView.gameObject.name, dummyCardView);
				UnityEngine.Object.Destroy(dummy.gameObject);
			});

			// The callback sits at the start of the sequence, so the other cards make room as the
			// card leaves the library, sized for index + 1 cards.
			seq.AppendCallbackFix(() => { RearrangeAll(behaviour, index + 1); });
			seq.Join(p0);

			var playerHand = Module;
			seq.OnComplete(() =>
			{
				foreach (var p in uiAssistants)
					p.enabled = true;

				behaviour.Collider.enabled = true;
				behaviour.SetNeutral();

				if (playerHand != null)
				{
					playerHand.UpdateDisable();
					playerHand.UpdateSynergy();
				}
			});

			seq.Play();
			Holder.Add(seq);
		}

		/// <summary>
		/// Builds a hand card holder under this transform, with a 130 by 230 BoxCollider that
		/// starts disabled, a pooled hand-usage CardView and a HandCardBehaviour. It logs and
		/// returns null if any argument is null or no pool was set by Initialize.
		/// </summary>
		GameObject CreateHandCard(CardDesc cardDesc, CardData cardData, HandCard card)
		{
			if (cardDesc == null || cardData == null || card == null)
			{
				Trace.Error($"입력 인자가 null입니다: {cardDesc == null} {cardData == null} {card == null}");
				return null;
			}

			if(cardPool == null)
			{
				Trace.Error("카드풀이 없습니다");
				return null;
			}

			var spriteHolder = new GameObject($"CardSprite: {cardDesc.Name}", typeof(RectTransform));
			spriteHolder.transform.SetParent(transform);
			var collider = spriteHolder.AddComponent<BoxCollider>();
			collider.size = new Vector3(130, 230, 1);
			collider.enabled = false;
			var cardViewOptions = ClientMV.Presentation.PresentationUtility.GetCardViewOptions(cardDesc);
			var cardView = cardPool.SpawnCard(cardDesc.Name,
											   cardDesc.Level,
											   cardData,
											   MyPlayerHandModule.CardUsage.Hand,
											   spriteHolder.transform,
											   cardViewOptions);
			// The watch marker is set only in PvP or when observe mode shows the hand. It then
			// mirrors whether the card is visible.
			if (isWatchVisualized || Module.IsObserveModeShowHand)
				cardView.VisibleWatchMarker = cardDesc.IsVisible;

			var behaviour = spriteHolder.AddComponent<HandCardBehaviour>();
			behaviour.Initialize(card, cardInReadyEffect, cardInReadyCanvasGroup);

			return spriteHolder;
		}

		/// <summary>
		/// Same pooled spawn as CreateDummyCard except for the Detail usage tag.
		/// </summary>
		CardView CreateDetailCard(CardDesc cardDesc, CardData cardData, Transform holder)
		{
			var cardViewOptions = ClientMV.Presentation.PresentationUtility.GetCardViewOptions(cardDesc);
			return cardPool.SpawnCard(cardDesc.Name,
				cardDesc.Level,
				cardData,
				MyPlayerHandModule.CardUsage.Detail,
				holder,
				cardViewOptions);
		}

		CardView CreateDummyCard(CardDesc cardDesc, CardData cardData, Transform holder)
		{
			var cardViewOptions = ClientMV.Presentation.PresentationUtility.GetCardViewOptions(cardDesc);
			return cardPool.SpawnCard(cardDesc.Name,
				cardDesc.Level,
				cardData,
				MyPlayerHandModule.CardUsage.Dummy,
				holder,
				cardViewOptions);
		}

		/// <summary>
		/// Slots lie on a line tilted by CardAngle, centred on CenterPosition and spaced by
		/// CardGap. Example: with 5 cards the indexes 0 to 4 map to -2 to +2 gaps, and with 4 cards
		/// index 0 maps to -1.5. With CardAngle 0 the line is horizontal.
		/// </summary>
		Vector3 CalculatePosition(int index, int? overrideHandCount = default)
		{
			var count = overrideHandCount ?? Count;
			var handDirection = new Vector3(1.0f, Mathf.Tan(PresentationDataRepository.Data.PlayerHand.CardAngle * Mathf.Deg2Rad), 0.0f);
			handDirection = handDirection.normalized;

			var position = index - (count - 1) / 2.0f;

			return PresentationDataRepository.Data.PlayerHand.CenterPosition + PresentationDataRepository.Data.PlayerHand.CardGap * handDirection * position;
		}

		/// <summary>
		/// Tweens one card to the slot for its current sibling index, so any change in sibling
		/// order shows up as movement.
		/// </summary>
		Tween Rearrange(HandCardBehaviour target, int? overrideHandCount = default)
		{
			var idx = target.transform.GetSiblingIndex();
			var position = CalculatePosition(idx, overrideHandCount);
			var move = target.transform.DOLocalMove(position, PresentationDataRepository.Data.PlayerHand.OtherCardsMoveDuration)
							.SetEase(PresentationDataRepository.Data.PlayerHand.OtherCardsMoveEase);
			return move;
		}

		/// <summary>
		/// Moves every tracked card to its slot except the exception and cards that are drawing or
		/// being dragged, which own their own motion. All moves are joined so they run together.
		/// </summary>
		void RearrangeAll(HandCardBehaviour exception = null, int? overrideHandCount = default)
		{
			var sequence = DOTween.Sequence();

			foreach (var target in cards)
			{
				if (target == exception)	continue;
				if (target.IsDrawing())		continue;
				if (target.IsDragging())	continue;

				var p = Rearrange(target, overrideHandCount);
				sequence.Join(p);
			}

			// The sequence is registered with the tween pool under this object's hash code, and
			// also with Holder.
			ActiveTweenPool.Instance.Add(GetHashCode(), sequence);
			Holder.Add(sequence);
		}

		/// <summary>
		/// Flips the card, lifts it by LocalMoveY, then replaces it with a copy of the library's
		/// bottom card that flies onto the library. isDiscardingSomething is set for the duration
		/// so that Collide won't swap cards meanwhile.
		/// </summary>
		void Discard(HandCardBehaviour target)
		{
			isDiscardingSomething = true;

			var battlefield = GameSystem.FindModule<BattlefieldModule>();
			var library = battlefield.MyLibrary;
			Transform libraryCard = library.GetBottomTransform();

			var data = PresentationDataRepository.Data.PlayerHand;
			var yDistance = data.LocalMoveY;
            var yDistanceDuration = data.LocalMoveDuration;
			var yDistanceEase = data.LocalMoveEase;
			
			var moveDuration = data.ToLibraryMoveDuration;
			var rotDuration = data.ToLibraryRotateDuration;
			var moveEase = data.ToLibraryMoveEase;
			var rotateEase = data.ToLibraryRotateEase;
			var scaleEase = data.ToLibraryScaleEase;

			Holder.Add(target.transform.DOLocalRotate(new Vector3(0.0f, 180.0f, 0.0f), 0.15f));
			target.SetDiscard();
			// The card leaves the tracked list and moves under removeRoot at once, so rearranges
			// and lookups ignore it while it animates.
			cards.Remove(target);
			target.transform.SetParent(removeRoot);
			var up = target.transform.DOLocalMoveY(yDistance, yDistanceDuration)
								.SetRelative()
								.SetEase(yDistanceEase)
								.OnComplete(() =>
								{
									if (libraryCard == null)
									{
										return;
									}

									// The clone starts at the hand card's world pose, turned a
									// further 180 degrees about Y, with its scale set to 100 times
									// the hand card's local scale.
									var instance = UnityEngine.Object.Instantiate(libraryCard, target.transform.parent);
									instance.position = target.transform.position;
									instance.rotation = target.transform.rotation;
									instance.Rotate(0f, 180f, 0f);
									instance.localScale = target.transform.localScale * 100f;
									
									instance.SetParent(libraryCard.transform);
									instance.SetAsFirstSibling();

									// After the clone takes over, the card view goes back to the
									// pool and the HandCardBehaviour component is destroyed.
									cardPool.DespawnCard(target.CardView.gameObject.name, target.CardView);
									UnityEngine.Object.Destroy(target);

									var p = DOTween.Sequence();
									p.Join(instance.DOMove(libraryCard.position, moveDuration).SetEase(moveEase))
										.Join(instance.DORotate(libraryCard.rotation.eulerAngles, rotDuration).SetEase(rotateEase))
										.Join(instance.DOScale(libraryCard.localScale, moveDuration).SetEase(scaleEase))
										.OnComplete(() =>
										{
											// The flag is cleared only when the fly-to-library
											// tween completes.
											isDiscardingSomething = false;
											UnityEngine.Object.Destroy(instance.gameObject);
										});
									Holder.Add(p);
								});
			Holder.Add(up);

			var useCardAsk = new AskFlag()
			{
				DuelFlag = DuelFlag.DisableDiscardSound
			};
			// The throw sound plays when the query succeeds and the disable flag is not set.
			if (useCardAsk.Query() && !useCardAsk.HasFlag)
				SoundModule.PlaySoundGroup("Bf_Card_Throw");
		}

		/// <summary>
		/// Drag-to-reorder. Each other hand card under the pointer hands its sibling index to the
		/// dragged card, and the rest close up around it.
		/// </summary>
		void Collide(HandCardBehaviour handCard)
		{
			var disableCardSwapAsk = new AskFlag()
			{
				DuelFlag = DuelFlag.DisableCardSwap
			};

			// Swapping is blocked during a discard, when the flag query fails, or when the disable
			// flag is set.
			if (isDiscardingSomething || !disableCardSwapAsk.Query() || disableCardSwapAsk.HasFlag)
				return;

			var ray = gameCamera.ScreenPointToRay(Input.mousePosition);
			var hits = Physics.RaycastAll(ray, 100);		//hits에 광선에 맞은 콜라이더가 없으면 hits.Length가 0이 된다.

			foreach (var hit in hits)
			{
				var target = hit.transform.GetComponent<HandCardBehaviour>();
				if (target == null || handCard.CardId == target.CardId)
					continue;

				var collider = target.Collider;
				// The target's collider is off for 70% of the move time, for example 0.21 s with a
				// 0.3 s move, so it can't be hit again as it slides under the pointer.
				collider.enabled = false;

				var idx = target.transform.GetSiblingIndex();
				handCard.transform.SetSiblingIndex(idx);
				RearrangeAll(handCard);

				Holder.Add(IxmeZa.DOVirtualEx
					.DelayedCallFix(PresentationDataRepository.Data.PlayerHand.OtherCardsMoveDuration * 0.7f,
									() => { collider.enabled = true; }));
			}
		}

		/// <summary>
		/// Uses the live card's point if the card is still tracked, then the point cached when it
		/// was used or removed, and otherwise Vector2.zero.
		/// </summary>
		public Vector2 GetReleasedPoint(int cardId)
		{
			var card = GetCard(cardId);
			if (card != null)
				return card.CurrentPoint;

			return releasedPositionCache.GetOrDefault(cardId, Vector2.zero);
		}


		#region Event Handlers

		[Handler]
		private void OnHandle(HideMyHand msg)
		{
			// The isHide guard keeps each 500-unit offset from being applied twice, so hide and
			// show stay balanced.
			if (isHide)
				return;

			isHide = true;

			var move = transform.DOLocalMoveY(-500, PresentationTimingConstants.HudAppearDuration)
				.SetRelative()
				.SetEase(Ease.OutBack);
			Holder.Add(move);
		}

		[Handler]
		private void OnHandle(ShowMyHand msg)
		{
			if (!isHide)
				return;

			isHide = false;

			var move = transform.DOLocalMoveY(500, PresentationTimingConstants.HudAppearDuration)
				.SetRelative()
				.SetEase(Ease.OutBack);
			Holder.Add(move);
		}

		[Handler]
		private void OnHandle(RearrangeCards msg)
		{
			RearrangeAll();
		}

		/// <summary>
		/// Pushes the card 300 units past its slot along the direction from the slot to its current
		/// position. Example: 100 units above the slot, it lands 300 above. If the card is exactly
		/// in its slot the direction is zero and it stays put.
		/// </summary>
		[Handler]
		void OnHandle(ReleaseCard msg)
		{
			var card = GetCardObject(msg.CardId);
			var basePosition = CalculatePosition(card.transform.GetSiblingIndex());
			var cardPosition = card.transform.localPosition;
			var toCenter = basePosition - cardPosition;
			var toLeft = -toCenter.normalized;
			var offset = toLeft * 300;
			var castingPosition = basePosition + offset;
			card.transform.localPosition = castingPosition;
		}

		[Handler]
		void OnHandle(UseCard msg)
		{
			var card = GetCard(msg.CardID);
			if (card == null)
				return;

			// The point is cached before the card is destroyed, so later effects can still place
			// themselves with GetReleasedPoint.
			releasedPositionCache.Add(card.CardId, card.CurrentPoint);

			cards.Remove(card);
			card.transform.SetParent(removeRoot);
			cardPool.DespawnCard(card.CardView.gameObject.name, card.CardView);
			UnityEngine.Object.Destroy(card.gameObject);
			RearrangeAll();
		}

		[Handler]
		void OnHandle(RemoveCard msg)
		{
			var card = GetCard(msg.CardID);
			cards.Remove(card);
			if (card == null)
			{
				return;
			}

			releasedPositionCache.Add(card.CardId, card.CurrentPoint);

			// A card removed mid-draw runs its recovery and is always removed plainly, never with
			// the discard animation.
			if (card.IsDrawing())
			{
				card.RemoveFailureRecover();
				msg.IsDiscard = false;
			}

			// Every RaycastTarget inside the card is deactivated so the leaving card stops
			// catching input while it animates.
			foreach (var p in card.GetComponentsInChildren<RaycastTarget>())
				p.gameObject.SetActive(false);

			if (msg.IsDiscard)
			{
				Discard(card);
			}
			else
			{
				card.transform.SetParent(removeRoot);
				cardPool.DespawnCard(card.CardView.gameObject.name, card.CardView);
				UnityEngine.Object.Destroy(card.gameObject);
				RearrangeAll();
			}
		}

		/// <summary>
		/// Ignored in observe mode. Otherwise the dragged object's HandCardBehaviour is passed to
		/// Collide.
		/// </summary>
		[Handler("CardSprite")]
		void OnHandle(MVUIDrag msg)
		{
			if(Module.IsObserveMode)
				return;

			var clickObj = msg.GameObject;
			Collide(clickObj.GetComponentInParent<HandCardBehaviour>());
		}

		[Handler]
		void OnHandle(ChangeLanguageMessage msg)
		{
		}
        
		[Handler]
		void OnHandle(PlayDisappearCard msg)
		{
			// Does nothing while the hand is hidden. If the card still exists it fades out in 0.1
			// s, the effect is drawn just above it, and the hand closes up once the effect
			// completes. Otherwise the effect goes under removeRoot.
			if (!isHide)
			{
				PlayableDirectorHelper effect;
				var card = GetCardObject(msg.CardId);
				if (card != null)
				{
					card.GetComponentInChildren<CanvasGroup>().DOFade(0, 0.1f);
					effect = DirectorTool.PlayOnce("Prefabs/FX001/Fx_Duel_CardDestroy_TypeC_Size", transform);
					effect.transform.SetSiblingIndex(card.transform.GetSiblingIndex() + 1);
					effect.AddOnComplete(() => { RearrangeAll(); });
				}
				else
				{
					effect = DirectorTool.PlayOnce("Prefabs/FX001/Fx_Duel_CardDestroy_TypeC_Size", removeRoot);
				}

				var cachedTransform = effect.GetOrAddComponent<RectTransform>();
				cachedTransform.anchoredPosition = GetReleasedPoint(msg.CardId);
				// The effect is scaled to 1.05 times SelectCardScale.
				cachedTransform.localScale = Vector3.one * 1.05f * PresentationDataRepository.Data.PlayerHand.SelectCardScale;
			}
		}
        
		[Handler]
		void OnHandle(PlayReusableCard msg)
		{
			// Plays the reuse presentation at the card's released point, sized like the disappear
			// effect, but only while the hand is shown.
			if (!isHide)
			{
				new PlayReuseableCardPresentation()
				{
					TargetTransform = removeRoot,
					InitAction = eff =>
					{
						var cachedTransform = eff.GetOrAddComponent<RectTransform>();
						cachedTransform.anchoredPosition = GetReleasedPoint(msg.CardId);
						cachedTransform.localScale = Vector3.one * 1.05f * PresentationDataRepository.Data.PlayerHand.SelectCardScale;
					}
				}.Dispatch();
			}
		}
        
		#endregion
	}
}
