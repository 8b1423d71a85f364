/*
 * Builds the timed visual scripts for individual skill triggers in the duel scene. Each
 * constructor derives from TriggerShotBase or CombatTriggerShotBase and adds blinks, prefabs,
 * shakes, cut-ins and message objects to the inherited messages timeline, at offsets read from the
 * trigger's Timing table. It then advances the inherited duration so the caller knows how long the
 * shot lasts. Some shots splice in another shot or game executions through Merge. Several prefabs
 * only call Resume on their PlayableDirectorHelper when a later message matches a one-time handler
 * registered on DynamicHandler. The message classes declared here carry the data those handlers
 * and other presentation code receive.
 */
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using DG.Tweening;
using IxmeZa;
using UnityEngine;
using UnityEngine.Events;
using ClientMV.Data;
using ClientMV.Presentation;
using Object = UnityEngine.Object;
using System;


namespace ClientMV.DuelScene
{
	// ENG-4500 ヴィシャンティスの全能スキルビジュアル
	public class VishantisOmnipotenceTriggerShot : TriggerShotBase
	{
		/// <summary>
		/// Only trigger.Duration is added to duration, so the front loop prefab is left running
		/// after this shot ends and is resumed only by the turn-end handler below.
		/// </summary>
		public VishantisOmnipotenceTriggerShot(TriggerPresentationData trigger, List<Slot> recruitCandidates) : base(trigger)
		{
			TriggerMessage.PlayPrefabUI(messages, Timing["FrontBeginStartTime"], Prefab["FrontBegin"], EffectUIPosition.FrontLayer);
			TriggerMessage.PlayPrefabUI(messages, Timing["FrontLoopStartTime"], Prefab["FrontLoop"], EffectUIPosition.Root, null,
				obj =>
				{
					var helper = obj.GetComponent<PlayableDirectorHelper>();
					// The handler is registered inside the spawn callback, so it exists only once
					// the loop prefab has been created. The first SetPhaseMessage whose PhaseToSet
					// is TurnEndPhase resumes that prefab's director, and the handler is then
					// spent.
					DynamicHandler.SetOneTimeHandler<SetPhaseMessage>(
						message => message.PhaseToSet == Phase.TurnEndPhase,
						message => { helper.Resume(); }
					);
				});

			// The begin prefab is played on every recruit candidate at the same offset, and the
			// custom message carrying the same list follows at the loop start time.
			TriggerMessage.PlayPrefab(messages, Timing["SlotBeginStartTime"], recruitCandidates, Prefab["SlotBegin"]);
			TriggerMessage.CreateCustomMessage<VishantisOmnipotenceTriggerMessage>(messages, Timing["SlotLoopStartTime"], trigger, null, recruitCandidates);
			duration += trigger.Duration;
		}
	}
	
	// ENG-4500 アレスの攻撃力調整スキルビジュアル
	public class AresAdjustAttackTriggerShot : TriggerShotBase
	{
		/// <summary>
		/// The blink is scheduled at the starting duration before the branch. A positive
		/// adjAtkValue plays the buff set, while zero or a negative value plays the debuff. For
		/// example, adjAtkValue 0 takes the else branch.
		/// </summary>
		public AresAdjustAttackTriggerShot(TriggerPresentationData trigger, Slot from, int adjAtkValue) : base(trigger)
		{
			TriggerMessage.PlayBlink(messages, duration, trigger, from);

			if (adjAtkValue > 0)
			{
				TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"], from, Prefab["BuffSlot"]);
				// Both buff prefabs share BuffStartTime. This one is retextured with the source
				// character's main texture through the "billboard" target.
				TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"], from, Prefab["Buff"],
					(obj => { MainTextureTargetContainer.Apply(obj, from.Character, "billboard"); }));
				TriggerMessage.PlayShake(messages, Timing["ShakeStartTime"], from, Timing["ShakeDuration"],
					Timing["ShakeStrength"], Timing["ShakeVibrato"]);
				duration += trigger.Duration;
			}
			else
			{
				// In the debuff branch, duration grows by DebuffStartTime instead of
				// trigger.Duration, and the debuff prefab starts at that new value. So the shot
				// ends exactly when the debuff appears.
				duration += Timing["DebuffStartTime"];
				TriggerMessage.PlayPrefab(messages, duration, from, Prefab["Debuff"]);
			}
		}
	}

	// ENG-5401 栄光の鐵槌鋼拳スキルビジュアル
	public class MassiveEarthquakeDamageTriggerMessage : TriggerPresentationMessageBase { }
	public class MassiveEarthquakeDamageTriggerShot : TriggerShotBase
	{
		public MassiveEarthquakeDamageTriggerShot(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
		{
			// The blink is given null as the source, so only the target slots blink.
			TriggerMessage.PlayBlink(messages, duration, trigger, null, targets);
			TriggerMessage.CreateCustomMessage<MassiveEarthquakeDamageTriggerMessage>(messages,
				Timing["EffectStartTime"], trigger, null, targets);
			duration += trigger.Duration;
		}
	}
	
	// ENG-5401 栄光の鐵槌鋼拳スキルビジュアル
	public class MassiveEarthquakeMoveTriggerShot : TriggerShotBase
	{
		/// <summary>
		/// This shot only publishes the target count at the current duration and never advances
		/// duration itself.
		/// </summary>
		public MassiveEarthquakeMoveTriggerShot(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
		{
			// 拡張登場のキャラ数をセット
			messages.Add(duration, new MassiveEarthquakeRegisterTargetCount { Count = targets.Count });
		}
	}

	// プラネットサンダーブレード：リソース破壊スキルビジュアル
	public class CosmicExplosionDestroyResourceTriggerMessage : TriggerPresentationMessageBase { }
	public class CosmicExplosionDestroyResourceTriggerShot : TriggerShotBase
	{
		/// <summary>
		/// The custom message is queued before duration moves, so it starts at the shot's
		/// beginning.
		/// </summary>
		public CosmicExplosionDestroyResourceTriggerShot(TriggerPresentationData trigger, List<Slot> targets, EvtaRel.Duel.Duel duel, List<IExecution> executions) : base(trigger)
		{
			TriggerMessage.CreateCustomMessage<CosmicExplosionDestroyResourceTriggerMessage>(messages, duration, trigger, null, targets);
			duration += Timing["DestroyStartTime"];
			
			// リソースのMoveCharacterに合わせてタイミングを調整する
			foreach (var execution in executions)
			{
				// Merge returns the end time of the merged execution, and that value becomes the
				// start point for the next one. The executions therefore play one after another.
				// For example, with DestroyStartTime 0.5 and two executions lasting 0.3 each, the
				// last one ends at 1.1 past the starting duration.
				duration = Merge(execution, duel, duration);
			}
			
			// The caller's list is emptied after this shot has merged every entry in it.
			executions.Clear();
			// trigger.Duration is added after the last merged execution, not from the shot's
			// start.
			duration += trigger.Duration;
		}
	}
	
	// プラネットサンダーブレード：リーダーダメージスキルスキルビジュアル
	public class CosmicExplosionLeaderDamageTriggerMessage : PresentationMessageBase
	{
		/// <summary>
		/// Receivers of this message get the trigger, the leader targets and the stack count that
		/// picks the hit-count key.
		/// </summary>
		public TriggerPresentationData Trigger;
		public List<Leader> Targets;
		public int StackCount;
	}
	
	public class CosmicExplosionLeaderDamageTriggerShot : TriggerShotBase
	{
		public CosmicExplosionLeaderDamageTriggerShot(TriggerPresentationData trigger, List<Leader> targets, int stackCount) : base(trigger)
		{
			messages.Add(duration, new CosmicExplosionLeaderDamageTriggerMessage { Trigger = trigger, Targets = targets, StackCount = stackCount });
			// The Timing key is built from stackCount. For example, stackCount 3 reads
			// "HitCount3"; with HitInterval 0.2 and HitCount3 5, leader damage starts 1.0 after
			// the message.
			duration += Timing["HitInterval"] * Timing["HitCount" + stackCount];
			TriggerMessage.PlayDamagedLeader(messages, duration, targets, null);
		}
	}
	
	// ENG-4494;ENG-5366
	public class JointAerialStrikeTriggerMessage : PresentationMessageBase
	{
		/// <summary>
		/// Targets and Trigger are filled by the shot below.
		/// </summary>
		public List<Slot> Targets;
		public TriggerPresentationData Trigger;
		public ProjectileType Type;
	}

	public class JointAerialStrikeTriggerShot : TriggerShotBase
	{
		/// <summary>
		/// The side cut-in receives the character name, the first/second flag and whose
		/// presentation this is. The firing message is queued at its own absolute FireStartTime.
		/// </summary>
		public JointAerialStrikeTriggerShot(TriggerPresentationData trigger, List<Slot> targets, bool isMyPresentation, bool isFirst, string characterName) : base(trigger)
		{
			TriggerMessage.PlayBlink(messages, duration, trigger, null, targets);
			TriggerMessage.PlaySideCutIn(messages, Timing["CutInStartTime"], characterName, isFirst, isMyPresentation);

			/* ここからシューティングビジュアル */
			messages.Add(Timing["FireStartTime"], new JointAerialStrikeTriggerMessage
			{
				Targets = targets,
				Trigger = trigger,
			});

			// The firing message sets Targets and Trigger only, so Type keeps its default value.
			duration += trigger.Duration;
		}
	}

	// ENG-5404 ロニンの粉砕スキルビジュアル
	/// <summary>
	/// ビジュアル
	///	1.ターゲットにブリンク
	///	2.演出エリアに発射エフェクトを再生
	///	3.ターゲットに向かって攻撃プレハブを再生 & 着弾時にダメージ
	/// </summary>
	public class RonanUltimateCrossDamageTriggerShot : TriggerShotBase
	{
		/// <summary>
		/// The hit effect and the damage reaction use separate timing keys, so the visual hit and
		/// the damage can be offset from each other.
		/// </summary>
		public RonanUltimateCrossDamageTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
		{
			TriggerMessage.PlayBlink(messages, duration, trigger, from, targets);
			TriggerMessage.PlayPrefabAt(messages, Timing["EffectStartTime"], from, Prefab["Start"], Prefab["Pivot"]);

			TriggerMessage.PlayPrefab(messages, Timing["HitEffectStartTime"], targets, Prefab["Hit"]);
			TriggerMessage.PlayDamaged(messages, Timing["HitStartTime"], targets, trigger.HitData);

			duration += trigger.Duration;
		}
	}

	// ENG-5403 キャラクター移動スキルビジュアル
	public class GridMoveCharacterTriggerShot : TriggerShotBase
	{
		/// <summary>
		/// The blink is of the Effect type, and the slot and target effects use separate timing
		/// keys.
		/// </summary>
		public GridMoveCharacterTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, MoveCharacter moveCharacter, EvtaRel.Duel.Duel duel) : base(trigger)
		{
			// コンペンセーターは複数キャラを指定できるが、成約上シングルしか指定してない
			TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Effect);

			// 場に移動エフェクト
			TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"],
				from, Prefab["Start"]);

			// 対象に移動エフェクト
			TriggerMessage.PlayPrefab(messages, Timing["TargetEffectStartTime"],
				targets, Prefab["TargetStart"]);

			// The move is built as its own shot with the MoveDuration and MoveEasing values from
			// this trigger, and is then merged so that it starts at MoveStartTime.
			var shot = new MoveCharacterTriggerShot(moveCharacter, duel, Timing["MoveDuration"], Easing["MoveEasing"]);
			Merge(shot, Timing["MoveStartTime"]);

			duration += trigger.Duration;
		}
	}

	// ENG-5416 オブリビオンのバフ付与スキルビジュアル
	public class OblivionBuffTargetsTriggerShot : TriggerShotBase
	{
		/// <summary>
		/// The groggy animation on the source is added only when the trigger type is KnockOut.
		/// </summary>
		public OblivionBuffTargetsTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, TriggerType type) : base(trigger)
		{
			if (type == TriggerType.KnockOut)
			{
				TriggerMessage.PlayGroggy(messages, duration, trigger, from);
			}

			// When the source is also a target, null is passed as the source, so that slot reaches
			// PlayBlink only once.
			TriggerMessage.PlayBlink(messages, duration, trigger, targets.Contains(from) ? null : from, targets, TargetBlinkType.Effect);

			TriggerMessage.PlayPrefabAt(messages, Timing["EffectStartTime"],
				from, Prefab["Start"], Prefab["Pivot"]);
			TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"],
				targets, Prefab["BuffSlot"]);
			TriggerMessage.PlayPrefab(messages, Timing["BuffStartTime"],
				targets, Prefab["Buff"], (slot, obj) => { MainTextureTargetContainer.Apply(obj, slot.Character, "billboard"); });

			TriggerMessage.PlayShake(messages, Timing["ShakeStartTime"], targets, Timing["ShakeDuration"], Timing["ShakeStrength"], Timing["ShakeVibrato"]);

			duration += trigger.Duration;
		}
	}
	
	// ENG-5415 メフィストのバフ付与スキルビジュアル
	public class MephistoSelfBuffTriggerShot : TriggerShotBase
	{
		/// <summary>
		/// Both the blink and the buff prefab are on the source slot only.
		/// </summary>
		public MephistoSelfBuffTriggerShot(TriggerPresentationData trigger, Slot from) : base(trigger)
		{
			// 自分にブリンク
			TriggerMessage.PlayBlink(messages, duration, trigger, from);

			// 自身にバフエフェクト
			TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], from, Prefab["Buff"]);

			duration += trigger.Duration;
		}
	}

	/// <summary>
	/// ENG-5426; ENG-3689 ロックジョーの攻撃時アビリティ1
	/// </summary>
	public class LockjawMoveCharacterTriggerMessage : TriggerPresentationMessageBase { }
	
	// ENG-5426; ENG-3689 ロックジョーの攻撃時アビリティ1
	public class LockjawMoveCharacterTriggerShot : TriggerShotBase
	{
		public LockjawMoveCharacterTriggerShot(TriggerPresentationData trigger, Slot from, MoveCharacter moveCharacter, EvtaRel.Duel.Duel duel) : base(trigger)
		{
			// 自分にブリンク
			TriggerMessage.PlayBlink(messages, duration, trigger, from);

			// The custom message carries the source slot and no targets.
			TriggerMessage.CreateCustomMessage<LockjawMoveCharacterTriggerMessage>(messages, Timing["EffectStartTime"], trigger, from);

			// 前転プレハブ再生開始
			Merge(new MoveCharacterImmediatelyShot(moveCharacter, duel), Timing["MoveStartTime"]);

			duration += trigger.Duration;
		}
	}
	
	// ENG-5425 レッドハルクの能力
	public class RedHulkMoveCharacterTriggerMessage: TriggerPresentationMessageBase
	{
		/// <summary>
		/// The slot the character moves to is passed alongside the source and the targets.
		/// </summary>
		public Slot MoveTarget;
	}
	
	public class RedHulkMoveCharacterTriggerShot : TriggerShotBase
	{
		/// <summary>
		/// The custom message is queued at the shot's start and carries both the target list and
		/// the separate move destination.
		/// </summary>
		public RedHulkMoveCharacterTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, MoveCharacter moveCharacter, EvtaRel.Duel.Duel duel, Slot moveTarget) : base(trigger)
		{
			TriggerMessage.PlayBlink(messages, duration, trigger, from);
			
			messages.Add(duration, new RedHulkMoveCharacterTriggerMessage
			{
				Trigger = trigger,
				From = from,
				Targets = targets,
				MoveTarget = moveTarget
			});
			
			// ダウンディレイ後のCommandを待ってから前転ハレハブを再生する
			Merge(new MoveCharacterImmediatelyShot(moveCharacter, duel), Timing["TargetDownStartTime"] + Timing["DownDuration"]);
			
			duration += trigger.Duration;
		}
	}

	// ENG-5411 ブラスターの鷹の目スキルビジュアル
	public class BlasterSharpshootingEventTriggerMessage : TriggerPresentationMessageBase { }
	/// <summary>
	/// The cross prefab on the targets comes first, at CrossBarStartTime, and the custom firing
	/// message follows at FireStartTime.
	/// </summary>
	public class BlasterSharpshootingEventTriggerShot : TriggerShotBase
	{
		public BlasterSharpshootingEventTriggerShot(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
		{
			TriggerMessage.PlayBlink(messages, duration, trigger, null, targets);
			TriggerMessage.PlayPrefab(messages, Timing["CrossBarStartTime"], targets, Prefab["Cross"]);
			
			TriggerMessage.CreateCustomMessage<BlasterSharpshootingEventTriggerMessage>(messages, Timing["FireStartTime"], trigger, null, targets);
			
			duration += trigger.Duration;
		}
	}

	// ENG-5414 ロケットラクーンのスキルビジュアル
	public class RocketRaccoonDamageTargetsTriggerShot : CombatTriggerShotBase
	{
		/// <summary>
		/// Two scan prefabs start together on the life gauge UI, one for Player1 and one for
		/// Player2. Duration is advanced only to FireStartTime, not by trigger.Duration.
		/// </summary>
		public RocketRaccoonDamageTargetsTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger, from, targets)
		{
			TriggerMessage.PlayBlink(messages, duration, trigger, from, targets);
			TriggerMessage.PlayPrefabUI(messages, Timing["ScanStartTime"], Prefab["MyScan"], EffectUIPosition.LifeGauge, EvtaRel.PlayerNo.Player1);
			TriggerMessage.PlayPrefabUI(messages, Timing["ScanStartTime"], Prefab["OppScan"], EffectUIPosition.LifeGauge, EvtaRel.PlayerNo.Player2);
			duration += Timing["FireStartTime"];
		}

		/// <summary>
		/// Selects the leader variant of the combat data for the combat base class.
		/// </summary>
		protected override CombatPresentationData GetCombatPresentationData()
		{
			return GetData(CombatDataType.Leader);
		}
	}
	// ENG-5410 ラジオアクティブマンのスキルビジュアル
	public class RadioActiveManDamageTargetsTriggerShot : TriggerShotBase
	{
		public RadioActiveManDamageTargetsTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
		{
			TriggerMessage.PlayBlink(messages, duration, trigger, from, targets);
			// The start prefab plays on the source at the Pivot given by this trigger's Prefab
			// table.
			TriggerMessage.PlayPrefabAt(messages, Timing["EffectStartTime"], from, Prefab["Start"], Prefab["Pivot"]);

			// 対象に弾が当たるエフェクト
			var fireTime = Timing["FireStartTime"];
			var projectileData = trigger.ProjectileData;
			foreach (var slot in targets)
			{
				// targetSlot is the per-iteration local captured by the arrival callback below.
				var targetSlot = slot;
				TriggerMessage.FireTriggerProjectile(messages, fireTime,
					from, targetSlot, projectileData,
					Prefab["Pivot"], null, (startPos, endPos) =>
					{
						// 演出エリアからこのスロットに届いた時点で発生
						TriggerMessage.Module.PlayDamaged(targetSlot.Character, trigger.HitData, Prefab["Hit"]);
					});

				// Each later target fires one FireInterval after the previous one.
				fireTime += Timing["FireInterval"];
			}

			// The extra term covers the stagger of the last projectile. For example, 3 targets
			// with FireInterval 0.1 add 0.2 to trigger.Duration.
			duration += trigger.Duration + Timing["FireInterval"] * (targets.Count - 1);
		}
	}

	/// <summary>
	/// ENG-5424; ENG-3672 モーガン・ルフェイのスキルビジュアル
	/// </summary>
	public class MorganLeFayDrawCardTriggerShot : TriggerShotBase
	{
		/// <summary>
		/// When isKnockOut is true, the groggy animation plays first at the same start time as the
		/// blink.
		/// </summary>
		public MorganLeFayDrawCardTriggerShot(TriggerPresentationData trigger, Slot from, PlayerNo playerNo, bool isKnockOut) : base(trigger)
		{
			if (isKnockOut)
			{
				TriggerMessage.PlayGroggy(messages, duration, trigger, from);
			}
			
			TriggerMessage.PlayBlink(messages, duration, trigger, from);
			
			// ライブラリから登場
			TriggerMessage.PlayPrefabUI(messages, Timing["LibraryEffectStartTime"],
				Prefab["Card"], EffectUIPosition.CardStack, playerNo);
				
			// Handにプレハブ再生
			TriggerMessage.PlayPrefabAt(messages, Timing["HandEffectStartTime"], from, Prefab["Start"], Prefab["Pivot"]);

			duration += trigger.Duration;
		}
	}

	public class SentryBlockActionCard : TriggerShotBase
	{
		/// <summary>
		/// The glow prefab resumes only when DynamicHandler invokes the callback registered for
		/// this conditionId and cardId.
		/// </summary>
		public SentryBlockActionCard(TriggerPresentationData trigger, Slot from, int cardId, int conditionId) : base(trigger)
		{
			TriggerMessage.PlayBlink(messages, duration, trigger, from);
			TriggerMessage.PlayPrefab(messages, Timing["EdgeStartTime"], from, Prefab["Edge"],
				obj => { MainTextureTargetContainer.Apply(obj, from.Character, "billboard"); });
			TriggerMessage.PlayPrefab(messages, Timing["GlowStartTime"], from, Prefab["Glow"],
				obj =>
				{
					MainTextureTargetContainer.Apply(obj, from.Character, "billboard");
					DynamicHandler.SetCharacterCondition(conditionId, cardId, () =>
					{
						// The director helper is looked up when the callback runs, using the glow
						// object captured at spawn.
						var h = obj.GetComponent<PlayableDirectorHelper>();
						h.Resume();
					});
				});
			duration += trigger.Duration;
		}
	}

	// ENG-5432 ブラック・ウィドウ☆グレイのアビリティ1
	public class BlackWidowGrayTriggerMessage : TriggerPresentationMessageBase { }
	public class BlackWidowGrayDamageTarget : TriggerShotBase
	{
		public BlackWidowGrayDamageTarget(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
		{
			TriggerMessage.PlayBlink(messages, duration, trigger, from, targets);
			TriggerMessage.CreateCustomMessage<BlackWidowGrayTriggerMessage>(messages,
				duration, trigger, from, targets);
			
			duration += trigger.Duration;
		}
	}

	// ENG-5435 ロニンのアタック終了時アビリティ
	public class RoninEndGameTriggerCombatShot : CombatTriggerShotBase
	{
		/// <summary>
		/// The red blink flag is forwarded to the combat base class, and a separate plain blink is
		/// played on the source.
		/// </summary>
		public RoninEndGameTriggerCombatShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, bool playRedBlink = true) : base(trigger, from, targets, playRedBlink)
		{
			TriggerMessage.PlayBlink(messages, duration, trigger, from);
			TriggerMessage.PlayPrefab(messages, Timing["BlackOverlayStartTime"], from, Prefab["Overlay"], (obj) =>
				{
					MainTextureTargetContainer.Apply(obj, from.Character, "billboard");
					var helper = obj.GetComponent<PlayableDirectorHelper>();
					// The overlay resumes after BlackOverlayDuration, counted from when the prefab
					// spawns rather than from the shot's start.
					DOVirtualEx.DelayedCallFix(Timing["BlackOverlayDuration"], () => { helper.Resume(); }, false);
				});
			// Duration covers only the time up to the attack.
			duration += Timing["AttackStartTime"];
		}

		protected override CombatPresentationData GetCombatPresentationData()
		{
			return GetData(CombatDataType.Character);
		}

		/// <summary>
		/// The duration computed by base.Build is discarded, and trigger.Duration is always
		/// reported instead.
		/// </summary>
		public override float Build()
		{
			base.Build();
			return Trigger.Duration;
		}
	}
	
	// ENG-5430 バッキーのアビリティ1
	public class BuckyBarnsAddConditionTriggerShot : TriggerShotBase
	{
		/// <summary>
		/// Duration grows by AddDuration, not trigger.Duration. The front and rear prefabs are left
		/// waiting for a deactivate message.
		/// </summary>
		public BuckyBarnsAddConditionTriggerShot(TriggerPresentationData trigger, Slot from, int cardId, int conditionId) : base(trigger)
		{
			TriggerMessage.PlayBlink(messages, duration, trigger, from);
			TriggerMessage.PlayPrefab(messages, Timing["ScanStartTime"], from, Prefab["ScanUp"],
			 obj => { MainTextureTargetContainer.Apply(obj, from.Character, "billboard"); });

			 TriggerMessage.PlayPrefab(messages, Timing["FrontStartTime"], from, Prefab["Front"],
			  obj =>
			  {
				  var helper = obj.GetComponent<PlayableDirectorHelper>();
				  // The handler resumes the front prefab only for a deactivate message whose card
				  // and condition IDs both match this shot's.
				  DynamicHandler.SetOneTimeHandler<BuckyBarnsDeactivateMessage>(
					  message => message.CardID == cardId && message.ConditionID == conditionId,
					  message =>
					  {
						  helper.Resume();
					  }
				  );
			  });
			  TriggerMessage.PlayPrefab(messages, Timing["RearStartTime"], from, Prefab["Rear"],
			  obj =>
			  {
				  // Moves the rear prefab to the first position among its siblings, ahead of the
				  // front prefab.
				  obj.transform.SetAsFirstSibling();
				  var helper = obj.GetComponent<PlayableDirectorHelper>();
				  // The rear prefab registers its own one-time handler with the same filter, so
				  // one matching message resumes both prefabs.
				  DynamicHandler.SetOneTimeHandler<BuckyBarnsDeactivateMessage>(
					  message => message.CardID == cardId && message.ConditionID == conditionId,
					  message =>
					  {
						  helper.Resume();
					  }
				  );
			  });
			duration += Timing["AddDuration"];
		}
	}

	public class BuckyBarnsDeactivateMessage : PresentationMessageBase
	{
		/// <summary>
		/// These IDs must equal the ones given to the add shot, or its handlers ignore the message.
		/// </summary>
		public int ConditionID;
		public int CardID;
	}

	public class BuckyBarnsDeactiveConditionTriggerShot : TriggerShotBase
	{
		/// <summary>
		/// Sends the deactivate message at FadeEffectStartTime, and that message resumes the front
		/// and rear prefabs left by the add shot.
		/// </summary>
		public BuckyBarnsDeactiveConditionTriggerShot(TriggerPresentationData trigger, Slot from, int cardId, int conditionId) : base(trigger)
		{
			TriggerMessage.PlayPrefab(messages, Timing["ScanDownStartTime"], from, Prefab["ScanDown"],
			obj => { MainTextureTargetContainer.Apply(obj, from.Character, "billboard"); });
			messages.Add(Timing["FadeEffectStartTime"],
				new BuckyBarnsDeactivateMessage { CardID = cardId, ConditionID = conditionId }
			);
			duration += Timing["DeactiveDuration"];
		}
	}

	public class BuckyBarnsActiveConditionTriggerShot : TriggerShotBase
	{
		/// <summary>
		/// Plays only the blink and the edge prefab. Duration grows by ActiveDuration.
		/// </summary>
		public BuckyBarnsActiveConditionTriggerShot(TriggerPresentationData trigger, Slot from) : base(trigger)
		{
			TriggerMessage.PlayBlink(messages, duration, trigger, from);
			TriggerMessage.PlayPrefab(messages, Timing["EdgeStartTime"], from, Prefab["Edge"],
				obj => { MainTextureTargetContainer.Apply(obj, from.Character, "billboard"); });
			duration += Timing["ActiveDuration"];
		}
	}

	// ENG-5434 アントマンのアビリティ１
	// 拡大、縮小シーンの開始から終了までの再生制御はコマンドの依存関係から
	// EvtaRelで行う必要がある。presentationはEvtaRelに依存しなので、
	// p13nからの再生制御によって同期を取らせる
	public class AntManEndGameRegisterTimelineMessage : PresentationMessageBase
	{
		/// <summary>
		/// CardID links this registration to a later play message for the same card.
		/// </summary>
		public int CardID;
		public TriggerPresentationData Trigger;
		public Slot From;
	}

	public class AntManEndGamePlayTimelineMessage : PresentationMessageBase
	{
		/// <summary>
		/// Carries only the card ID, so it refers to a timeline registered earlier for that card.
		/// </summary>
		public int CardID;
	}

	public class AntManEndGameScaleUpTriggerShot : TriggerShotBase
	{
		/// <summary>
		/// isStart chooses which of the two messages is sent. Both go out at EffectStartTime and
		/// are keyed by cardID.
		/// </summary>
		public AntManEndGameScaleUpTriggerShot(TriggerPresentationData trigger, Slot from, int cardID, bool isStart) : base(trigger)
		{
			TriggerMessage.PlayBlink(messages, duration, trigger, from);
			if (isStart)
			{
				messages.Add(Timing["EffectStartTime"], new AntManEndGameRegisterTimelineMessage { CardID = cardID, Trigger = trigger, From = from });
			}
			else
			{
				messages.Add(Timing["EffectStartTime"], new AntManEndGamePlayTimelineMessage { CardID = cardID });
			}
			duration += trigger.Duration;
		}
	}
}
