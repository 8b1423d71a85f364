/*
 * Shows one character in a duel slot and stores the values that other code sets and reads: card,
 * ownership, HP, attack, synergy and the combat preview. Initialize runs first so the figure and
 * gradient are prepared. PlayAppearance or PlayAppearanceBlitz then turns the object on and shows
 * the image, and PlayDisappearance hides it again. Objects attached during play are registered
 * with AddDespawnObject or AddDestroyObject and released in OnDestroy. The figure component is
 * optional, and every visual step is skipped when it is missing.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using DG.Tweening;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
	/// <summary>
	/// 対戦画面のスロットに置かれるキャラクター表示（EvtaRel.Duel.Character のビュー）
	/// </summary>
	public partial class Character : MonoBehaviour
	{
		#region SubClass
		public enum GradientType
		{
			None,
			Enemy,
			Attackable,
			Unreachable,
			Exhausted,
		}
		#endregion

		[SceneObject("./Figure")]
		[HideInInspector]
		public Transform FigureTransform;

		[SceneObject("./Figure/Image")]
		[HideInInspector]
		public Transform FigureImageTransform;

		[SceneObject("./Billboard")]
		[HideInInspector]
		public Transform BillboardTransform;

		public EvtaRel.CardDesc Card { get; set; }

		/// <summary>
		/// 置かれているスロット（Slot.Link / Unlink が設定する）
		/// </summary>
		public Slot Slot { get; set; }

		public bool IsSelected { get; private set; }

		public void TurnOnSelectedGlow()
		{
			IsSelected = true;
		}

		public void TurnOffSelectedGlow()
		{
			IsSelected = false;
		}

		public void DisableCombatInfo()
		{
			// 戦闘予測（攻撃力・HP の変化）の表示を消す
			CombatInfo = null;
			HasBattleLineAfterCombat = false;
			BattleLineDamageBonus = 0;
		}

		public void PlayDisappearance(bool playPresentation)
		{
			IsSelected = false;
			IsAppear = false;
			// Clearing IsSelected and IsAppear before deactivating means a hidden character never
			// reports itself as selected or appearing.
			gameObject.SetActive(false);
		}

		[SceneObject("./CharacterCenter")]
		[HideInInspector]
		public Transform CharacterCenterTransform;

		CharacterFigure figure;
		CharacterGradient gradient;
		readonly List<GameObject> despawnObjects = new List<GameObject>();
		readonly List<GameObject> destroyObjects = new List<GameObject>();

		public CharacterFigure Figure
		{
			// Looks up the component on first access and keeps it in the field for later reads.
			get { return figure ?? (figure = GetComponent<CharacterFigure>()); }
		}

		public CharacterGradient Gradient
		{
			get { return gradient ?? (gradient = GetComponent<CharacterGradient>()); }
		}

		public EvtaRel.Duel.RecruitOption Option { get; set; }

		public bool IsMine { get; private set; }

		public bool IsGaugeUIDisabled { get; private set; }

		public int Hp { get; private set; }

		public int MaxHp { get; private set; }

		public int Atk { get; private set; }

		public bool IsStandby { get; private set; }

		public bool IsAttackReady { get; private set; }

		/// <summary> 켜진 시너지의 팀 (없으면 null) 과 단계 </summary>
		public string SynergyTeam { get; private set; }

		public int SynergyLevel { get; private set; }

		public int PowerBonus { get; private set; }

		public int LifeBonus { get; private set; }

		public void Initialize(EvtaRel.CardDesc card, CharacterAppear appearData, bool isMine, bool useFigureMask, bool disableCharacterGaugeUI)
		{
			Card = card;
			IsMine = isMine;
			IsGaugeUIDisabled = disableCharacterGaugeUI;

			if (Figure != null)
			{
				// appearData must be non-null whenever a figure exists, since its ImageScale and
				// FigureRectPosition size and place the image.
				Figure.Initialize(card.Name, appearData.ImageScale, appearData.FigureRectPosition);
				if (useFigureMask)
					Figure.ApplyMask();
				// The gradient is set up only inside the figure branch because it is bound to the
				// figure's image.
				if (Gradient != null)
					Gradient.Initialize(Figure.Image);
			}
		}

		public void PlayAppearance(CharacterAppear appearData, bool playSound)
		{
			IsAppear = true;
			gameObject.SetActive(true);
			if (Figure != null)
			{
				var image = Figure.Image;
				image.SetActive(true);
				// Tweens the image's fillAmount to 1 over appearData.Duration, starting after
				// appearData.Delay and using its SweepEase. For example, a Delay of 0.2 and a
				// Duration of 0.5 finish the sweep 0.7 seconds after the call. The tween is added
				// to Holder.
				Holder.Add(DOTween.To(() => image.fillAmount, value => image.fillAmount = value, 1f, appearData.Duration).SetEase(appearData.SweepEase).SetDelay(appearData.Delay));
				Figure.StartIdleAnimation();
			}
		}

		public void PlayAppearanceBlitz(CharacterAppear appearData, bool playSound)
		{
			// 블리츠는 스윕 없이 바로 나타난다
			IsAppear = true;
			gameObject.SetActive(true);
			if (Figure != null)
			{
				Figure.Image.SetActive(true);
				// Setting fillAmount straight to 1 skips the sweep that PlayAppearance tweens.
				Figure.Image.fillAmount = 1f;
				Figure.StartIdleAnimation();
			}
		}

		public int GetHp()
		{
			return Hp;
		}

		public int GetAtk()
		{
			return Atk;
		}

		/// <summary> 나타나는 연출을 시작한 뒤부터 사라질 때까지 true </summary>
		public bool IsAppear { get; private set; }

		/// <summary> 이 캐릭터를 공격했을 때의 예측 (끌고 있는 동안). DisableCombatInfo 가 지운다 </summary>
		public EvtaRel.Duel.CombatSimulationResult CombatInfo { get; private set; }

		public bool HasBattleLineAfterCombat { get; private set; }

		public int BattleLineDamageBonus { get; private set; }

		public void SetCombatInfo(EvtaRel.Duel.CombatSimulationResult combatInfo, bool hasBattleLine, int damageBonus)
		{
			CombatInfo = combatInfo;
			HasBattleLineAfterCombat = hasBattleLine;
			BattleLineDamageBonus = damageBonus;
		}

		public void SetHP(int hp)
		{
			Hp = hp;
		}

		public void SetHPMax(int hp)
		{
			MaxHp = hp;
		}

		public void SetATK(int atk)
		{
			Atk = atk;
		}

		public void SetStandbyMark(bool isSet)
		{
			IsStandby = isSet;
		}

		public void SetAttackReadyFireEffect()
		{
			IsAttackReady = true;
		}

		public void PlayDamaged(CharacterHitData hitData, int damage)
		{
			if (Figure == null)
				return;

			// The shake and the damaged colour blink both use hitData.Duration, so they end
			// together.
			Holder.Add(Figure.RequestShake(hitData.Duration, hitData.ShakeStrength, hitData.ShakeVibrato));
			Holder.Add(Figure.CreateDamagedColorBlink(hitData.Duration));
		}

		public void ShowSynergyBonus(int powerBonus, int lifeBonus)
		{
			PowerBonus = powerBonus;
			LifeBonus = lifeBonus;
		}

		public void SetSynergy(bool isMine, string collectionTeam)
		{
			SynergyTeam = collectionTeam;
		}

		public void IncreaseSynergy()
		{
			SynergyLevel++;
		}

		public void DecreaseSynergy()
		{
			// The level never goes below 0: calling this at 0 leaves 0, and calling it at 2 gives
			// 1.
			if (SynergyLevel > 0)
				SynergyLevel--;
		}

		public void TurnOffSynergy()
		{
			SynergyTeam = null;
			SynergyLevel = 0;
		}

		/// <summary> 캐릭터가 사라질 때 풀에 돌려줄 오브젝트 </summary>
		public void AddDespawnObject(GameObject obj)
		{
			despawnObjects.Add(obj);
		}

		/// <summary> 캐릭터가 사라질 때 파괴할 오브젝트 </summary>
		public void AddDestroyObject(GameObject obj)
		{
			destroyObjects.Add(obj);
		}

		void OnDestroy()
		{
			// Pooled objects go back to EffectPrefabPool and the rest are destroyed. The null
			// checks skip entries that Unity already destroyed elsewhere, and clearing both lists
			// drops the remaining references.
			foreach (var obj in despawnObjects)
			{
				if (obj != null)
					EffectPrefabPool.Despawn(obj);
			}
			foreach (var obj in destroyObjects)
			{
				if (obj != null)
					Destroy(obj);
			}
			despawnObjects.Clear();
			destroyObjects.Clear();
		}
	}
}
