using System;
using System.Collections;
using System.Collections.Generic;
using static ClientMV.Data.DB;
using ClientMV.Presentation;
using EvtaRel;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using UnityEngine;

// 동적으로 MessageHandler를 생성하고 DestroyDynamicHandlersMessage를 받으면
// 생성된 핸들러를 파괴합니다.
// 특정 미션에 대한 핸들러를 이곳에서 구현할 수 있습니다. 다른 방식의 핸들러가 필요할 경우
// DynamicHandlerBase 클래스를 상속받아 구현하시면 됩니다.
namespace ClientMV.DuelScene
{
	public class BattleLineAttackInterruptMessage : PresentationMessageBase
	{
		public int CardID;
	}

	public class BattleLineAttackInterruptQuery : QueryBase
	{
		public int CardID;
		public int AttackCount;
		public int TotalAttckCount;

		[QueryReply] public float InterruptDuration;
		[QueryReply] public bool IsAttackTiming;
	}

	/// <summary>
	/// 공격 성공 전 진행되는 인터럽트를 설정하기 위한 메시지 핸들러입니다.
	/// </summary>
	/// <remarks>
	/// ProcessBattleLineAttack에서 활용됩니다.
	/// 현재 몇 번째 공격을 쿼리를 통해 판단하기 때문에 attackTiming을 설정합니다.
	/// DynamicHandler의 SetBattleLineAttackInterrupt 메서드와 연동돼 있으니 변경 시 주의하시기 바랍니다.
	/// </remarks>
	public class BattleLineAttackInterruptHandler : DynamicHandlerBase
	{
		private readonly InterruptTiming interruptTiming;
		private readonly Action onAttack;

		public BattleLineAttackInterruptHandler(int cardID, Action onAttack, float interruptDuration,
			InterruptTiming interruptTiming)
		{
			CardID = cardID;
			InterruptDuration = interruptDuration;
			this.onAttack = onAttack;
			this.interruptTiming = interruptTiming;
		}

		public int CardID { get; private set; }
		public float InterruptDuration { get; private set; }


		/// <summary>
		/// count is 1-based. With a single attack, FirstAttack and LastAttack both match count 1.
		/// </summary>
		public bool IsAttackTiming(int count, int totalCount)
		{
			switch (interruptTiming)
			{
				case InterruptTiming.FirstAttack:
					return count == 1;
				case InterruptTiming.SecondAttack:
					return count == 2;
				case InterruptTiming.LastAttack:
					return count == totalCount;
				default:
					return false;
			}
		}

		/// <summary>
		/// Answers and fills InterruptDuration only when both the card and the timing match.
		/// </summary>
		[Handler]
		private bool OnHandle(BattleLineAttackInterruptQuery query)
		{
			// 캐릭터가 AttackInterrupt를 받을 상황인지 판단한다.
			if (query.CardID == CardID && IsAttackTiming(query.AttackCount, query.TotalAttckCount))
			{
				query.InterruptDuration = InterruptDuration;
				return true;
			}

			return false;
		}

		[Handler]
		private void OnHandle(BattleLineAttackInterruptMessage msg)
		{
			// 캐릭터의 AttackInterrupt가 끝나고 공격이 가능한 좌표, 방향을 판단하 기 전의 시점에 호출된다.
			if (msg.CardID == CardID)
			{
				onAttack();
			}
		}

		/// <summary>
		/// Leaves when the all-out attack ends, whether or not onAttack ever ran.
		/// </summary>
		[Handler]
		private void OnHandle(AllOutAttackEndMessage msg)
		{
			// 총공격 타임이 끝났을땐 메세지 핸들러 끊어주기.
			Destroy();
		}
	}

	public class IsRegisteredCharacterConditionQuery : QueryBase
	{
		public int ConditionId;
		public int CardId;
	}

	/// <summary>
	/// Runs onRemove once when its condition leaves its card, then unregisters. While alive, it
	/// answers IsRegisteredCharacterConditionQuery for that pair.
	/// </summary>
	public class CharacterConditionHandler : DynamicHandlerBase
	{
		private readonly int conditionId;
		private readonly int cardId;
		private readonly Action onRemove;

		public CharacterConditionHandler(int conditionId, int cardId, Action onRemove)
		{
			this.conditionId = conditionId;
			this.cardId = cardId;
			this.onRemove = onRemove;
		}

		[Handler]
		private void OnHandle(RemoveCharacterConditionMessage msg)
		{
			// 컨디션이 제거될 때 호출된다.
			if (msg.ConditionId == conditionId && msg.CardID == cardId)
			{
				onRemove();
				Destroy();
			}
		}

		[Handler]
		private bool OnHandle(IsRegisteredCharacterConditionQuery query)
		{
			return query.CardId == cardId && query.ConditionId == conditionId;
		}
	}

	public class DestroyDynamicHandlersMessage : PresentationMessageBase
	{
	}

	/// <summary>
	/// 다양한 타입의 핸들러로 구현할 수 있도록 지원하는 베이스 클래스
	/// </summary>
	public class DynamicHandlerBase
	{
		/// <summary>
		/// Child handlers created through the Register methods are owned by this handler and
		/// destroyed with it.
		/// </summary>
		private List<DynamicHandlerBase> handlers;

		protected DynamicHandlerBase()
		{
		}

		/// <summary>
		/// Nothing is received until this runs; constructing a handler alone registers nothing.
		/// </summary>
		public void Initialize()
		{
			GameSystem.RegisterObject(this);
		}

		/// <summary>
		/// Unregisters itself, destroys the children, then calls Finally, so Finally runs after all
		/// children are gone.
		/// </summary>
		public void Destroy()
		{
			GameSystem.UnregisterObject(this);
			if (handlers != null)
			{
				foreach (var handler in handlers)
				{
					handler.Destroy();
				}
				handlers.Clear();
			}

			Finally();
		}

		public virtual void Finally()
		{
		}

		/// <summary>
		/// Every registered dynamic handler answers this message, so one dispatch clears them all.
		/// </summary>
		[Handler]
		private void OnHandle(DestroyDynamicHandlersMessage msg)
		{
			// DynamicHandler의 Destroy를 통해 GameSystem에서 제거됨
			Destroy();
		}

		/// <summary>
		/// RegisterHandler expects the list to exist, and only this method and
		/// RegisterMessageHandler create it.
		/// </summary>
		public void RegisterQueryHandler<TQuery>(Func<TQuery, bool> action) where TQuery : QueryBase
		{
			if (handlers == null)
				handlers = new List<DynamicHandlerBase>();
			RegisterHandler(new DynamicQueryHandler<TQuery>(action));
		}

		public void RegisterMessageHandler<TMsg>(Action<TMsg> action) where TMsg : PresentationMessageBase
		{
			if (handlers == null)
				handlers = new List<DynamicHandlerBase>();
			RegisterHandler(new DynamicMessageHandler<TMsg>(action));
		}

		/// <summary>
		/// The child is initialized here, so callers must not call Initialize on it again.
		/// </summary>
		public void RegisterHandler(DynamicHandlerBase dHandler)
		{
			handlers.Add(dHandler);
			dHandler.Initialize();
		}
	}

	/// <summary>
	/// DynamicQueryHandler의 Handler 함수입니다.
	/// Action을 호출하여 query에 리턴할 값을 설정합니다.
	/// </summary>
	class DynamicQueryHandler<TQuery> : DynamicHandlerBase
	{
		private Func<TQuery, bool> action;

		public DynamicQueryHandler(Func<TQuery, bool> action)
		{
			this.action = action;
		}

		[Handler]
		private bool OnHandle(TQuery query)
		{
			return action(query);
		}
	}

	class DynamicMessageHandler<TMsg> : DynamicHandlerBase
	{
		private Action<TMsg> action;

		public DynamicMessageHandler(Action<TMsg> action)
		{
			this.action = action;
		}

		[Handler]
		private void OnHandle(TMsg msg)
		{
			action(msg);
		}
	}


	/// <summary>
	/// 런타임 중(주로 미션이 진행되는 중) 특정 Handler를 등록 설정합니다.
	/// </summary>
	public static class DynamicHandler
	{
		/// <summary>
		/// A single query object is shared across calls with its fields refreshed each time; Clear
		/// drops it.
		/// </summary>
		private static IsRegisteredCharacterConditionQuery checkQuery;

		// 오브젝타이브키에서 사용할 수 있도록 특수화된 handler 메서드들입니다.
		// 프리젠테이션 메시지를 활용한 특수화된 핸들러 메서드를 정의해서 활용하면 됩니다.

		public static void SetSlotPresentationAroundCharacter(int targetCardID,
			Func<Slot, GameObject> onEffectPlay, Action<GameObject> onEffectRemove)
		{
			new SlotPresentationAroundCharacterHandler(targetCardID, onEffectPlay, onEffectRemove)
				.Initialize();
		}


		public static void SetBattleLineAttackInterrupt(int cardID,
			float duration, InterruptTiming timing, Action onAttack)
		{
			new BattleLineAttackInterruptHandler(cardID, onAttack, duration, timing).Initialize();
		}

		public static void SetIgnoreDamageShakeRequest(int cardID)
		{
			new IgnoreDamageShakeRequestHandler(cardID).Initialize();
		}

		/// <param name="onMessage">실제 넣은 핸들러의 행동</param>
		/// <param name="expireTime">만료될 때까지의 시간</param>
		public static void SetExpiringMessageHandler<T>(Action<T> onMessage, float expireTime = 5f)
			where T : PresentationMessageBase
		{
			new ExpiringMessageHandler<T>(onMessage, expireTime).Initialize();
		}


		// 슬롯에 조건 설정시 효과 연출
		public static void SetSlotCondition(int conditionId, SlotEnum slotEnum, Action onRemove, float duration = 0f)
		{
			new SlotConditionHandler(conditionId, slotEnum, onRemove, duration).Initialize();
		}

		public static CharacterConditionHandler SetCharacterCondition(int conditionId, int cardId, Action onRemove)
		{
			var handler = new CharacterConditionHandler(conditionId, cardId, onRemove);
			handler.Initialize();
			return handler;
		}

		public static void SetUiCondition(int sourceCardId, int targetCardId, Action onRemove)
		{
			new UiConditionHandler(sourceCardId, targetCardId, onRemove).Initialize();
		}

		/// <summary>
		/// 대지진 등장 캐릭터들의 모든 이동이 완료될 때 호출되는 핸들러를 설정합니다.
		/// </summary>
		/// <param name="onComplete">대지진 등장 캐릭터들의 모든 이동이 완료될 때 호출 할 메소드</param>
		public static void SetMassiveEarthquakeHandler(Action onComplete)
		{
			new MassiveEarthquakeHandler(onComplete).Initialize();
		}

		public static void RemoveUiCondition(int sourceCardId, int targetCardId)
		{
			var msg = new RemoveUiConditionMessage();
			msg.SourceCardId = sourceCardId;
			msg.TargetCardId = targetCardId;
			msg.Dispatch();
		}


		public static bool IsRegisteredCharacterCondition(int conditionId, int cardId)
		{
			if (checkQuery == null)
			{
				checkQuery = new IsRegisteredCharacterConditionQuery();
			}

			checkQuery.CardId = cardId;
			checkQuery.ConditionId = conditionId;
			return checkQuery.Query();
		}

		/// <summary>
		/// 최초 한 번만 받아주는 핸들러를 등록합니다. Dynamic 핸들러를 만든 후에 꼭 초기화를 호출해줘야 합니다.
		/// .Initialize();
		/// 저 부분이 빠지면 핸들러가 등록되지 않으니 주의해주세요.
		/// </summary>
		/// <param name="checkFunc">
		/// 체크용 콜백메소드(들어오는 메시지로 내가 설정한 상황인지 아닌지 판단하는 메소드)
		/// true값이 돌아온다면 action의 결과가 작동합니다.
		/// </param>
		/// <param name="action">실제 최종적으로 불리우는 결과 행동</param>
		public static OneTimeMessageHandler<T> SetOneTimeHandler<T>(Func<T, bool> checkFunc, Action<T> action)
			where T : PresentationMessageBase
		{
			var handler = new OneTimeMessageHandler<T>(checkFunc, action);
			handler.Initialize();
			return handler;
		}

		/// <summary>
		/// Destroys every live dynamic handler through the message, then drops the cached query.
		/// </summary>
		public static void Clear()
		{
			new DestroyDynamicHandlersMessage().Dispatch();
			checkQuery = null;
		}
	}

	public class ExpiringMessageHandler<T> : DynamicHandlerBase
	{
		private Chore watchDog;

		private Action<T> onMessage;

		public ExpiringMessageHandler(Action<T> action, float expireTime)
		{
			// The timer starts at construction, before Initialize. On expiry the handler is
			// destroyed without calling onMessage.
			watchDog = Chore.Execute(WatchDogChore(expireTime));
			onMessage = action;
		}

		private IEnumerator WatchDogChore(float expireTime)
		{
			yield return WaitFor.GameSeconds(expireTime);
			Destroy();
		}

		[Handler]
		private void OnHandle(T msg)
		{
			// 만료 chore와 handler는 일회성이기 때문에 만료 핸들러를 끄고 handler를 파괴하고 본체 액션을 합니다.
			watchDog.SafeCancel();
			onMessage(msg);
			Destroy();
		}
	}

	public class IgnoreDamageShakeRequestQuery : QueryBase
	{
		public int CardID;
	}

	/// <summary>
	/// 드랍 데미지에서 카메라가 흔들리는 조건을 ignore하기 위한 핸들러입니다. 일회성입니다(데미지를 받으면 Destroy함).
	/// </summary>
	class IgnoreDamageShakeRequestHandler : DynamicHandlerBase
	{
		private int cardID;

		public IgnoreDamageShakeRequestHandler(int cardID)
		{
			this.cardID = cardID;
		}

		/// <summary>
		/// One-shot: the first matching query destroys the handler, so it no longer answers later
		/// queries for the same card.
		/// </summary>
		[Handler]
		private bool OnHandle(IgnoreDamageShakeRequestQuery query)
		{
			if (query.CardID == cardID)
			{
				Destroy();
				return true;
			}

			return false;
		}
	}

	public class MassiveEarthquakeRegisterTargetCount : PresentationMessageBase
	{
		public int Count;
	}

	/// <summary>
	/// 대지진 등장 캐릭터들의 모든 이동이 완료되었을 때 호출되는 핸들러입니다.
	/// </summary>
	/// <remarks>
	/// 대지진 캐릭터 등장 유닛들의 MoveComplete가 총 몇 대 인지 알 수 없기 때문에 세팅 메시지를 따로 보냈습니다.
	/// </remarks>
	public class MassiveEarthquakeHandler : DynamicHandlerBase
	{
		private Action onComplete;
		private int onMoveCompleteCount;
		private int targetCount;

		public MassiveEarthquakeHandler(Action onComplete)
		{
			this.onComplete = onComplete;
			// This placeholder target keeps the check from passing before
			// MassiveEarthquakeRegisterTargetCount arrives. The test is equality, so with target
			// 2, three completions counted before the count arrives mean it never fires.
			targetCount = 9999;
			onMoveCompleteCount = 0;
		}

		[Handler]
		private void OnHandle(MassiveEarthquakeRegisterTargetCount msg)
		{
			targetCount = msg.Count;
			CompleteCheck();
		}

		[Handler]
		private void OnHandle(RemoveCharacterMessage msg)
		{
			// Removals and move completions of any card count toward the same total; no card
			// filter is applied.
			onMoveCompleteCount += 1;
			CompleteCheck();
		}

		[Handler]
		private void OnHandle(OnMoveCompleteMessage msg)
		{
			onMoveCompleteCount += 1;
			CompleteCheck();
		}

		private void CompleteCheck()
		{
			if (targetCount == onMoveCompleteCount)
			{
				onComplete();
				Destroy();
			}
		}
	}


	/// <summary>
	/// 한 번만 발동되고 없어지는 핸들러. 특정 이벤트 실행 후 끝 등을 등록할 때 활용 할 수 있습니다.
	/// </summary>
	public class OneTimeMessageHandler<T> : DynamicHandlerBase
	{
		private Func<T, bool> checkFunc;

		private Action<T> action;

		public OneTimeMessageHandler(Func<T, bool> checkFunc, Action<T> action)
		{
			this.checkFunc = checkFunc;
			this.action = action;
		}

		[Handler]
		private void OnHandle(T msg)
		{
			// A message that fails checkFunc is ignored and the handler stays registered.
			if (checkFunc(msg))
			{
				action(msg);
				Destroy();
			}
		}
	}

	/// <summary>
	/// 슬롯에 설정된 컨디션의 인터럽트 시간을 조회하는 쿼리입니다.
	/// </summary>
	public class SlotConditionInterruptQuery : QueryBase
	{
		public SlotEnum SlotEnum;

		public int ConditionId;

		/// <summary>
		/// SetSlotCondition passes 0 here when no duration is given.
		/// </summary>
		[QueryReply] public float Duration;
	}

	/// <summary>
	/// 동적으로 생성되는 슬롯 조건 핸들러입니다.
	/// </summary>
	/// <remarks>
	/// 어느 슬롯에 등록할 건지와 어떤 컨디션에 등록할 건지, 컨디션이 사라질 때의 콜백을 등록합니다.
	/// RemoveSlotConditionMessage를 받았을 때, 슬롯과 컨디션 Id가 등록한 것과 일치한지를 확인합니다.
	/// </remarks>
	class SlotConditionHandler : DynamicHandlerBase
	{
		private int conditionId;
		private SlotEnum slotEnum;
		private Action onRemove;
		private float duration;

		public SlotConditionHandler(int conditionId, SlotEnum slotEnum, Action onRemove, float duration)
		{
			this.conditionId = conditionId;
			this.slotEnum = slotEnum;
			this.onRemove = onRemove;
			this.duration = duration;
		}

		[Handler]
		private void OnHandle(RemoveSlotConditionMessage msg)
		{
			// 컨디션이 제거될 때 호출된다.
			if (msg.SlotEnum == slotEnum && msg.ConditionId == conditionId)
			{
				onRemove();
				Destroy();
			}
		}

		[Handler]
		private bool OnHandle(SlotConditionInterruptQuery query)
		{
			if (query.SlotEnum == slotEnum && query.ConditionId == conditionId)
			{
				query.Duration = duration;
				return true;
			}

			return false;
		}
	}


	/// <summary>
	/// 특정 유닛 주변 슬롯에 특정 프리젠테이션을 실행하는 핸들러입니다.
	/// </summary>
	public class SlotPresentationAroundCharacterHandler : DynamicHandlerBase
	{
		private BattlefieldModule battlefieldModule;
		private int targetCardID;
		private Func<Slot, GameObject> onEffectPlay;
		private Action<GameObject> onEffectRemove;

		// 주변 슬롯을 계산할 상대 좌표 오프셋입니다.
		private readonly List<int> indexList = new List<int>() { -1, 0, 1 };

		/// <summary>
		/// Slots currently showing an effect, mapped to the object onEffectPlay returned for them.
		/// </summary>
		readonly EnumDictionary<SlotEnum, GameObject> currentAroundSlots = new EnumDictionary<SlotEnum, GameObject>();

		public SlotPresentationAroundCharacterHandler(int targetCardID,
			Func<Slot, GameObject> onEffectPlay, Action<GameObject> onEffectRemove)
		{
			battlefieldModule = GameSystem.FindModule<BattlefieldModule>();
			this.targetCardID = targetCardID;
			this.onEffectPlay = onEffectPlay;
			this.onEffectRemove = onEffectRemove;
			// Effects play immediately at construction, before Initialize registers the handler.
			UpdateArea();
		}

		[Handler]
		private void OnHandle(OnMoveCompleteMessage msg)
		{
			if (msg.CardID == targetCardID)
			{
				// 슬라이드 연출이 끝난 후에 실행합니다.
				var delay = PresentationDataRepository.Data.Character.CharacterSwapDuration;
				// The area refresh waits for the swap slide to finish.
				DOVirtualEx.DelayedCallFix(delay, UpdateArea);
			}
		}

		[Handler]
		private void OnHandle(RemoveCharacterMessage msg)
		{
			// 특수 핸들러이므로 캐릭터가 사라지면 핸들러도 파괴합니다.
			if (msg.CardID == targetCardID)
			{
				Destroy();
			}
		}

		/// <summary>
		/// Runs on every Destroy path, including RemoveCharacterMessage and
		/// DestroyDynamicHandlersMessage.
		/// </summary>
		public override void Finally()
		{
			// 핸들러가 파괴될 때 남아 있는 이펙트를 모두 제거합니다.
			foreach (var slotEnum in currentAroundSlots.Keys)
			{
				onEffectRemove(currentAroundSlots[slotEnum]);
			}
		}

		private void UpdateArea()
		{
			var targetAreaEnums = GatherAroundSlots();


			// 새로 프리젠테이션이 추가될 경우 onEffectPlay 함수 연출을 진행하고 저장합니다.
			foreach (var slotEnum in targetAreaEnums.Keys)
			{
				if (!currentAroundSlots.ContainsKey(slotEnum))
				{
					var slot = battlefieldModule.GetSlot(slotEnum);
					currentAroundSlots[slotEnum] = onEffectPlay(slot);
				}
			}

			// 이동하여 프리젠테이션을 대상으로 하지 않게 될 경우
			// onEffectRemove를 진행합니다.
			{
				List<SlotEnum> removeTargetList = new List<SlotEnum>();

				foreach (var slotEnum in currentAroundSlots.Keys)
				{
					// 범위에서 벗어난 슬롯에 대한 Presentation 삭제
					if (!targetAreaEnums.ContainsKey(slotEnum))
					{
						onEffectRemove(currentAroundSlots[slotEnum]);
						removeTargetList.Add(slotEnum);
					}
				}

				// 리스트 순회 중 딕셔너리의 아이템을 지우지 못함으로 분리하여 진행합니다.
				foreach (var removeTarget in removeTargetList)
				{
					currentAroundSlots.Remove(removeTarget);
				}
			}
		}

		private EnumDictionary<SlotEnum, Slot> GatherAroundSlots()
		{
			var originSlot = battlefieldModule.GetSlot(targetCardID);
			// 중심 슬롯과 주변 슬롯을 키로 모읍니다.
			EnumDictionary<SlotEnum, Slot> dict = new EnumDictionary<SlotEnum, Slot>();
			// Values stay null and the dictionary serves as a set of slot keys. The centre slot is
			// included, so the character's own slot gets an effect too.
			dict[originSlot.SlotEnum] = null;

			foreach (var index in indexList)
			{
				foreach (var index2 in indexList)
				{
					if (index == 0 && index2 == 0)
					{
						continue; // 중심 칸은 생략
					}

					var slot = battlefieldModule.GetRelativeSlot(originSlot, index2, index, false);

					// Offsets that yield no slot are skipped.
					if (slot == null) continue;

					dict[slot.SlotEnum] = null;
				}
			}

			return dict;
		}
	}

	public class RemoveUiConditionMessage : PresentationMessageBase
	{
		public int SourceCardId;

		public int TargetCardId;
	}

	class UiConditionHandler : DynamicHandlerBase
	{
		private int sourceCardId;
		private int targetCardId;
		private Action onRemove;


		public UiConditionHandler(int sourceCardId, int targetCardId, Action onRemove)
		{
			this.sourceCardId = sourceCardId;
			this.targetCardId = targetCardId;
			this.onRemove = onRemove;
		}

		[Handler]
		private void OnHandle(RemoveUiConditionMessage msg)
		{
			// Matches only the exact source/target pair sent by RemoveUiCondition.
			if (msg.SourceCardId == sourceCardId && msg.TargetCardId == targetCardId)
			{
				onRemove();
				Destroy();
			}
		}
	}
}
