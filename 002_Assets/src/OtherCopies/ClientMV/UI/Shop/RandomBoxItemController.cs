using System;
using ClientMV.Presentation;
using Melvezo;
using EvtaRel;
using EvtaRel.Data;
using ClientMV.CommonTools;
using DG.Tweening;
using Melvezo.MetalMusic;
using ClientMV.Protocol;
using IxmeZa;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace ClientMV.UI.Shop
{
	/// <summary>
	/// 랜덤 박스 오브젝트.
	/// 랜덤박스 연출의 필수 컴포넌트
	/// </summary>
	public partial class RandomBoxItemController : MonoBehaviour
	{
		/// <summary>
		/// Unregisters only what Initialize registered, and only while GameSystem is still
		/// initialized.
		/// </summary>
		private void OnDestroy()
		{
			if (GameSystem.IsInitialized && isRegistered)
				GameSystem.UnregisterObject(this);
		}

		public bool IsOpen { get; set; }
		public CardData CardData { get; private set; }
		public GameObject Shard { get; private set; }
		public GameObject Card { get; private set; }

		public float CurrentAngle
		{
			get { return currentAngle; }
			set
			{
				transform.localPosition = CalculatePosition(value);
				currentAngle = value;
			}
		}

		/// <summary>
		/// 카드 컨트롤러를 초기화합니다.
		/// </summary>
		public void Initialize(CardData cardData, RandomBoxPresentationData data, string shardType, RandomBoxMainPresentation mainPresentation)
		{
			// 자신을 오브젝트 매니저에 등록함
			if (!isRegistered)
			{
				// isRegistered keeps repeated Initialize calls on a reused object from registering
				// it twice.
				GameSystem.RegisterObject(this);
				isRegistered = true;
			}

			tweenKeeper.Clear();
			BlackImage.color = BlackImage.color.OverrideAlpha(0f);

			CardData = cardData;
			IsOpen = false;

			presData = data;

			this.mainPresentation = mainPresentation;

			Helper.Initialize();
			Helper.Reset();

			//Prepare for render
			SetCardVisible(false);
			// Order matters: SetFloatingTween reads Card, and InitializeMeshMaterial and the
			// animator lookup read Shard, so both spawns come first.
			SpawnShard(shardType);
			SpawnCard();
			SetFloatingTween();

			// If SpawnShard swapped the prefab it dropped the mesh caches, so this rebuilds the
			// shared material for the new renderers. A reused shard keeps its material.
			InitializeMeshMaterial();

			holderableAnimators = Shard.transform.GetComponentsInChildren<HolderableAnimator>();

			foreach (var c in holderableAnimators)
				c.Initialize();

			ShardRoot.localPosition = Vector3.zero;
		}

		/// <summary>
		/// 까기 직전의 연출
		/// </summary>
		public void PlayOpenSequence()
		{
			//RandomBoxSequenceHelper 기반 시퀀스 실행
			Helper.Play();
			// Assumes CardCounts already holds an entry for this card's name. The count drops by
			// one as each card is opened.
			mainPresentation.CardCounts[CardData.name]--;
		}

		/// <summary>
		/// 이펙트 등 정리
		/// </summary>
		public void Clear()
		{
			// Needs meshMaterial from InitializeMeshMaterial. A shard with no MeshRenderer leaves
			// it null.
			SetMeshEmission(0f);

			//생성한 이펙트 파괴
			while (despawnList.Count != 0)
			{
				// Entries are popped from the end, so the list is always empty afterwards,
				// including entries skipped below.
				var go = despawnList.RemoveLast();

				// Null covers the empty aura slots PlayAura adds for lower rarities and effects
				// Unity has already destroyed.
				if (go == null)
					continue;

				var effectController = go.GetComponent<EffectController>();

				if (effectController == null)
					continue;

				//파괴 요청 후, 끝나면 파괴되기 때문에 Clear로 지워지지 않도록 대비함.
				if (effectController.SelfDestroyAfterComplete && effectController.IsComplete())
					continue;

				//다른 카드가 해당 이펙트를 사용하면 현재 이펙트가 파괴되어버리기 때문에,
				//현재 이펙트를 파괴되지 않도록 보호함.
				if (!go.activeInHierarchy)
					continue;

				effectController.OnComplete = null;
				effectController.SelfDestroyAfterComplete = false;

				//임의로 파괴되지 않도록 보호된 이펙트를 명시적으로 파괴함
				EffectTool.Destroy(go);
			}
		}

		//현재 카드의 위치를 기준으로 카드 포지션 계산
		public Vector3 InitializePosition(int myIndex, int currentFront, int totalCount)
		{
			// position is this card's slot offset from the front card and may be negative.
			// Example: 8 cards, myIndex 3, currentFront 1 gives position 2, unitAngle π/4, angle
			// π/2.
			position = myIndex - currentFront;
			unitAngle = Mathf.PI * 2 / totalCount;
			currentAngle = unitAngle * position;
			return CalculatePosition(currentAngle);
		}

		//X = Radius * sin (angle), Y = Height * |sin (angle / 2)|, Z = Radius * (1.0f - cos (angle)).
		public Vector3 CalculatePosition(float angle, bool yCorrection = false)
		{
			float radius = presData.CardMoveRadius;
			// Worked values: angle 0 puts the front card at (0, 0, 0). Angle π gives (0,
			// CardMoveHeight, 2 * radius), the card farthest back and highest.
			float curve1 = radius * Mathf.Sin(angle);
			float curve2 = presData.CardMoveHeight * Mathf.Abs(Mathf.Sin(angle / 2));
			float curve3 = radius * (1.0f - Mathf.Cos(angle));

			//카드간 거리가 일정 이하가 됐을 때 Y좌표를 중앙으로 보정함.
			if (yCorrection && curve2 < SIN_45_RAD * presData.CardMoveHeight)
			{
				// Only Rotate passes yCorrection, so cards close to the front are held at Y 0
				// while they move.
				curve2 = 0f;
			}

			return new Vector3(curve1, curve2, curve3);
		}

		//기준에서 한 칸 옆으로 회전함. move는 얼만큼 회전할지(1이면 오른쪽으로 한칸 회전)
		public void Rotate(int move, float duration, Ease ease, bool yCorrection = true, float? overrideYStartPosition = null, bool skipPresentaiton = false)
		{
			// position accumulates across calls. A move of 1 lowers it by one and turns the card
			// by -unitAngle.
			position -= move;
			float newAngle = unitAngle * position;

			var tweener = 0f.ToFloat(1f, skipPresentaiton ? 0 : duration, t =>
				{
					// currentAngle changes only in OnComplete, so it stays the start angle for the
					// whole tween. A Rotate issued before that also starts from the old angle.
					float angle = Mathf.Lerp(currentAngle, newAngle, t);
					var pos = CalculatePosition(angle, yCorrection);

					if(overrideYStartPosition != null)
					{
						float animatedY = Mathf.Lerp(overrideYStartPosition.Value, pos.y, t);
						pos = pos.OverrideY(animatedY);
					}

					transform.localPosition = pos;
				}
			)
			.SetEase(ease);

			tweener.OnComplete(() =>
			{
				currentAngle = newAngle;
				// The final snap ignores yCorrection and overrideYStartPosition, so a resting card
				// always sits exactly on the curve.
				transform.localPosition = CalculatePosition(currentAngle);
			});

			tweenKeeper.Add(tweener);
		}

		public void Rotate(int move, bool yCorrection = true, float? overrideYStartPosition = null, bool skipPresentaiton = false)
		{
			Rotate(move, presData.CardMoveDuration, presData.CardMoveEase, yCorrection, overrideYStartPosition, skipPresentaiton);
		}

		public void SetPushed(bool active)
		{
			//카드가 선택되었다는 연출.
			//앞뒤캔버스간 그려지는 순서에 의존하기 때문에 Z좌표를 변경하는 방식으로 출력순 변경
			transform.localPosition = transform.localPosition.OverrideZ(active ? 75f : 0f);
		}

		public void SetCardVisible(bool active)
		{
			CardContainer.GetComponent<CanvasGroup>().alpha = active ? 1f : 0f;
		}

		/// <summary>
		/// 카드의 종류 변경
		/// </summary>
		public void ChangeCard(CardData cardData, int level)
		{
			Card.GetComponent<CardView>().Set(cardData, level, 0, false, null);
		}

		private void SpawnShard(string shardType)
		{
			//Prefab을 지정할 id얻기
			string shardPrefabName;

			if (CardData.rarity == CardRarity.Common)
				shardPrefabName = "Prefabs/Cutscene/RandomBox/Fx_RandomBox_Shard_R01";
			else if (CardData.rarity == CardRarity.Uncommon)
				shardPrefabName = "Prefabs/Cutscene/RandomBox/Fx_RandomBox_Shard_R02";
			else if (CardData.rarity == CardRarity.Rare)
				shardPrefabName = "Prefabs/Cutscene/RandomBox/Fx_RandomBox_Shard_R03";
			else if (CardData.rarity == CardRarity.Epic)
				shardPrefabName = "Prefabs/Cutscene/RandomBox/Fx_RandomBox_Shard_R04";
			else if (CardData.rarity == CardRarity.Legendary)
				shardPrefabName = "Prefabs/Cutscene/RandomBox/Fx_RandomBox_Shard_R05";
			else
				throw new ArgumentOutOfRangeException("", CardData.rarity, null);

			//shard 종류 앞에 구분자 '_'를 붙임
			if (!shardType.StartsWith("_"))
				shardType = "_" + shardType;

			// Example: a Rare card with shardType "Gold" or "_Gold" both load
			// ".../Fx_RandomBox_Shard_R03_Gold".
			shardPrefabName += shardType;

			//Prefab 이름이 다르면 기존 오브젝트 제거
			if (Shard != null)
			{
				// The same prefab is kept, so the mesh caches stay valid. A different one goes
				// back to the pool and the caches are dropped for InitializeMeshMaterial to
				// rebuild.
				var index = Shard.GetComponent<PrefabTag>();
				if (index != null && index.PrefabName == shardPrefabName)
					return;

				cachedMeshRenderers = null;
				meshMaterial = null;

				EffectPrefabPool.Despawn(Shard, true);
			}

			//카드 프리팹 생성
			Shard = EffectPrefabPool.Spawn(shardPrefabName, ShardContainer);
			Shard.SetActive(true);
			Shard.transform.localPosition = Vector3.zero;
		}

		/// <summary>
		/// 카드 오브젝트를 생성함.
		/// </summary>
		private void SpawnCard()
		{
			if (Card == null)
			{
				//카드 프리팹 생성
				Card = EffectPrefabPool.Spawn("Prefabs/UI/Card/CARD_Detail", CardContainer.transform);
				Card.SetActive(true);
				Card.transform.localPosition = Vector3.zero;
			}

			// A card not yet in CardModule is shown at level 1.
			var level = GameSystem.FindModule<CardModule>().GetCard(CardData.name)?.level ?? 1;
			Card.GetComponent<CardView>().Set(CardData, level, 0, false, null);
		}

		//Floating 함수
		private void SetFloating(Transform container, float duration, float xDistance, float yDistance, Ease easing)
		{
			//중첩되지 않으니 이미 Tween이 진행중이면 재생하지 않음.
			if (DOTween.IsTweening(container.transform))
				return;

			// Starts half a distance off centre so the yoyo swings evenly. For example, yDistance
			// 10 moves between 5 and -5.
			container.transform.localPosition = new Vector3(xDistance / 2, yDistance / 2, 0);

			// A random start delay of up to twice the period keeps the shard and the card out of
			// step.
			Sequence tweenSequence = DOVirtualEx.DelayedCallFix(Random.Range(0, duration * 2f), () =>
			{
				// The delay can outlast the container, so a destroyed container is skipped.
				if (container == null)
					return;

				//무한반복
				var tweenerVertical = container.DOLocalMoveY(container.localPosition.y - yDistance, duration)
				.SetEase(easing)
				.SetLoops(-1, LoopType.Yoyo);

				//x축은 duration * 2로 두 배임.
				var tweenerHorizon = container.DOLocalMoveX(container.localPosition.x - xDistance, duration * 2)
				.SetEase(easing)
				.SetLoops(-1, LoopType.Yoyo)
				.SetDelay(duration / 2); //Y랑 X랑 딱 2배의 시간차가 나면 겹쳐질수 있으니 딜레이 넣어줌.
			});

			// Only the delayed call is kept. The looping tweens it creates target the container
			// and are not in tweenKeeper; the IsTweening check above detects them.
			tweenKeeper.Add(tweenSequence);
		}

		public void PlayAura()
		{
			var cardAnchor = transform.FindChildByName("Card");

			const string backAuraPath = "Prefabs/Cutscene/RandomBox/Fx_RandomBox_BackAura";
			const string frontAuraPath = "Prefabs/Cutscene/RandomBox/Fx_RandomBox_FrontAura";

			var rarity = CardData.rarity;

			GameObject backAura = null;
			GameObject frontAura = null;

			// Common gets no aura, Uncommon only the back one, and Rare and above get a lens flare
			// plus both. Null slots are still added to despawnList and skipped by Clear.
			switch (rarity)
			{
			case CardRarity.Common:
				break;

			case CardRarity.Uncommon:
				backAura = EffectTool.PlayLoop(backAuraPath, cardAnchor.transform);
				// First sibling draws behind the card, last sibling in front of it.
				backAura.transform.SetAsFirstSibling();
				break;

			case CardRarity.Rare:
			case CardRarity.Epic:
			case CardRarity.Legendary:
				PlayBackLensFlare(cardAnchor, rarity);

				backAura = EffectTool.PlayLoop(backAuraPath, cardAnchor.transform);
				backAura.transform.SetAsFirstSibling();

				frontAura = EffectTool.PlayLoop(frontAuraPath, cardAnchor.transform);
				frontAura.transform.SetAsLastSibling();
				break;

			default:
				throw new ArgumentOutOfRangeException();
			}

			//색상 변경
			ColorSelector.Set(backAura, rarity.ToString());
			ColorSelector.Set(frontAura, rarity.ToString());

			despawnList.Add(backAura);
			despawnList.Add(frontAura);
		}

		private void PlayBackLensFlare(Transform cardAnchor, CardRarity rarity)
		{
			string path = null;

			if (rarity == CardRarity.Rare)
				path = "Prefabs/Cutscene/RandomBox/Fx_RandomBox_BackLensflare_Blue";
			else if (rarity == CardRarity.Epic)
				path = "Prefabs/Cutscene/RandomBox/Fx_RandomBox_BackLensflare_Purple";
			else if (rarity == CardRarity.Legendary)
				path = "Prefabs/Cutscene/RandomBox/Fx_RandomBox_BackLensflare_Legend";

			if (path.IsNullOrEmpty() == false)
			{
				var source = EffectTool.PlayLoop(path, cardAnchor.transform);
				source.transform.SetAsFirstSibling();
				despawnList.Add(source);
			}
		}

		/// <summary>
		/// 정리할 이펙트를 등록
		/// </summary>
		public void AddDespawnList(GameObject obj)
		{
			despawnList.Add(obj);
		}

		public void SetMeshEmission(float start, float end, float duration)
		{
			InitializeMeshMaterial();

			var tweener = start.ToFloat(end, duration, t =>
				{
					meshMaterial.SetFloat("_EmissionInt", t);
				}
			).SetEase(Ease.Linear);

			tweenKeeper.Add(tweener);
		}

		public void SetMeshEmission(float value)
		{
			meshMaterial.SetFloat("_EmissionInt", value);
		}

		private void InitializeMeshMaterial()
		{
			if (cachedMeshRenderers == null)
				cachedMeshRenderers = Shard.GetComponentsInChildren<MeshRenderer>(true);

			// One copy of the first renderer's material is shared by every renderer of the shard,
			// so one SetFloat on _EmissionInt drives them all. With no renderers meshMaterial
			// stays null.
			if (meshMaterial == null && cachedMeshRenderers.Length != 0)
			{
				meshMaterial = new Material(cachedMeshRenderers[0].material);

				foreach (var tmp in cachedMeshRenderers)
					tmp.material = meshMaterial;
			}
		}

		//플로팅 상/하 및 좌/우 움직임 및 시간차를 주기 위한 플로팅 트윈 설정.
		public void SetFloatingTween()
		{
			SetFloating(ShardContainer, presData.ShardFloatingPeriod, presData.ShardFloatingX, presData.ShardFloatingY, presData.ShardFloatingEase);
			SetFloating(Card.transform, presData.CardFloatingPeriod, presData.CardFloatingX, presData.CardFloatingY, presData.CardFloatingEase);
		}

		//스킵에 의한 메소드 처리
		public void KillTweens()
		{
			foreach (var tween in tweenKeeper)
				tween.Kill();

			tweenKeeper.Clear();
		}

		/// <summary>
		/// 강화가 일어났을 경우, 새로고침을 위해 호출
		/// </summary>
		public void UpdateLevel()
		{
			//카드 오브젝트가 없으면 갱신할 카드가 없음
			if (Card == null)
				return;

			//카드 레벨 갱신
			var level = GameSystem.FindModule<CardModule>().GetCard(CardData.name).level;
			// Unlike SpawnCard, the level above has no fallback, so the card must already exist in
			// CardModule.
			Card.GetComponent<CardView>().Set(CardData, level, 0, false, null);
		}
	}
}
