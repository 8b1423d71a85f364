/*
 * Holds one player's pile of used cards as objects stacked along local Z, each offset further from
 * the last. Initialize sets the owner and creates the list, and it must run before any handler or
 * Count. Incoming messages add a new sprite that drops into place, fly an existing card object in,
 * remove one card by ID, clear the pile, or report its size. Each message is ignored unless it
 * concerns this zone's player. List order is the stacking order, and every tween is handed to
 * Holder.
 */
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;
using Melvezo;
using IxmeZa;
using ClientMV;
using ClientMV.UI;
using ClientMV.Data;
using ClientMV.Sound;

using ClientMV.Presentation;
using EvtaRel;
using System.Linq;

namespace ClientMV.DuelScene
{
	using static ClientMV.Data.DB;
	public class UsedZone : MonoBehaviour
	{
		/// <summary>
		/// Pairs a pile object with its card ID so cards can be removed by ID.
		/// </summary>
		private class UsedZoneHolder
		{
			public GameObject Object;
			public int CardID;
		}

		[LineHeaderAttribute("사라지는 트윈", false, "#B4B4B499", "#ffffff20")]
		[SerializeField]
		private float removeTweenDuration = 0.25f;
		[SerializeField]
		private Ease removeEase = Ease.InOutQuad;

		[BlankLineHeaderAttribute]
		[LineHeaderAttribute("날아오는 트윈", false, "#B4B4B499", "#ffffff20")]
		[SerializeField]
		private Vector3 moveTweenDuration = new Vector3(1f, 1f, 1f);
		[SerializeField]
		private Vector3 moveTweenDelay = new Vector3(0f, 0f, 0f);
		[SerializeField]
		private Ease moveEaseX = Ease.InOutQuad;
		[SerializeField]
		private Ease moveEaseY = Ease.InOutQuad;
		[SerializeField]
		private Ease moveEaseZ = Ease.InOutQuad;

		[SerializeField]
		private float scaleDuration = 1f;
		[SerializeField]
		private float scaleDelay;
		[SerializeField]
		private Ease scaleEase = Ease.InOutQuad;

		[SerializeField]
		private float rotationTweenDuration = 1f;
		[SerializeField]
		private float rotationDelay;
		[SerializeField]
		private Ease rotationEase = Ease.InOutQuad;

		[SerializeField]
		private float flipDelay = 0.2f;
		[SerializeField]
		private float flipDuration = 0.4f;
		[SerializeField]
		private Ease flipEase = Ease.InOutQuad;

		[SerializeField]
		private GameObject cardSprite;

		[BlankLineHeaderAttribute]
		[LineHeaderAttribute("떨어지는 트윈", false, "#B4B4B499", "#ffffff20")]
		[SerializeField]
		private float startHeight = -1f;
		[SerializeField]
		private float dropTweenDuration = 0.25f;
		[SerializeField]
		private Ease dropEase = Ease.InOutQuad;

		[BlankLineHeaderAttribute]
		[LineHeaderAttribute("카드 사이즈/위치", false, "#B4B4B499", "#ffffff20")]
		[SerializeField]
		private float offset = -0.1f;
		/// <summary>
		/// Uniform scale for pile cards. Drop flattens Z to 0 instead.
		/// </summary>
		[SerializeField]
		private float scale = 0.0035f;

		private PlayerNo player;
		/// <summary>
		/// Created in Initialize.
		/// </summary>
		private List<UsedZoneHolder> cardGOList;

		private DuelModule duelModule;
		/// <summary>
		/// Looked up on first use and cached.
		/// </summary>
		private DuelModule DuelModule
		{
			get
			{
				if (duelModule == null)
				{
					duelModule = GameSystem.FindModule<DuelModule>();
				}

				return duelModule;
			}
		}

		public int Count
		{
			get
			{
				return cardGOList.Count;
			}
		}

		public void Initialize(PlayerNo playerNo)
		{
			player = playerNo;
			cardGOList = new List<UsedZoneHolder>();

			Handlers.Add(this);
		}

		#region Presentation

		[Handler]
		private void OnHandlePresentation(AddCardToUsedZoneMessage msg)
		{
			// The message carries only a card ID, so ownership is resolved through the duel, and
			// only the owner's zone reacts.
			var owner = DuelModule.Duel.GetCardOwner(msg.CardID);
			if (player == owner)
			{
				AddUsedCard(msg.CardID);
			}
		}

		[Handler]
		private void OnHandlePresentation(RemoveUsedZoneCardMessage msg)
		{
			var owner = DuelModule.Duel.GetCardOwner(msg.CardID);
			if (player == owner)
			{
				RemoveUsedCard(msg.CardID);
			}
		}

		[Handler]
		private void OnHandlePresentation(ClearUsedZoneMessage msg)
		{
			if (player == msg.Player)
			{
				RemoveUsedCards();
			}
		}

		[Handler]
		private bool OnHandlePresentation(CountCardInUsedZoneQuery msg)
		{
			// Returns true only when this zone answered. Otherwise the query is left untouched.
			if (player == msg.Player)
			{
				msg.Output = Count;
				return true;
			}
			return false;
		}

		#endregion

		#region Message

		[Handler]
		private void OnHandlePresentation(MoveToUsedZoneMessage msg)
		{
			if (player == msg.PlayerNo)
			{
				Move(msg.CardObject, msg.TargetIndex, msg.CardID);
			}
		}

		#endregion

		public void AddUsedCard(int cardID)
		{
			// Builds a fresh sprite from the card description's name and level rather than reusing
			// a scene object.
			var card = DuelModule.Duel.FindCardDesc(cardID);

			GameObject obj = Instantiate(cardSprite, this.gameObject.transform);

			CardView cardView = obj.GetComponent<CardView>();

			var data = CardDataRepository.GetCardData(card.Name);

			cardView.Set(data, card.Level);
			SoundModule.PlaySoundGroup("Card_Gotolibrary");

			// Drop must run before the holder is appended, because it places the card using the
			// current count.
			Drop(obj);

			UsedZoneHolder newHolder = new UsedZoneHolder()
			{
				Object = obj,
				CardID = cardID,
			};

			cardGOList.Add(newHolder);
		}

		private void RemoveUsedCard(int cardID)
		{
			UsedZoneHolder target = null;
			// The loop has no break, so with duplicate IDs the last matching holder is removed.
			// With no match, nothing happens.
			foreach (var holder in cardGOList)
			{
				if (holder.CardID == cardID)
				{
					target = holder;
				}
			}

			if (target != null)
			{
				var tempObj = target.Object;
				cardGOList.Remove(target);

				Sequence seq = DOTween.Sequence();

				// For example, 0.25 with 4 cards left gives 0.0625. With none left, the float
				// division gives infinity, but no tween uses it.
				float duration = removeTweenDuration / cardGOList.Count;

				// The removed card is destroyed at once, with no tween.
				Destroy(tempObj);

				for (int i = 0; i < cardGOList.Count; ++i)
				{
					GameObject obj = cardGOList[i].Object;

					// Re-packs the remaining cards to offset times their new index, closing the
					// gap.
					seq.Join(obj.transform.DOLocalMoveZ(offset * i, duration).SetEase(removeEase));
				}

				Holder.Add(seq);
			}
		}

		public void RemoveUsedCards()
		{
			// For example, 5 cards and 0.25 give 0.05 per step. An empty pile makes this infinite,
			// but RemoveRecursive returns before using it.
			RemoveRecursive(removeTweenDuration / cardGOList.Count);
		}

		/// <summary>
		/// Flies an existing card object into the pile. The index sets both its Z slot and the
		/// sibling index it gets at the end.
		/// </summary>
		public void Move(GameObject obj, int index, int cardID)
		{
			var objTransform = obj.transform;

			// Move Target의 Sprite를 가져옴, 이 카드의 IsBackSide가 True이면 뒤집어 주어야 함.
			CardView cardView = obj.GetComponentInChildren<CardView>();
			GameObject cardObj = cardView.gameObject;
			Transform cardTr = cardObj.transform;

			SoundModule.PlaySoundGroup("Card_Gotolibrary");

			Vector3 currentPos = new Vector3(0, 0, offset * index);
			Vector3 currentScale = new Vector3(scale, scale, scale);

			// 뒤집어진 카드를 사용하게 될 경우를 생각하여 복사본을 생성 후, 원하는 값으로 세팅한 후
			// Transform 정보를 복사한 다음 다시 제거함
			GameObject cardCopy = Instantiate(obj, this.transform);
			cardCopy.transform.localPosition = currentPos;
			cardCopy.transform.localRotation = Quaternion.identity;
			cardCopy.transform.localScale = currentScale;
			// 임시 상속
			cardCopy.transform.SetParent(objTransform.parent);

			Vector3 currentBorn = cardCopy.transform.localPosition;
			Quaternion currentBornRotation = cardCopy.transform.localRotation * (cardView.IsBackSide ? Quaternion.Euler(0, 180, 0) : Quaternion.identity);  // 뒤집어진 카드일 경우, 180도 뒤집어서 보여줌
			Vector3 currentBornScale = cardCopy.transform.localScale;

			Destroy(cardCopy);

			Sequence seq = DOTween.Sequence();
			seq.AppendIntervalFix(0f)
				.AppendCallbackFix(() => { cardView.IsGrayscale = false; cardView.VisibleGlow = false; });
			seq.Join(objTransform.DOLocalMoveX(currentBorn.x, moveTweenDuration.x).SetEase(moveEaseX).SetDelay(moveTweenDelay.x));
			seq.Join(objTransform.DOLocalMoveY(currentBorn.y, moveTweenDuration.y).SetEase(moveEaseY).SetDelay(moveTweenDelay.y));
			seq.Join(objTransform.DOLocalMoveZ(currentBorn.z, moveTweenDuration.z).SetEase(moveEaseZ).SetDelay(moveTweenDelay.z));

			seq.Join(objTransform.DOScale(currentBornScale, scaleDuration).SetEase(scaleEase).SetDelay(scaleDelay));

			seq.Join(objTransform.DOLocalRotate(currentBornRotation.eulerAngles, rotationTweenDuration).SetEase(rotationEase).SetDelay(rotationDelay));
			if (cardView.IsBackSide)
			{
				// For back-side cards, the inner card also turns -180 degrees about its local Y
				// after flipDelay, alongside the 180 degrees folded into the wrapper's target
				// rotation.
				seq.Join(cardTr.DOLocalRotate(new Vector3(0, -180f, 0), flipDuration, RotateMode.LocalAxisAdd).SetEase(flipEase).SetDelay(flipDelay));
			}

			seq.OnComplete(() =>
			{
				// When the flight ends, the inner card is reparented here at the given sibling
				// index and despawned from the hand module, and then the wrapper obj is destroyed.
				cardTr.SetParent(transform);
				cardTr.SetSiblingIndex(index);

				GameSystem.FindModule<MyPlayerHandModule>().DespawnCard(cardObj.name, cardView);

				Destroy(obj);
			});


			Holder.Add(seq);
			seq.Play();

			// Stores the inner cardObj rather than obj, which is destroyed on completion. It is
			// appended at once, so Count includes the card before the flight ends.
			UsedZoneHolder newHolder = new UsedZoneHolder()
			{
				Object = cardObj,
				CardID = cardID,
			};

			cardGOList.Add(newHolder);
		}

		private void Drop(GameObject obj)
		{
			// For example, with 2 cards and the defaults, initialZ is -0.2. The card starts at
			// -1.2 and tweens to -0.2.
			float initialZ = offset * cardGOList.Count;

			obj.transform.localScale = new Vector3(scale, scale, 0f);
			obj.transform.localRotation = Quaternion.identity;
			obj.transform.localPosition = new Vector3(0f, 0f, startHeight + initialZ);

			Tweener tw = obj.transform.DOLocalMoveZ(initialZ, dropTweenDuration);
			tw.SetEase(dropEase);
			Holder.Add(tw);
		}

		private void RemoveRecursive(float duration)
		{
			if (cardGOList.Count <= 0)
			{
				return;
			}

			// Takes cards from the front of the list, the one at Z 0.
			UsedZoneHolder remTarget = cardGOList[0];
			cardGOList.RemoveAt(0);

			Sequence seq = DOTween.Sequence();

			foreach (var holder in cardGOList)
			{
				GameObject obj = holder.Object;
				// Despite the name, this holds local Z. Each remaining card moves by -offset,
				// which is +0.1 with the default.
				float currentX = obj.transform.localPosition.z;

				seq.Join(obj.transform.DOLocalMoveZ(currentX - offset, duration).SetEase(removeEase));
			}

			// The front card is destroyed and the next step starts only when this step's tween
			// completes, so the pile empties one card at a time.
			seq.OnComplete(() =>
			{
				Destroy(remTarget.Object);

				RemoveRecursive(duration);
			});

			Holder.Add(seq);
		}
	}
}
