/*
 * Drives the duel battlefield's view: the two leaders, each player's card stack and library, and
 * the slots, each of which links to at most one Character or Notice. Initialize must run before
 * anything else. It stores the player numbers, loads prefabs and builds the slot list in the order
 * the duel logic gives, plus an enum lookup that later GetSlot calls depend on. Presentation
 * messages arrive through Handler-tagged methods. These resolve a slot by card id or SlotEnum and
 * then call Slot, Character or Leader methods, or they build DOTween sequences and add them to
 * Holder. IsSpikeBroken and SlotEffect are shared by the slot-visibility methods and the
 * resource-cube handlers.
 */
using System;
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using DG.Tweening;
using ClientMV.Presentation;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using DataTrigger = ClientMV.Data.Trigger;
using ClientMV.Data;
using ClientMV.CommonTools;
using ClientMV.AssetBundle;
using IxmeZa;
using Melvezo;

namespace ClientMV.DuelScene
{
	using static ClientMV.Data.DB;
	public class BattlefieldModule : Melvezo.Module
	{
		#region 필드(어딘가에서 받아와서 설정해야 하는 것들)
		/// <summary>
		/// battlefield and transform are bound to the same "Battlefield" path: the first as its
		/// Battlefield component, the second as its Transform. All FindChildByName and
		/// FindChildByPath lookups below search under that transform.
		/// </summary>
		[Melvezo.SceneObject("Battlefield")]
		Battlefield battlefield;
		[Melvezo.SceneObject("Battlefield")]
		Transform transform;
		[Melvezo.SceneObject("Battlefield/SlotLayer")]
		Transform slotLayer;
		[Melvezo.SceneObject("Battlefield/CharacterLayer")]
		Transform characterLayer;

		/// <summary>
		/// Filled lazily by the Duel property. CheckSlotFromCardIdNull reads this field directly,
		/// so it depends on Duel having been read at least once; InitializeLeaders does that during
		/// Initialize.
		/// </summary>
		DuelModule duelModule;
		/// <summary>
		/// Filled by InitializeCardstacks. InitializeLibraries looks for each Library under these
		/// transforms, so cardstacks must be set first.
		/// </summary>
		Melvezo.EnumDictionary<PlayerNo, Transform> cardstacks = new Melvezo.EnumDictionary<PlayerNo, Transform>();
		/// <summary>
		/// One transform per column for each player. GetSlotEnumPosition uses them as the melee
		/// destination when the target is a leader (target enum -1) rather than a slot.
		/// </summary>
		Melvezo.EnumDictionary<PlayerNo, Transform[]> leaderTargets = new Melvezo.EnumDictionary<PlayerNo, Transform[]>();
		Melvezo.EnumDictionary<PlayerNo, Library> libraries = new Melvezo.EnumDictionary<PlayerNo, Library>();

		[Melvezo.SceneObject("Battlefield/MyLeader")]
		public Leader MyLeader { get; private set; }
		[Melvezo.SceneObject("Battlefield/OpponentLeader")]
		public Leader OpponentLeader { get; private set; }
		Character characterPrefab;
		Notice noticePrefab;

		/// <summary>
		/// Holds the slots in the order of Duel.Battlefield.GetSlotEnumList(), not in hierarchy
		/// order. GetRelativeSlot indexes this list row by row, so that order must be row-major
		/// with EvtaRel.Duel.Battlefield.Column slots per row.
		/// </summary>
		List<Slot> slots;
		/// <summary>
		/// Gives direct lookup from SlotEnum to Slot, built alongside slots. GetSlot(SlotEnum)
		/// returns null for an enum that is absent here.
		/// </summary>
		Melvezo.EnumDictionary<SlotEnum, Slot> slotEnumSlotPair;

		/// <summary>
		/// Holds the pooled noise effect spawned for Slot8 so that the matching hide handler can
		/// despawn it.
		/// </summary>
		GameObject lokiEffect;
		/// <summary>
		/// Holds the looping slot-cut effect. It is created either by the
		/// GetSpikeAndShowBattleField handler or by ShowSlots(true)'s completion callback, and it
		/// is destroyed by the hide and get-spike handlers before they continue.
		/// </summary>
		GameObject SlotEffect;

		public PlayerNo MyPlayerNo { get; private set; }
		public PlayerNo OpponentPlayerNo { get; private set; }

		/// <summary>
		/// Both library properties index the libraries dictionary by the stored player numbers, so
		/// they are meaningful only after Initialize has run InitializeLibraries.
		/// </summary>
		public Library MyLibrary { get { return libraries[MyPlayerNo]; } }
		public Library OpponentLibrary { get { return libraries[OpponentPlayerNo]; } }
		#endregion

		/// <summary>
		/// Resolves DuelModule on first access and caches it in duelModule, then always reads the
		/// current Duel from it.
		/// </summary>
		EvtaRel.Duel.Duel Duel
		{
			get
			{
				if (duelModule == null)
				{
					duelModule = Melvezo.GameSystem.FindModule<DuelModule>();
				}
				return duelModule.Duel;
			}
		}

		/// <summary>
		/// Blitz is tested before Elimination, so a duel type that answers true to both maps to
		/// Blitz. Any type that is neither falls back to Standard.
		/// </summary>
		public BattlefieldType BattlefieldType
		{
			get
			{
				if (Duel.DuelType.IsBlitzMode())
				{
					return BattlefieldType.Blitz;
				}
				if (Duel.DuelType.IsEliminationMode())
				{
					return BattlefieldType.Elimination;
				}
				return BattlefieldType.Standard;
			}
		}

		/// <summary>
		/// The order of the steps matters. InitializeLeaders touches Duel and so caches duelModule.
		/// InitializeCardstacks must precede InitializeLibraries, which searches under the card
		/// stacks. InitializeSlots reads BattlefieldType and the logic slot order, so the duel must
		/// already exist.
		/// </summary>
		public void Initialize(PlayerNo myPlayerNo, PlayerNo opponentPlayerNo, Card myLeaderCard, Card opponentLeaderCard)
		{
			MyPlayerNo = myPlayerNo;
			OpponentPlayerNo = opponentPlayerNo;

			characterPrefab = BundleResources.Load<Character>("Prefabs/UI/Character");
			noticePrefab = BundleResources.Load<Notice>("Prefabs/UI/NoticeCount(Temp)");
			// This local variable shadows the field; the field itself is still filled through the
			// Duel property.
			DuelModule duelModule = Melvezo.GameSystem.FindModule<DuelModule>();

			//리더 이미지 갈아 끼우거나 등등
			battlefield.Initialize(MyPlayerNo, duelModule.Duel.DuelType);

			InitializeLeaders(myLeaderCard, opponentLeaderCard);
			InitializeCardstacks();
			InitializeSlots(duelModule.Duel.DuelType);
			InitializeLeaderTargets();
			InitializeLibraries();
			InitializeDetailedOptions();
			InitializeCardWheels();
		}

		void InitializeLeaders(Card myLeaderCard, Card opponentLeaderCard)
		{
			// The player's own leader is never hidden. The opponent's leader is created hidden
			// only in PvP while the DuelStarted flag is not yet set.
			MyLeader.Initialize(MyPlayerNo, myLeaderCard, string.Empty, false);
			var hideLeader = Duel.DuelType.IsPvp() && Duel.HasFlag(global::EvtaRel.Duel.DuelFlag.DuelStarted) == false;
			OpponentLeader.Initialize(OpponentPlayerNo, opponentLeaderCard, string.Empty, hideLeader);
		}
		void InitializeCardstacks()
		{
			cardstacks[MyPlayerNo] = transform.FindChildByName<RectTransform>("MyCardstack");
			cardstacks[OpponentPlayerNo] = transform.FindChildByName<RectTransform>("OpponentCardstack");
		}
		void InitializeSlots(DuelType duelType)
		{
			slots = new List<Slot>(); //slot은 모듈의 멤버 이므로, 모놀로그 등 다른 씬에 갔다가 올 때 새로 만들어진다.

			var layout = transform.FindChildByName<RectTransform>("Slots");

			slotEnumSlotPair = new Melvezo.EnumDictionary<SlotEnum, Slot>();

			var children = new Melvezo.EnumDictionary<SlotEnum, Slot>();
			int index = 0;
			// Each Slot under the layout receives a running index in hierarchy order and is keyed
			// by its own SlotEnum; a later slot with the same SlotEnum replaces the earlier one.
			// Slot.Index therefore keeps hierarchy order, while the loop below puts the slots list
			// itself into logic order.
			foreach (var slot in layout.GetComponentsInChildren<Slot>())
			{
				slot.Initialize(index, MyPlayerNo, BattlefieldType);
				children[slot.SlotEnum] = slot;
				index++;
			}

			//Dictionary 자료구조가 순서를 보장하지 않으므로, 순서대로 슬롯을 정렬한다.
			foreach(var slotEnum in Duel.Battlefield.GetSlotEnumList())
			{
				var slot = children[slotEnum];
				slots.Add(slot);
				slotEnumSlotPair[slotEnum] = slot;
			}
		}

		void InitializeLeaderTargets()
		{
			// Elimination duels use EliminationColumn; every other duel type uses Column. The
			// leader-target arrays and the loop below are both sized by this count.
			int column = Duel.DuelType != DuelType.Elimination ? EvtaRel.Duel.Battlefield.Column : EvtaRel.Duel.Battlefield.EliminationColumn;

			// Arrays that already exist from an earlier Initialize are kept and overwritten in
			// place rather than reallocated.
			if(!leaderTargets.ContainsKey(PlayerNo.Player1))
			{
				leaderTargets.Add(PlayerNo.Player1, new Transform[column]);
			}

			if(!leaderTargets.ContainsKey(PlayerNo.Player2))
			{
				leaderTargets.Add(PlayerNo.Player2, new Transform[column]);
			}

			// Column i is mapped to the i-th child of MyLeaderTargets and of
			// OpponentLeaderTargets, so the child order in the scene must follow column order.
			for (int i = 0; i < column; ++i)
			{
				var myLeaderTargets = transform.FindChildByPath<RectTransform>("SlotLayer/MyLeaderTargets");
				var myLeaderTarget = myLeaderTargets.GetChild(i);
				leaderTargets[MyPlayerNo][i] = myLeaderTarget;

				var opponentLeaderTargets = transform.FindChildByPath<RectTransform>("SlotLayer/OpponentLeaderTargets");
				var opponentLeaderTarget = opponentLeaderTargets.GetChild(i);
				leaderTargets[OpponentPlayerNo][i] = opponentLeaderTarget;
			}

		}

		void InitializeLibraries()
		{
			// The Library is found by name under each player's card stack and is then told which
			// player it belongs to.
			libraries[MyPlayerNo] = cardstacks[MyPlayerNo].FindChildByName<Library>("Library");
			libraries[MyPlayerNo].Initialize(MyPlayerNo);
			libraries[OpponentPlayerNo] = cardstacks[OpponentPlayerNo].FindChildByName<Library>("Library");
			libraries[OpponentPlayerNo].Initialize(OpponentPlayerNo);
		}

		void InitializeDetailedOptions()
		{
			// The bloom setting is written back as false.ToString() only when it already reads
			// false; a true value is left untouched.
			var bloomActive = GraphicsConfig.GetConfigValue(GraphicsConfigModule.ConfigType.CameraBloom).GetValueBool();
			if (!bloomActive)
				GraphicsConfig.SetConfigValue(GraphicsConfigModule.ConfigType.CameraBloom, false.ToString());
		}

		void InitializeCardWheels()
		{
		}

		/// <summary>
		/// Only delegates to the player's Library; no count checks are made here.
		/// </summary>
		public void AddLibraryCards(PlayerNo playerNo, int count)
		{
			libraries[playerNo].AddLibraryCards(count);
		}

		public Transform GetTopLibraryCard(PlayerNo playerNo)
		{
			var library = libraries[playerNo];
			return library.GetTopTransform();
		}

		/// <summary>
		/// The leader is activated before it appears. isDirect picks the immediate appearance over
		/// the animated one.
		/// </summary>
		public void ShowLeader(bool isOpponent, bool isDirect)
		{
			var leader = isOpponent ? OpponentLeader : MyLeader;
			leader.SetActive(true);
			if (isDirect)
			{
				leader.DirectAppearance();
			}
			else
			{
				leader.PlayAppearance();
			}
		}

		public void SpawnLeader(bool isOpponent)
		{
			var leader = isOpponent ? OpponentLeader : MyLeader;
			leader.PlaySpawn();
		}

		public void HideLeader(bool isOpponent)
		{
			var leader = isOpponent ? OpponentLeader : MyLeader;
			leader.PlayDisappearance();
		}

		/// <summary>
		/// A fresh card is built from the repository by name. The idle animation is stopped before
		/// reinitializing. The leader keeps its current PlayerNo and is never hidden, unlike the
		/// initial opponent setup.
		/// </summary>
		public void ChangeBattlefieldLeader(bool isOpponent, string leaderName, string leaderDesc = "")
		{
			var leader = isOpponent ? OpponentLeader : MyLeader;
			var card = Data.DB.CardDataRepository.CreateCard(leaderName);
			leader.StopIdleAnimation();
			leader.Initialize(leader.PlayerNo, card, leaderDesc, false);
		}

		/// <summary>
		/// Returns the leader on the other side from basePlayerNo: any base player other than
		/// MyPlayerNo yields MyLeader.
		/// </summary>
		public Leader GetRelativeOpponentLeader(PlayerNo basePlayerNo)
		{
			return MyPlayerNo != basePlayerNo ? MyLeader : OpponentLeader;
		}

		#region Presentation Command Handling

		[Melvezo.Handler]
		void OnHandle(ClientMV.Presentation.RecruitCharacterMessage msg)
		{
			CreateCharacter(msg.SlotEnum, msg.CardToRecruit, msg.Hp, msg.PresentationData, msg.PlaySound);
		}

		[Melvezo.Handler]
		void OnHandle(ClientMV.Presentation.RecruitCharacterBlitzMessage msg)
		{
			CreateCharacterBlitz(msg.SlotEnum, msg.CardToRecruit, msg.Hp, msg.PresentationData, msg.PlaySound);
		}

		/// <summary>
		/// The slot is found by card id, so the controller change shows on whichever slot currently
		/// holds that card's character.
		/// </summary>
		[Melvezo.Handler]
		void OnHandle(ClientMV.Presentation.SetCharacterControllerMessage msg)
		{
			var slot = GetSlot(msg.CardID);
			var isMine = MyPlayerNo == msg.NewController;
			slot.DetermineBackState(msg.NewController, isMine, false);
		}

		[Melvezo.Handler]
		void OnHandle(ClientMV.Presentation.RemoveCharacterMessage msg)
		{
			RemoveCharacter(msg.CardID, msg.SlotEnum, msg.PlayPresentation);
		}

		[Melvezo.Handler]
		void OnHandle(ClientMV.Presentation.MoveCharacterMessage msg)
		{
			MoveCharacter(msg.CardID, msg.StartSlotEnum, msg.TargetSlotEnum, msg.MoveAction);
		}

		[Melvezo.Handler]
		void OnHandle(ClientMV.Presentation.SwapCharacterMessage msg)
		{
			SwapCharacter(msg.CardID, msg.EndCardId, msg.StartSlotEnum, msg.EndSlotEnum);
		}

		[Melvezo.Handler]
		void OnHandle(ClientMV.Presentation.SwapCharacterTriggerMessage msg)
		{
			SwapCharacter(msg.CardID, msg.EndCardId, msg.StartSlotEnum, msg.EndSlotEnum, msg.SourceName, msg.TriggerType);
		}

		[Melvezo.Handler]
		void OnHandle(ClientMV.Presentation.SetCharacterHpMessage msg)
		{
			SetCharacterHP(msg.CardID, msg.Hp);
		}

		[Melvezo.Handler]
		void OnHandle(ClientMV.Presentation.SetCharacterHpMaxMessage msg)
		{
			this.SetCharacterHPMax(msg.CardID, msg.Hp);
		}
		[Melvezo.Handler]
		void OnHandle(ClientMV.Presentation.SetCharacterAttackMessage msg)
		{
			SetCharacterATK(msg.CardID, msg.Attack);
		}

		/// <summary>
		/// GetSlot(int) returns a slot only when its Character holds that card id, so a non-null
		/// slot here always has a character.
		/// </summary>
		[Melvezo.Handler]
		private void OnHandle(ClientMV.Presentation.SetCharacterGradientMessage msg)
		{
			Slot slot = GetSlot(msg.CardID);
			if (slot != null)
			{
				Character character = slot.Character;
				if (msg.IsTurnOn)
					character.Gradient.TurnOn(msg.GradientType);
				else
					character.Gradient.TurnOff(msg.GradientType);
			}
		}

		/// <summary>
		/// Schedules two delayed steps using times named "ScanStartTime" and "DebuffStartTime" from
		/// the trigger's timing set, and adds both to Holder. If the card is not on the field or
		/// its slot has no character, nothing is scheduled.
		/// </summary>
		[Melvezo.Handler]
		void OnHandle(ClientMV.Presentation.PlayExhaustedPresentationMessage msg)
		{
			var slot = GetSlot(msg.CardID);
			if (slot == null)
			{
				return;
			}

			if (slot.Character == null)
			{
				return;
			}

			var character = slot.Character;

			var combinedTimingCurveSet = msg.Trigger.TriggerTiming;
			// When turning on, the scan timeline is spawned on the figure image and given the
			// card's billboard sprite. When turning off, that earlier timeline is found by name
			// and replayed with its timeline object deactivated.
			Holder.Add(DOVirtualEx.DelayedCallFix(combinedTimingCurveSet["ScanStartTime"], () =>
			{
				if(msg.IsTurnOn)
				{
					var effect = CommonTools.DirectorTool.PlayOnce("Prefabs/FX/Fx_Duel_Drained_Scan", character.FigureImageTransform, null, null, true);
					// The off branch below looks for the scan timeline by this exact name, so both
					// places must use the same string.
					effect.gameObject.name = "ExhaustPresentationTimeline";
					MainTextureTargetContainer mainTextureTargetContainer = effect.GetComponent<MainTextureTargetContainer>();
					if(mainTextureTargetContainer != null)
					{
						mainTextureTargetContainer.Apply(AssetBundleManager.LoadCardAsset<Sprite>(character.Card.Name, "billboard"));
					}
					ColorSelector.Set(effect.gameObject, "Blue");
				}
				else
				{
					var scanPresentation = character.transform.FindChildByName<PlayableDirectorHelper>("ExhaustPresentationTimeline");
					if(scanPresentation != null)
					{
						scanPresentation.SetActiveTimelineObject(false);
						scanPresentation.Play();
					}
				}
			}, false));
			// The debuff step uses the debuff effect when turning on and the recovery effect when
			// turning off. Both are tinted with the "Blue" color set.
			Holder.Add(DOVirtualEx.DelayedCallFix(combinedTimingCurveSet["DebuffStartTime"], () =>
			{
				string effectName = msg.IsTurnOn ? "Prefabs/FX/Fx_Duel_Debuff" : "Prefabs/FX/Fx_Duel_DebuffRecovery";
				GameObject effect = CommonTools.EffectTool.PlayOnce(effectName, character.FigureImageTransform, true, null, null, msg.IsTurnOn);
				ColorSelector.Set(effect, "Blue");
			}, false));
		}

		[Melvezo.Handler]
		void OnHandle(ClientMV.Presentation.HitCharacterMessage msg)
		{
			HitCharacter(msg.SlotEnum, msg.Damage, msg.PresentationData);
		}

		/// <summary>
		/// The leader that takes the final blow is the one opposite query.Player. The break effect
		/// is prepared first. The query answers false if that leader is inactive in the hierarchy
		/// or is already breaking; otherwise it fills in the break duration and answers true.
		/// </summary>
		[Melvezo.Handler]
		bool OnQuery(ClientMV.Presentation.FinalBlowQuery query)
		{
			Leader leader;
			if (query.Player == MyPlayerNo)
			{
				leader = OpponentLeader;
			}
			else
			{
				leader = MyLeader;
			}
			leader.InitiailzeImageBreakEffect();
			if(!leader.gameObject.activeInHierarchy || leader.IsPlayingBreakEffect())
			{
				return false;
			}

			query.Duration = leader.GetBreakEffectDuration();

			return true;
		}

		/// <summary>
		/// Picks the same leader as the FinalBlowQuery handler, the one opposite msg.Player, and
		/// plays its break.
		/// </summary>
		[Melvezo.Handler]
		private void OnHandle(ClientMV.Presentation.ShowFinalBlowMessage msg)
		{
			Leader leader;
			if (msg.Player == MyPlayerNo)
			{
				leader = OpponentLeader;
			}
			else
			{
				leader = MyLeader;
			}
			leader.PlayBreak();
		}

		[Melvezo.Handler]
		void OnHandle(ClientMV.Presentation.ShowCharacterFloatingMessage msg)
		{
			var slot = GetSlot(msg.CardID);
			if (slot != null)
			{
				var character = slot.Character;
				character.ShowSynergyBonus(msg.PowerBonus, msg.LifeBonus);
			}
		}

		/// <summary>
		/// On a decrease, the presentation plays unless SkipPresentation is set, and synergy is
		/// turned off only when IsOn is false. On an increase, the presentation plays unless
		/// skipped, and the synergy team and ownership are always set.
		/// </summary>
		[Melvezo.Handler]
		void OnHandle(ClientMV.Presentation.SetSynergyMessage msg)
		{
			var slot = GetSlot(msg.CardID);
			if (slot != null)
			{
				var character = slot.Character;
				if (!msg.IsIncrease)
				{
					if (!msg.SkipPresentation)
					{
						character.DecreaseSynergy();
					}
					if (!msg.IsOn)
					{
						character.TurnOffSynergy();
					}
				}
				else
				{
					if (!msg.SkipPresentation)
					{
						character.IncreaseSynergy();
					}
					var isMine = msg.PlayerNo == MyPlayerNo;
					character.SetSynergy(isMine, msg.CollectionTeam);
				}
			}
		}

		[Melvezo.Handler]
		void OnHandle(Slot.UpdateBackStateMessage msg)
		{
			var slot = GetSlot(msg.SlotEnum);
			slot.DetermineBackState(msg.PlayerNo, msg.IsMine, msg.IsMatched);
		}

		/// <summary>
		/// Notices are always hidden. Empty slots are hidden. An occupied slot stays visible only
		/// when its card id is in ExceptList; otherwise both the character and the slot are hidden.
		/// Both card stacks are hidden as well.
		/// </summary>
		[Melvezo.Handler]
		void OnHandle(HideCharactersExceptMessage msg)
		{
			ForEachSlot(slot =>
			{
				if (slot.Notice != null)
					slot.Notice.gameObject.SetActive(false);

				if (slot.Character == null)
				{
					//항상 빈 슬롯도 안보이도록 처리해줬었다.
					slot.gameObject.SetActive(false);
				}
				else if (msg.ExceptList.Contains(slot.Character.Card.CardId) == false)
				{
					slot.Character.gameObject.SetActive(false);
					slot.gameObject.SetActive(false);
				}
			});

			cardstacks[MyPlayerNo].gameObject.SetActive(false);
			cardstacks[OpponentPlayerNo].gameObject.SetActive(false);
		}

		[Melvezo.Handler]
		void OnHandle(ShowCharactersMessage msg)
		{
			// Undoes HideCharactersExceptMessage for every slot, character, notice and both card
			// stacks. It does not check which objects were hidden before.
			ForEachSlot(slot =>
			{
				slot.gameObject.SetActive(true);

				if (slot.Character != null)
				{
					slot.Character.gameObject.SetActive(true);
				}

				if (slot.Notice != null)
					slot.Notice.gameObject.SetActive(true);
			});

			cardstacks[MyPlayerNo].gameObject.SetActive(true);
			cardstacks[OpponentPlayerNo].gameObject.SetActive(true);
		}

		[Melvezo.Handler]
		private void OnHandle(SweepMessage msg)
		{
			var slot = GetSlot(msg.SlotEnum);
			int rsc = msg.ResourceCount;

			// The radar is drawn for the player's own side when the sweeping player is MyPlayerNo.
			slot.ShowRadar(msg.PlayerNo == MyPlayerNo, rsc);
		}

		[Melvezo.Handler]
		private void OnHandle(SetResourceMessage msg)
		{
			// Only a positive count changes the slot; zero or negative counts are ignored. The
			// slot comes from the message itself rather than from a lookup.
			int rsc = msg.Resource;
			if (rsc > 0)
			{
				msg.Slot.SetResources(rsc, IsSpikeBroken);
			}
		}

		[Melvezo.Handler]
		void OnHandle(NoticeUpdateMessage msg)
		{
			// The first update for a slot with no notice instantiates one at the slot's position
			// under characterLayer and links it. Later updates change the count. A count of 0
			// unlinks the notice but still passes 0 to UpdateCount on it.
			var slot = GetSlot(msg.SlotEnum);
			if (slot.Notice == null)
			{
				var notice = UnityEngine.Object.Instantiate<Notice>(noticePrefab, characterLayer);
				notice.transform.localRotation = Quaternion.identity;
				notice.transform.position = slot.transform.position;
				notice.SetupNotice(msg.playerNo, msg.Card, slot, msg.IsETB);
				notice.UpdateCount(msg.NoticeCount);
				Slot.Link(slot, notice);
			}
			else
			{
				var notice = slot.Notice;
				if (msg.NoticeCount == 0)
				{
					Slot.Unlink(slot, notice);
				}
				notice.UpdateCount(msg.NoticeCount);
			}
		}

		[Melvezo.Handler]
		void OnHandle(UpdateSlotLockMessage msg)
		{
			// The broken state is always set with MyPlayerNo, whichever player the lock concerns.
			var slot = GetSlot(msg.SlotEnum);
			if (msg.IsLocked)
			{
				slot.SetBroken(MyPlayerNo, true);
			}
			else
			{
				slot.SetBroken(MyPlayerNo, false);
			}
		}

		[Melvezo.Handler]
		void OnHandle(DropCosmicCubeMessage msg)
		{
			var slot = GetSlot(msg.SlotEnum);
			switch (msg.State)
			{
				case DropCosmicCube.CubeState.Dropped:
					// A dropped cube shows its shards at once only when CreateImmediately is set
					// or the duel is a CampaignStage; otherwise nothing happens here. State values
					// not listed in the switch are ignored.
					if (msg.CreateImmediately || Duel.DuelType == DuelType.CampaignStage)
					{
						slot.SetResources(msg.ShardCount, IsSpikeBroken);
					}
					break;
				case DropCosmicCube.CubeState.Consumed:
					slot.ConsumeResources(IsSpikeBroken);
					break;
				case DropCosmicCube.CubeState.Destroyed:
					slot.DestroyResources(IsSpikeBroken);
					break;
				case DropCosmicCube.CubeState.Moved:
					slot.RemoveResources(IsSpikeBroken);
					break;
			}
		}

		[Melvezo.Handler]
		void OnHandle(SetCosmicCubeShardCountMessage msg)
		{
			Slot slot = GetSlot(msg.SlotEnum);

			// The shard count is applied first, and a count of zero or less then also removes the
			// resources. For example, a count of 0 runs SetResources(0) and then RemoveResources.
			slot.SetResources(msg.shardCount, IsSpikeBroken);

			if(msg.shardCount <= 0)
			{
				slot.RemoveResources(IsSpikeBroken);
			}
		}

		[Melvezo.Handler]
		void OnHandle(DropLootMessage msg)
		{
			var slot = GetSlot(msg.SlotEnum);
			slot.SetLoot(msg.LootId, msg.ItemCount);
		}
		[Melvezo.Handler]
		void OnHandle(ConsumeLootMessage msg)
		{
			var slot = GetSlot(msg.SlotEnum);
			slot.RemoveLoot(msg.LootId, msg.ItemCount);
		}

		[Melvezo.Handler]
		private void OnHandle(FireLootToLeaderMessage msg)
		{
			// The projectile flies on the front-layer canvas from the slot's position to the
			// leader whose PlayerNo matches msg.PlayerNo. A coin toss supplies the final Fire
			// argument.
			var formation = Melvezo.GameSystem.FindModule<DuelSceneMainModule>();
			var canvas = formation.FrontLayersTransform.GetComponent<Canvas>();
			var slot = GetSlot(msg.SlotEnum);
			var target = msg.PlayerNo == MyLeader.PlayerNo ? MyLeader.transform.position : OpponentLeader.transform.position;
			const string projectileResNameForHappyholiday = "Prefabs/FX/Fx_Duel_Happyholiday_Piece";
			var projectile = ProjectileFactory.CreateProjectile(Data.ProjectileType.OnScreen, projectileResNameForHappyholiday) as OnScreenProjectile;
			projectile.Fire(canvas, slot.transform.position, target, null, Melvezo.RandomEx.CoinToss());
		}

		[Melvezo.Handler]
		void OnHandle(SetRecruitOptionMessage msg)
		{
			// isCharacter chooses between the slot's character and its notice; if the chosen one
			// is absent, the option is silently dropped.
			var slot = GetSlot(msg.EnumSlot);
			if (msg.isCharacter)
			{
				if (slot.Character == null)
					return;

				slot.Character.Option = msg.Option;
			}
			else
			{
				if (slot.Notice == null)
					return;

				slot.Notice.Option = msg.Option;
			}
		}

		[Melvezo.Handler]
		void OnHandle(ChangeLeaderMessage msg)
		{
			// A missing translation becomes an empty description.
			string leaderDesc = LocalizationDataRepository.TranslateText(msg.LeaderDescKey) ?? string.Empty;

			this.ChangeBattlefieldLeader(msg.IsOpponent, msg.LeaderName, leaderDesc);

			// In SpecialMission duels the message is also stored on the scene parameter.
			if (Duel.DuelType == DuelType.SpecialMission)
			{
				var formation = Melvezo.GameSystem.FindModule<DuelSceneMainModule>();
				var param = formation.DuelSceneParameter as SpecialMissionDuelSceneParameter;
				param.ChangeLeaderMessage = msg;
			}
		}

		[Melvezo.Handler]
		void OnHandle(SpawnLeaderMessage msg)
		{
			// The target is the opponent's leader whenever msg.PlayerNo differs from my leader's
			// PlayerNo.
			this.SpawnLeader(msg.PlayerNo != MyLeader.PlayerNo);
		}

		[Melvezo.Handler]
		void OnHandle(SetSlotEffectMessage msg)
		{
			// Only Flame and Ice have a resource name. Any other floor effect leaves it null, so
			// the target slots only replay their existing effect.
			string resourceName = null;
			switch (msg.FloorEffect)
			{
				case SlotFloorEffect.Flame:
					resourceName = "Prefabs/FX/Fx_Duel_ETC_FireSlot";
					break;
				case SlotFloorEffect.Ice:
					resourceName = "Prefabs/FX/Fx_Duel_ETC_IceSlot";
					break;
			}

			foreach (SlotEnum slotEnum in msg.TargetSlots)
			{
				Slot slot = GetSlot(slotEnum);
				// A slot's earlier floor effect is the child named "SlotEffect". It is played
				// before any new effect is added.
				var preEffect = slot.transform.FindChildByName<PlayableDirectorHelper>("SlotEffect");

				if(preEffect != null)
				{
					preEffect.Play();
				}

				if (!resourceName.IsNullOrEmpty())
				{
					Action<GameObject> effectCreationAction = effect =>
					{
						if (msg.FloorEffect == SlotFloorEffect.Flame)
						{
							// One random angle from 0 to 359 degrees is drawn per effect and
							// applied to all four fire parts, so they stay aligned with each
							// other.
							Vector3 angleVector = new Vector3(0, 0, (new System.Random()).Next(0, 360));

							effect.FindChildByName("Fx_Fire_Ground").transform.Rotate(angleVector);
							effect.FindChildByName("Fx_Fire_Ground_Loop").transform.Rotate(angleVector);
							effect.FindChildByName("Fx_Fire_Ground_End").transform.Rotate(angleVector);
							effect.FindChildByName("Fire_Rot").transform.Rotate(angleVector);
						}
					};

					var particle = CommonTools.DirectorTool.PlayOnce(resourceName, slot.transform, effectCreationAction, null, true);
					// The name lets the next SetSlotEffectMessage find this effect as the slot's
					// earlier one.
					particle.gameObject.name = "SlotEffect";
					particle.Play();
				}
			}
		}

		[Melvezo.Handler]
		void OnHandle(SetBillboardEffectMessage msg)
		{
			// A slot with no character logs an error and does nothing.
			Slot slot = GetSlot(msg.SlotEnum);
			if (slot.Character == null)
			{
				Debug.LogError("SetBillboardEffect - 지정된 슬롯에 캐릭터가 없습니다.");
				return;
			}

			// An earlier "BillboardEffect" under the billboard is played first. "Normal" does
			// nothing beyond this, and unknown names are logged.
			if (slot.Character.BillboardTransform.FindChildByName<PlayableDirectorHelper>("BillboardEffect") != null)
			{
				slot.Character.BillboardTransform.FindChildByName<PlayableDirectorHelper>("BillboardEffect").Play();
			}

			switch (msg.EffectName)
			{
				case "Ice":
					// For "Ice" and "Mask" a prefab is instantiated under the billboard. Its mask
					// image gets the card's billboard sprite, it is named "BillboardEffect", and
					// it destroys itself when its timeline completes.
					var isWideFigure = BundleResources.Load<PlayableDirectorHelper>("Prefabs/FX/Fx_Duel_ETC_IceBillboard_Front");
					PlayableDirectorHelper isWideEffect = UnityEngine.Object.Instantiate(isWideFigure, slot.Character.BillboardTransform) as PlayableDirectorHelper;
					var isWideCardName = slot.Character.Card.Name;
					isWideEffect.transform.FindChildByName<Image>("Image_Mask").sprite = AssetBundleManager.LoadCardAsset<Sprite>(isWideCardName, "billboard");
					isWideEffect.name = "BillboardEffect";

					Action effectDestroyAction = () =>
					{
						UnityEngine.Object.Destroy(isWideEffect.gameObject);
					};
					// Instantiate places the new child last, and this call moves it one place
					// earlier. For example, with three existing children the new child starts at
					// index 3 and ends at index 2, behind the previous last child.
					isWideEffect.transform.SetSiblingIndex(isWideEffect.transform.GetSiblingIndex() - 1);
					isWideEffect.SetOnComplete(effectDestroyAction);
					isWideEffect.Play();
					break;
				case "Mask":
					var unitFigure = BundleResources.Load<PlayableDirectorHelper>("Prefabs/FX/Fx_Duel_FigureMask");
					PlayableDirectorHelper maskEffect = UnityEngine.Object.Instantiate(unitFigure, slot.Character.BillboardTransform) as PlayableDirectorHelper;
					var cardName = slot.Character.Card.Name;
					maskEffect.transform.FindChildByName<Image>("ImageMask").sprite = AssetBundleManager.LoadCardAsset<Sprite>(cardName, "billboard");
					maskEffect.name = "BillboardEffect";

					Action unitFigureEffectActionAction = () =>
					{
						UnityEngine.Object.Destroy(maskEffect.gameObject);
					};
					maskEffect.transform.SetSiblingIndex(maskEffect.transform.GetSiblingIndex() - 1);
					maskEffect.SetOnComplete(unitFigureEffectActionAction);
					maskEffect.Play();
					break;
				case "Normal":
					break;
				default:
					Debug.LogErrorFormat("해당하는 빌보드 이펙트 이름[{0}]이 없습니다. from SetBillboardEffect", msg.EffectName);
					break;
			}
		}

		[Melvezo.Handler]
		private void OnHandle(ClientMV.Presentation.ShowSpikeBreakdownMessage msg)
		{
			//슬롯에 Shake 효과(지진 효과) 적용.
			//순차적으로 슬롯마다 Shake 적용.
			var shakeSequence = DOTween.Sequence();

			// Every slot shakes for 1 second with strength 1, vibrato 10 and randomness 90. The
			// sequence then waits 1 second so the shake can finish before the slots are hidden.
			shakeSequence.AppendCallbackFix(() =>
			{
				foreach (var slot in slots)
				{
					slot.transform.DOShakePosition(1f, 1f, 10, 90f);
				}
			});

			shakeSequence.AppendIntervalFix(1f);

			shakeSequence.AppendCallbackFix(() =>
			{
				foreach (var slot in slots)
				{
					// The slots are hidden before ShowSlots(true), which marks the spike as broken
					// and plays the cut effect.
					slot.SetVisible(false);
				}
				this.ShowSlots(true); //파밍된 스파이크 처리.
			});

			Holder.Add(shakeSequence);
		}

		[Melvezo.Handler]
		private void OnHandle(ClientMV.Presentation.HideSpikeBreakdownMessage msg)
		{
			// ShowSlots(false) makes every slot visible again and clears IsSpikeBroken. The
			// destroyed effect is not reassigned here.
			if (this.SlotEffect != null)
			{
				CommonTools.EffectTool.Destroy(this.SlotEffect);
			}

			this.ShowSlots(false);
		}
		[Melvezo.Handler]
		private void OnHandle(ClientMV.Presentation.GetSpikeAndShowBattleFieldMessage msg)
		{
			if (SlotEffect != null)
			{
				CommonTools.EffectTool.Destroy(this.SlotEffect);
			}
			this.ShowSlots(false);

			// A new looping cut effect starts with no parent. This also means that ShowSlots'
			// completion callback will reparent it instead of creating another one.
			SlotEffect = CommonTools.EffectTool.PlayOnce("Prefabs/FX/Fx_Duel_Slot_cut_roop_Sq01", null, false, null, null, false);
		}

		[Melvezo.Handler]
		void ShowLokiNoisePresentation(ClientMV.Presentation.ShowLokiNoiseToCenterMesage msg)
		{
			//해당 엔딩슬롯의 포지션을 받아옴
			var slot = GetSlot(SlotEnum.Slot8);
			// The effect takes Slot8's local x and y, keeps its own z, and is parented to
			// characterLayer.
			var slotPosition = slot.transform.localPosition;

			//노이즈 소환
			lokiEffect = EffectPrefabPool.Spawn("Prefabs/FX/Fx_Duel_Loki_Mission_Noise_ToLayer", this.characterLayer, null);
			lokiEffect.transform.localPosition = new Vector3(slotPosition.x, slotPosition.y, lokiEffect.transform.localPosition.z);
		}
		[Melvezo.Handler]
		void HideLokiNoisePresentation(ClientMV.Presentation.HideLokiNoiseToCenterMesage msg)
		{
			// Despawns the effect only if one was spawned. The field keeps its old reference
			// afterwards.
			if (lokiEffect != null)
			{
				EffectPrefabPool.Despawn(lokiEffect, true);
			}
		}

		[Melvezo.Handler]
		private void OnHandleSlotCutsceneSpeech(Slot.SlotCutsceneSpeech msg)
		{
			var slot = GetSlot(msg.SlotEnum);
			slot.ShowSpeechBubble(msg.Speech, msg.Duration, msg.BubbleType);
		}
		[Melvezo.Handler]
		private void OnHandleHideSlotCutsceneSpeech(Slot.HideSlotCutsceneSpeech msg)
		{
			// IsHideAll ends speech on every slot; otherwise only the named slot's speech ends.
			if (msg.IsHideAll)
			{
				var action = new Action<Slot>(slot => { slot.SpeakEnd(); });

				ForEachSlot(action);
			}
			else
			{
				var slot = GetSlot(msg.SlotEnum);
				slot.SpeakEnd();
			}
		}

		[Melvezo.Handler]
		void OnHandle(ShowOpponentLeaderMessage msg)
		{
			ShowLeader(isOpponent: true, isDirect: false);
		}

		[Melvezo.Handler]
		void OnHandle(SetCharacterStandbyMarkMessage msg)
		{
			SetCharacterStandbyMark(msg.CardID, msg.IsSet);
		}

		[Melvezo.Handler]
		void OnHandle(UnsetCharacterStandbyMarkMessage msg)
		{
			// The effect is applied to the character on the message's slot. A slot with no
			// character is skipped.
			var character = msg.From.Character;
			if (character == null)
			{
				return;
			}

			character.SetAttackReadyFireEffect();
		}

		[Melvezo.Handler]
		void OnHandle(ClientMV.Presentation.ShowBlitzPortalMessage msg)
		{
			// The portal shown or hidden is the player's own when msg.Player is MyPlayerNo.
			var isMine = msg.Player == MyPlayerNo;
			battlefield.ShowPortal(isMine);
		}

		[Melvezo.Handler]
		void OnHandle(ClientMV.Presentation.HideBlitzPortalMessage msg)
		{
			var isMine = msg.Player == MyPlayerNo;
			battlefield.HidePortal(isMine);
		}

		#endregion

		#region RecruitCharacter

		/// <summary>
		/// Any current occupant plays its disappearance before the new character is linked to the
		/// slot. The new character is instantiated under characterLayer, linked before Initialize,
		/// positioned at the slot, activated and animated. The slot's rarity is then set from the
		/// card data.
		/// </summary>
		public void CreateCharacter(SlotEnum slotEnum, CardDesc card, int hp, CharacterAppear appearData, bool playSound = true)
		{
			var slot = GetSlot(slotEnum);
			if (slot.Character != null)
			{
				slot.Character.PlayDisappearance(true);
			}

			var isMine = MyPlayerNo == card.Controller;
			slot.DetermineBackState(card.Controller, isMine, false);

			var character = UnityEngine.Object.Instantiate<Character>(characterPrefab, characterLayer);
			bool useFigureMask = Duel.HasFlag(DuelFlag.UseCharacterFigureMask);
			var disableCharacterGaugeUI = Duel.HasFlag(DuelFlag.DisableCharacterGaugeUI);
			Slot.Link(slot, character);
			character.Initialize(card, appearData, isMine, useFigureMask, disableCharacterGaugeUI);
			character.transform.localRotation = Quaternion.identity;
			character.transform.position = slot.transform.position;
			character.gameObject.SetActive(true);
			character.PlayAppearance(appearData, playSound);

			var cardData = Data.DB.CardDataRepository.GetCardData(card.Name);
			slot.SetRarityState(cardData.rarity);
		}
		/// <summary>
		/// Follows the same steps as CreateCharacter; only the appearance call differs.
		/// </summary>
		public void CreateCharacterBlitz(SlotEnum slotEnum, CardDesc card, int hp, CharacterAppear appearData, bool playSound = true)
		{
			var slot = GetSlot(slotEnum);
			if (slot.Character != null)
			{
				slot.Character.PlayDisappearance(true);
			}

			var isMine = MyPlayerNo == card.Controller;
			slot.DetermineBackState(card.Controller, isMine, false);

			var character = UnityEngine.Object.Instantiate<Character>(characterPrefab, characterLayer);
			bool useFigureMask = Duel.HasFlag(DuelFlag.UseCharacterFigureMask);
			var disableCharacterGaugeUI = Duel.HasFlag(DuelFlag.DisableCharacterGaugeUI);
			Slot.Link(slot, character);
			character.Initialize(card, appearData, isMine, useFigureMask, disableCharacterGaugeUI);
			character.transform.localRotation = Quaternion.identity;
			character.transform.position = slot.transform.position;
			character.gameObject.SetActive(true);
			character.PlayAppearanceBlitz(appearData, playSound);

			var cardData = Data.DB.CardDataRepository.GetCardData(card.Name);
			slot.SetRarityState(cardData.rarity);
		}
		#endregion

		#region RemoveCharacter
		public void RemoveCharacter(int cardID, SlotEnum slotEnum, bool playPresentation = true)
		{
			// The slot that holds this card id is captured before anything changes, so the
			// mismatch check at the end compares the logic's enum against the presentation's state
			// from before the removal.
			Slot slotFromCardId = GetSlot(cardID);
			SlotEnum? slotEnumFromCardId = slotFromCardId != null ? (SlotEnum?)slotFromCardId.SlotEnum : null;

			var slot = GetSlot(slotEnum);
			if(slot == null)
			{
				// A SlotEnum with no slot throws. A slot that exists but is empty still gets a
				// neutral back state and notifies the matching-line module, then returns without
				// running the mismatch check.
				throw new SlotFoundBySlotEnumNullException("SlotEnum: " + slotEnum);
			}
			
			slot.DetermineBackState(PlayerNo.Neutral, false, false);
			var matchingLineModule = GameSystem.FindModule<MatchingLineModule>();
			if (matchingLineModule != null)
			{
				matchingLineModule.OnCharacterRemoval(slot.SlotEnum);
			}

			var character = slot.Character;
			if (character == null)
			{
				return;
			}

			character.PlayDisappearance(playPresentation);
			Slot.Unlink(slot, character);
			CheckSlotFromCardIdNull(cardID, slotEnum, slotEnumFromCardId, character.Card.CardId);
		}
		#endregion

		#region CheckSlotCardId-SlotEnum Pair Mismatch

		/// <summary>
		/// Logs, without throwing, a SlotEnumCardIdPairMismatchedException when the card was on no
		/// slot or on a different slot than the logic says. For example, if the logic moves card 12
		/// from Slot3 but the presentation had it in Slot5, this logs. The message carries both the
		/// logic names and the presentation names.
		/// </summary>
		private void CheckSlotFromCardIdNull(int logicCardId, SlotEnum logicSlotEnum, SlotEnum? slotEnumFromCardId, int cardIdFromSlotEnum)
		{
			if(slotEnumFromCardId == null || slotEnumFromCardId.Value != logicSlotEnum)
			{
				string logicCardName = duelModule.Duel.FindCardDesc(logicCardId) == null ? "Logic Card Null" : duelModule.Duel.FindCardDesc(logicCardId).Name;
                string message = "Duel Type : {0} / ";
				message = string.Format(message, duelModule.Duel.DuelType.ToString());
				message += string.Format("LogicCardID: {0}, LogicSlotEnum: {1}, LogicCardName: {2} ", logicCardId, logicSlotEnum, logicCardName);
				var fCardName = duelModule.Duel.FindCardDesc(cardIdFromSlotEnum) == null ? "Slot Card Null" : duelModule.Duel.FindCardDesc(cardIdFromSlotEnum).Name;
				var fSlotEnum = slotEnumFromCardId == null ? "not found" : slotEnumFromCardId.Value.ToString();
				message += string.Format("PresCardId(FromSlotEnum): {0} PresSlotEnum(FromCardID): {1}, PresCardName(FromCardId): {2}", cardIdFromSlotEnum, fSlotEnum, fCardName);
				Debug.LogException(new SlotEnumCardIdPairMismatchedException(message));
			}
		}
		#endregion

		#region MoveCharacter
		public void MoveCharacter(int cardID, SlotEnum startSlotEnum, SlotEnum targetSlotEnum, Func<Character, Vector3, Tween> moveAction)
		{
			// The slot found by card id is recorded before linking changes, for the mismatch check
			// at the end.
			Slot slotFromCardId = GetSlot(cardID);
			SlotEnum? slotEnumFromCardId = slotFromCardId != null ? (SlotEnum?)slotFromCardId.SlotEnum : null;

			Slot startSlot = GetSlot(startSlotEnum);
			var character = startSlot.Character;
			var targetSlot = GetSlot(targetSlotEnum);
			// An occupied target is logged as an exception and its occupant plays its
			// disappearance; the move still goes ahead.
			if (targetSlot.Character != null)
			{
				var fromCharacter = character.Card;
				var targetCharacter = targetSlot.Character.Card;
				var targetChar = "Target(Name:" + targetCharacter.Name +" ID:" + targetCharacter.CardId +" Enum:" +targetSlot.SlotEnum +")";
				var from = "From(Name:" + fromCharacter.Name +" ID:" + fromCharacter.CardId +" Enum:"+ startSlot.SlotEnum +")";
				var message = from + " " + targetChar;
				Debug.LogException(new MoveTargetSlotCharacterNotNullException(message));
				targetSlot.Character.PlayDisappearance(true);
			}
			// Links are switched immediately, before the tween runs, so card-id lookups already
			// find the character in its target slot during the animation.
			Slot.Unlink(startSlot, character);
			Slot.Link(targetSlot, character);
			if (character != null)
			{
				var isMine = character.Card.Controller == MyPlayerNo;
				//이동 시작과 동시에, 목표 지점 슬롯의 독수리 표시를 변경해 준다.

				var seq = DOTween.Sequence();

				// The first callback updates rarity and ownership. The back-state messages are
				// handled by this module's UpdateBackStateMessage handler: the target gets the
				// character's controller and the start slot becomes Neutral.
				seq.AppendCallbackFix(() =>
				{
					var cardData = Data.DB.CardDataRepository.GetCardData(character.Card.Name);
					targetSlot.SetRarityState(cardData.rarity);

					//슬롯 CardIndex와 LineIndex는 항상 같으므로, 뒤집어서 Index만 넘겨주도 됨.
					//매칭 라인을 그리려면 캐릭터 소유권을 미리 알려줘야 하기 때문에 미리 보냄.
					new Slot.UpdateBackStateMessage()
					{
						SlotEnum = targetSlotEnum,
						PlayerNo = character.Card.Controller,
						IsMine = isMine,
						IsMatched = false,
					}.Dispatch();

					//출발지의 소유권은 무효화 해줌.
					new Slot.UpdateBackStateMessage()
					{
						SlotEnum = startSlotEnum,
						PlayerNo = PlayerNo.Neutral,
						IsMine = false,
						IsMatched = false,
					}.Dispatch();
				});

				if (moveAction == null)
					moveAction = DefaultMoveAction;
				// The tween goes between the two callbacks, so OnMoveCompleteMessage is dispatched
				// only after the movement has finished.
				seq.Append(moveAction(character, targetSlot.transform.position));

				seq.AppendCallbackFix(() =>
				{
					new OnMoveCompleteMessage { CardID = character.Card.CardId }.Dispatch();
				});

				Holder.Add(seq);

				CheckSlotFromCardIdNull(cardID, startSlotEnum, slotEnumFromCardId, character.Card.CardId);
			}
			else
			{
				Debug.LogException(new MoveStartSlotCharacterNullException());
			}
		}

		/// <summary>
		/// Uses the swap duration and ease from the presentation data. This is the fallback when
		/// MoveCharacter receives no moveAction.
		/// </summary>
		public Tween DefaultMoveAction(Character character, Vector3 position)
		{
			var duration = PresentationDataRepository.Data.Character.CharacterSwapDuration;
			var ease = PresentationDataRepository.Data.Character.CharacterSwapEase;
			var tween = character.transform.DOMove(position, duration).SetEase(ease);

			return tween;
		}

		public void SwapCharacter(int startCardId, int endCardId, SlotEnum startSlotEnum, SlotEnum endSlotEnum, string sourceName = null, TriggerType? triggerType = null)
		{
			// Card-id lookups are done before the links are crossed, so the mismatch checks
			// compare the logic's enums against where each card was before the swap.
			Slot slotFromStartCardId = GetSlot(startCardId);
			SlotEnum? slotEnumFromStartCardId = slotFromStartCardId != null ? (SlotEnum?)slotFromStartCardId.SlotEnum : null;
			Slot slotFromEndCardId = GetSlot(endCardId);
			SlotEnum? slotEnumFromEndCardId = slotFromEndCardId != null ? (SlotEnum?)slotFromEndCardId.SlotEnum : null;

			var startSlot = GetSlot(startSlotEnum);
			if(startSlot == null)
			{
				throw new SlotFoundBySlotEnumNullException("SlotEnum: " + startSlotEnum);
			}

			var endSlot = GetSlot(endSlotEnum);
			if(endSlot == null)
			{
				throw new SlotFoundBySlotEnumNullException("SlotEnum: " + endSlotEnum);
			}

			var startCharacter = startSlot.Character;
			var endCharacter = endSlot.Character;

			// 위치만 바꿔주면 나머지 상태는 프리젠테이션 중에 서버가 따로 보내준다.
			Slot.Link(startSlot, endCharacter);
			Slot.Link(endSlot, startCharacter);

			Func<Transform, Vector3, Tween> swapToAction = GetSwapAction(sourceName, triggerType);

			var seq = DOTween.Sequence();

			if (startCharacter != null)
			{
				// The slot's world x and z are packed into a Vector2, passed as a Vector3 with z =
				// 0, and cast back in DOMoveXZ. For example, an end slot at (4, 0, 7) becomes (4,
				// 7), then (4, 7, 0), then an XZ move to x 4, z 7.
				Vector2 swapPos = new Vector2(endSlot.transform.position.x, endSlot.transform.position.z);
				// Both moves go into one sequence, so the start character finishes its move before
				// the end character begins.
				seq.Append(swapToAction(startCharacter.transform, swapPos));
				seq.AppendCallbackFix(() =>
				{
					new OnMoveCompleteMessage { CardID = startCharacter.Card.CardId }.Dispatch();
				});
				var isMine = MyPlayerNo == startCharacter.Card.Controller;
				endSlot.DetermineBackState(startCharacter.Card.Controller, isMine, false);
				var cardData = Data.DB.CardDataRepository.GetCardData(startCharacter.Card.Name);
				endSlot.SetRarityState(cardData.rarity);
				CheckSlotFromCardIdNull(startCardId, startSlotEnum, slotEnumFromStartCardId, startCharacter.Card.CardId);
			}

			// The start slot takes the end character's controller and rarity, or becomes Neutral
			// when there was no end character.
			if (endCharacter != null)
			{
				Vector2 swapPos = new Vector2(startSlot.transform.position.x, startSlot.transform.position.z);
				seq.Append(swapToAction(endCharacter.transform, swapPos));
				seq.AppendCallbackFix(() =>
				{
					new OnMoveCompleteMessage { CardID = endCharacter.Card.CardId }.Dispatch();
				});
				var isMine = MyPlayerNo == endCharacter.Card.Controller;
				startSlot.DetermineBackState(endCharacter.Card.Controller, isMine, false);
				var cardData = Data.DB.CardDataRepository.GetCardData(endCharacter.Card.Name);
				startSlot.SetRarityState(cardData.rarity);
				CheckSlotFromCardIdNull(endCardId, endSlotEnum, slotEnumFromEndCardId, endCharacter.Card.CardId);
			}
			else
			{
				startSlot.DetermineBackState(PlayerNo.Neutral, false, false);
			}

			Holder.Add(seq);
		}

		/// <summary>
		/// The default action moves in XZ using the shared swap duration and ease. A custom action
		/// is used only when a source name and trigger type are given, the trigger's presentation
		/// data exists, and the source name matches one of the two cases below. The custom action
		/// takes its duration from "SwapDuration" and its ease from "SwapEasing".
		/// </summary>
		public Func<Transform, Vector3, Tween> GetSwapAction(string sourceName, TriggerType? triggerType)
		{
			var defaultAction = (Func<Transform, Vector3, Tween>)((target, position) =>
			{
				var duration = PresentationDataRepository.Data.Character.CharacterSwapDuration;
				var ease = PresentationDataRepository.Data.Character.CharacterSwapEase;
				var tween = target.DOMoveXZ((Vector2)position, duration).SetEase(ease);
				return tween;
			});

			if (sourceName.IsNullOrEmpty() || triggerType == null)
			{
				return defaultAction;
			}

			var presentationData = CardDataRepository.GetCardPresentationData(sourceName);
			var triggerData = presentationData.GetTriggerData(triggerType.Value);
			var triggerPresentationData = CardDataRepository.GetTriggerPresentationData(triggerData.GetPresentationName());
			if (triggerPresentationData == null)
			{
				return defaultAction;
			}

			var timingDict = triggerPresentationData.TriggerTiming;
			var easingDict = triggerPresentationData.TriggerEasing;

			switch (sourceName)
			{
				case "AgentCoulsonPhillipCoulson":
				case "NovaRichardRider":
					return (target, position) =>
						target.DOMoveXZ((Vector2)position, timingDict["SwapDuration"]).SetEase(easingDict["SwapEasing"]);

				default:
					return defaultAction;
			}
		}
		#endregion

		#region SetCharacterHP

		/// <summary>
		/// The HP, max HP, attack and standby setters do nothing when the card has no character on
		/// the field.
		/// </summary>
		public void SetCharacterHP(int cardID, int hp)
		{
			var slot = GetSlot(cardID);
			if (slot == null || slot.Character == null)
				return;

			var character = slot.Character;
			character.SetHP(hp);
		}

		public void SetCharacterHPMax(int cardID, int hp)
		{
			var slot = GetSlot(cardID);
			if (slot == null || slot.Character == null)
				return;

			var character = slot.Character;
			character.SetHPMax(hp);
		}
		#endregion

		#region SetCharacterATK

		public void SetCharacterATK(int cardID, int atk)
		{
			var slot = GetSlot(cardID);
			if (slot == null || slot.Character == null)
				return;

			slot.Character.SetATK(atk);
		}
		#endregion

		#region SetCharacterStandbyMark

		public void SetCharacterStandbyMark(int cardID, bool isSet)
		{
			var slot = GetSlot(cardID);
			if (slot == null || slot.Character == null)
				return;

			slot.Character.SetStandbyMark(isSet);
		}
		#endregion

		#region CharacterMeleeAttack

		[Handler]
		void CharacterMeleeAttackHandle(CharacterMeleeAttackMessage msg)
		{
			CharacterMeleeAttack(msg.CardID, msg.PresentationData, msg.OnHitAction, msg.TargetSlotEnum, msg.ShowRedBlink);
		}
		#endregion

		#region CharacterRangeAttack

		[Handler]
		void CharacterRangeAttackHandle(CharacterRangeAttackMessage msg)
		{
			CharacterRangeAttack(msg.CardID, msg.PresentationData, msg.TargetPosition);
		}
		/// <summary>
		/// Runs an optional backstep, then the fire recoil, then the return, as one sequence added
		/// to Holder. The target position comes from the message and is not derived from a slot.
		/// </summary>
		void CharacterRangeAttack(int cardId, RangeAttack presData, Vector3 targetPosition)
		{
			var slot = GetSlot(cardId);
			if (slot == null)
				return;

			var character = slot.Character;
			if (character == null)
				return;

			var seq = DOTween.Sequence();

			if (presData.Backstep.UseBackstep)
				seq.Append(CharacterBackstep(slot, character.transform, targetPosition, presData.Backstep));
			seq.Append(CharacterFireAction(character.transform, targetPosition, presData.Advance));
			seq.Append(CharacterReturn(character.transform, slot.transform.position, presData.Return));

			Holder.Add(seq);
		}

		void CharacterMeleeAttack(int cardId, MeleeAttack presData, Action onHitAction, int targetSlotEnum, bool showRedBlink)
		{
			var slot = GetSlot(cardId);
			if (slot == null)
				return;

			var character = slot.Character;
			if (character == null)
				return;

			// targetSlotEnum -1 means the opposing leader. The red blink is dispatched only for a
			// real target slot when showRedBlink is set.
			var targetPosition = GetSlotEnumPosition(cardId, targetSlotEnum);

			if (targetSlotEnum != -1)
			{
				if (showRedBlink)
				{
					new TriggerStartEffect() { HitBlinkList = new List<Slot>() { GetSlot((SlotEnum)targetSlotEnum) } }.Dispatch();
				}
			}

			var seq = DOTween.Sequence();

			if (presData.Backstep.UseBackstep)
				seq.Append(CharacterBackstep(slot, character.transform, targetPosition, presData.Backstep));
			// OnAdvanceCompleteMessage is dispatched only when an advance step ran. The return to
			// the slot is always appended.
			if (presData.Advance.UseAdvanceStep)
			{
				seq.Append(CharacterAdvanceMelee(character.transform, targetPosition, onHitAction, presData.Advance));
				seq.AppendCallbackFix(() =>
				{
					new OnAdvanceCompleteMessage(character.Card.CardId, targetSlotEnum).Dispatch();
				});
			}
			seq.Append(CharacterReturn(character.transform, slot.transform.position, presData.Return));

			Holder.Add(seq);
		}

		/// <summary>
		/// For -1, the target is the leader target in the attacker's column on the side opposite
		/// the attacker's slot owner. Otherwise the point is pulled back from the target slot's
		/// centre toward the attacker by half the slot height. For example, with the attacker at
		/// (0,0,0), the target at (0,0,10) and a slot height of 4, the result is (0,0,8).
		/// </summary>
		Vector3 GetSlotEnumPosition(int cardId, int targetSlotEnum)
		{
			var pivotside = GetSlot(cardId);
			var targetPlayer = pivotside.PlayerNo != MyPlayerNo ? MyPlayerNo : OpponentPlayerNo;

			Vector3 targetPosition;
			if (targetSlotEnum == -1)
			{
				var fieldTarget = leaderTargets[targetPlayer][pivotside.Column];
				targetPosition = fieldTarget.position;
			}
			else
			{
				var cardSlot = GetSlot((SlotEnum)(targetSlotEnum));
				var fieldTarget = cardSlot.transform;
				var size = Slot.GetSize().y * 0.5f;
				var normalDirection = (cardSlot.transform.position - pivotside.transform.position).normalized;
				targetPosition = fieldTarget.position - normalDirection * size;
			}
			return targetPosition;
		}

		Sequence CharacterFireAction(Transform character, Vector3 targetPosition, CharacterAdvanceRange fireAction)
		{
			var seq = DOTween.Sequence();

			Vector3 direction;
			// Floating recoils straight up. Rebound, and any other value, recoils directly away
			// from the target. The move is relative, covering FireActionDistance over
			// FireActionDuration.
			switch (fireAction.FireActionType)
			{
				case Data.FireAction.Floating:
					direction = Vector3.up;
					break;
				case Data.FireAction.Rebound:
				default:
					direction = (character.position - targetPosition).normalized;
					break;
			}

			var tw = character.DOMove(direction * fireAction.FireActionDistance, fireAction.FireActionDuration).SetRelative();
			tw.SetEase(fireAction.FireActionEase);

			seq.Append(tw);

			return seq;
		}
		#endregion

		#region CharacterBackStep

		[Handler]
		private void OnHandle(CharacterBackStepMessage msg)
		{
			var slot = GetSlot(msg.CardID);
			if(slot == null)
			{
				return;
			}

			var character = slot.Character;
			if(character == null)
			{
				return;
			}

			// The sequence built here runs on its own and is not added to Holder.
			var targetPosition = GetSlotEnumPosition(msg.CardID, msg.TargetSlotEnum);
			CharacterBackstep(slot, character.transform, targetPosition, msg.PresentationData.Backstep);
		}

		Sequence CharacterBackstep(Slot slot, Transform character, Vector3 targetPosition, CharacterBackstep backstep)
		{
			var seq = DOTween.Sequence();

			Vector3 selfPosition = slot.transform.position;
			Vector3 direction = selfPosition - targetPosition;
			direction.Normalize();

			// The character is snapped to its slot first, so the backstep always starts from the
			// slot centre.
			character.position = selfPosition;

			// The first tween covers 95% of the distance in 50% of the duration with the
			// configured ease; the second covers the remaining 5% in the other 50% with the
			// default ease. For example, a distance of 2 and a duration of 0.4 give 1.9 units in
			// 0.2 seconds, then 0.1 units in 0.2 seconds.
			float backstepDelay = 0.95f;
			float returnDelay = 0.5f;

			var tw_1 = character.DOMove(direction * backstep.BackstepDistance * backstepDelay, backstep.BackstepDuration * returnDelay).SetRelative();
			tw_1.SetEase(backstep.BackstepEase);
			var tw_2 = character.DOMove(direction * backstep.BackstepDistance * (1 - backstepDelay), backstep.BackstepDuration * (1 - returnDelay)).SetRelative();

			seq.Append(tw_1);
			seq.Append(tw_2);

			return seq;
		}
		#endregion

		#region CharacterAdvance

		Sequence CharacterAdvanceMelee(Transform character, Vector3 targetPosition, Action onHitAction, CharacterAdvanceMelee advanceMelee)
		{
			var seq = DOTween.Sequence();
			// Starting at 9999 means the first update cannot count as a hit unless the distance is
			// larger than that.
			float formerMagnitude = 9999f;
			bool hitCalled = false;
			var direction = (targetPosition - character.position).normalized;

			// Destination types other than the two handled below leave the destination at the
			// world origin. ToOutOfScreen uses the unit direction scaled by 15 as an absolute
			// position.
			Vector3 destination = Vector3.zero;
			if (advanceMelee.DestinationType == DestiationType.ToTarget)
			{
				destination = targetPosition;
			}
			else if (advanceMelee.DestinationType == DestiationType.ToOutOfScreen)
			{
				destination = direction * 15;
			}

			var advancement = character.DOMove(destination, advanceMelee.AdvanceDuration);

			advancement.SetEase(advanceMelee.AdvanceEase);
			// Each update measures the distance to the target. The first time it grows compared
			// with the previous update, the character has passed its closest point, and
			// onHitAction fires once.
			advancement.OnUpdate(() =>
			{
				if (hitCalled)
				{
					return;
				}
				float presMagnitude = (character.position - targetPosition).magnitude;
				if (formerMagnitude < presMagnitude)
				{
					if (onHitAction != null)
					{
						onHitAction();
					}
					hitCalled = true;
				}
				formerMagnitude = presMagnitude;
			});
			// If the distance never grew, the hit fires when the tween completes, so onHitAction
			// runs exactly once whenever it is not null.
			advancement.OnComplete(() =>
			{
				if ((hitCalled == false) && (onHitAction != null))
				{
					onHitAction();
				}
			});

			seq.Append(advancement);

			return seq;
		}
		#endregion

		#region CharacterReturn

		Sequence CharacterReturn(Transform character, Vector3 slotPosition, CharacterReturn returnData)
		{
			var seq = DOTween.Sequence();
			seq.AppendIntervalFix(returnData.ReturnWaitDuration);
			// Durations of 0.001 or less snap to the slot in a callback after the wait instead of
			// tweening.
			if (returnData.ReturnDuration > 0.001f)
			{
				var retreat = character.DOMove(slotPosition, returnData.ReturnDuration);
				retreat.SetEase(returnData.ReturnEase);
				seq.Append(retreat);
			}
			else
			{
				seq.AppendCallbackFix(() => { character.position = slotPosition; });
			}
			return seq;
		}
		#endregion

		#region HitCharacter

		public void HitCharacter(SlotEnum slotEnum, int damage, CharacterHitData hitData)
		{
			var slot = GetSlot(slotEnum);
			if (slot == null)
				return;

			var character = slot.Character;
			if (character == null)
				return;

			character.PlayDamaged(hitData, damage);
		}
		#endregion

		/// <summary>
		/// Any player number other than MyPlayerNo is treated as the opponent.
		/// </summary>
		public Leader GetLeader(PlayerNo playerNo)
		{
			return playerNo != MyPlayerNo ? OpponentLeader : MyLeader;
		}

		/// <summary>
		/// The index refers to the logic-ordered slots list. An index at or above the count returns
		/// null.
		/// </summary>
		public Slot GetSlotBySlotIndex(int slotIndex)
		{
			if(slots.Count <= slotIndex)
			{
				return null;
			}

			return slots[slotIndex];

		}

		/// <summary>
		/// A linear scan that skips empty slots and returns the first slot whose character has this
		/// card id, or null.
		/// </summary>
		public Slot GetSlot(int cardID)
		{
			foreach (var slot in slots)
			{
				if (slot.Character != null && slot.Character.Card.CardId == cardID)
				{
					return slot;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the module's own list, so changes a caller makes to it affect the module.
		/// </summary>
		public List<Slot> GetSlotAll()
		{
			return slots;
		}

		public Slot GetSlot(SlotEnum slotEnum)
		{
			return slotEnumSlotPair.ContainsKey(slotEnum) ? slotEnumSlotPair[slotEnum] : null;
		}

		public Slot GetRelativeSlot(Slot pivot, int column, int row, bool allowNull = false)
		{
			// The offsets are added to the pivot's presentation position, bounds-checked, and
			// turned into a row-major index. For example, a pivot at column 2, row 1 with offset
			// (-1, +1) gives column 1, row 2, which is index 1 + 2 × Column.
			column += pivot.PresentationColumn;
			row += pivot.PresentationRow;
			if (column < 0 || row < 0 || column >= EvtaRel.Duel.Battlefield.Column || row >= EvtaRel.Duel.Battlefield.Row)
			{
				return null;
			}
			int slotIndex = column + row * EvtaRel.Duel.Battlefield.Column;

			return slots[slotIndex];
		}

		/// <summary>
		/// Collects up to eight neighbours around the pivot, excluding the pivot itself.
		/// Out-of-range positions are dropped, so a corner pivot yields three.
		/// </summary>
		public List<Slot> GetNearSlots(Slot pivot)
		{
			var nearSlots = new List<Slot>();
			for (int column = -1; column <= 1; column++)
			{
				for (int row = -1; row <= 1; row++)
				{
					if (column == 0 && row == 0) // 나 자신 제외
					{
						continue;
					}
					Slot relativeSlot = GetRelativeSlot(pivot, column, row, true);
					if (relativeSlot != null)
					{
						nearSlots.Add(relativeSlot);
					}
				}
			}
			return nearSlots;
		}

		public void ForEachSlot(Action<Slot> slotAction)
		{
			foreach (var slot in slots)
			{
				slotAction(slot);
			}
		}

		public void ForEachCharacter(Action<int, Character> characterAction)
		{
			// Returns quietly before Initialize has built the slots. The index passed is
			// Slot.Index, which is hierarchy order, not the list position.
			if (slots == null)
			{
				return;
			}
			foreach (var slot in slots)
			{
				if (slot.Character != null)
				{
					characterAction(slot.Index, slot.Character);
				}
			}
		}

		public Character FindCharacter(string cardName, bool isOpponent)
		{
			for (int index = 0; index < EvtaRel.Duel.Battlefield.Size; index++)
			{
				var slot = slots[index];
				// Unity's object-to-bool test skips empty slots. The XOR keeps the player's own
				// slots when isOpponent is false and all other slots when it is true. The first
				// name match wins.
				if (slot.Character && (slot.PlayerNo == MyPlayerNo) ^ isOpponent)
				{					
					if (slot.Character.Card.Name == cardName)
					{
						return slot.Character;
					}
				}
			}
			return null;
		}

		public Character FindCharacter(int cardID)
		{
			var slot = GetSlot(cardID);
			return slot != null ? slot.Character : null;
		}

		public void Hide()
		{
			// Card stacks and libraries of every player are deactivated, and all slots are made
			// invisible.
			foreach (var playerNo in EvtaRel.Duel.Duel.GetPlayerNoList())
			{
				cardstacks[playerNo].SetActive(false);
				
				foreach (var slot in slots)
				{
					slot.SetVisible(false);
				}

				libraries[playerNo].SetActive(false);
			}
		}

		public void SetupCampaign(int stageNo)
		{
			Hide();
		}
		public void RecoverCampaign(int stageNo)
		{
		}

		/// <summary>
		/// True between ShowSlots(true) and ShowSlots(false). Resource handlers pass it to the slot
		/// so the cube display matches the broken state.
		/// </summary>
		public bool IsSpikeBroken { get; private set; } = false;

		public void ShowSlots(bool isEffect)
		{
			if (isEffect)
			{
				IsSpikeBroken = true;

				// The cut effect is moved under slotLayer with sorting order -2 and its emission
				// is adjusted. When it completes, the looping effect is started if none exists,
				// then reparented under slotLayer keeping its world position. The slots are hidden
				// right away, without waiting for the effect.
				var eff = CommonTools.EffectTool.PlayOnce("Prefabs/FX/Fx_Duel_slot_cut_001", null, true, (e) =>
				{
					e.transform.SetParent(slotLayer);

					var layer = e.GetOrAddComponent<SortingGroup>();
					layer.sortingOrder = -2;
					var polisher = e.GetOrAddComponent<EffectPolisherProcessor>();
					polisher.MinimumEmissionRateMultiplier = 1;
					polisher.MinimumBurstMultiplier = 0.1f;
					polisher.Process(true);
				}, () =>
				{
					if(SlotEffect == null)
					{
						SlotEffect = CommonTools.EffectTool.PlayOnce("Prefabs/FX/Fx_Duel_slot_cut_roop", null, false, null, null, false);
					}

					SlotEffect.transform.SetParent(slotLayer, true);
				}, false);

				HideSlots();
			}

			else
			{
				IsSpikeBroken = false;

				foreach (var slot in slots)
				{
					slot.SetVisible(true);
				}
			}
		}

		public void HideSlots()
		{
			foreach (var slot in slots)
			{
				slot.SetVisible(false);
			}
		}

		public void ShowLibraryAndUsedZone()
		{
			FadeLibraryAndUsedZone(0, 1, false);
		}
		public void HideLibraryAndUsedZone(bool direct)
		{
			FadeLibraryAndUsedZone(1, 0, direct);
		}

		/// <summary>
		/// Both card stacks and libraries are activated and given a CanvasGroup if they lack one.
		/// direct sets the end alpha at once; otherwise the alpha starts at fromAlpha and fades to
		/// toAlpha over BattlefieldAppearDuration through tweens in Holder. Hiding leaves the
		/// objects active at alpha 0.
		/// </summary>
		void FadeLibraryAndUsedZone(float fromAlpha, float toAlpha, bool direct)
		{
			float duration = PresentationTimingConstants.BattlefieldAppearDuration;

			foreach (var playerNo in new[] { PlayerNo.Player1, PlayerNo.Player2 })
			{
				//cardstack
				var cardstack = cardstacks[playerNo];
				cardstack.SetActive(true);
				var cardstackCanvasGroup = cardstack.GetOrAddComponent<CanvasGroup>();
				var library = libraries[playerNo];
				library.SetActive(true);
				var libraryCanvasGroup = library.GetOrAddComponent<CanvasGroup>();
				if (direct)
				{
					cardstackCanvasGroup.alpha = toAlpha;
					libraryCanvasGroup.alpha = toAlpha;
				}
				else
				{
					cardstackCanvasGroup.alpha = fromAlpha;
					Holder.Add(cardstackCanvasGroup.DOFade(toAlpha, duration));
					libraryCanvasGroup.alpha = fromAlpha;
					Holder.Add(libraryCanvasGroup.DOFade(toAlpha, duration));
				}
			}
		}

		public class HideCharactersExceptMessage : PresentationMessageBase
		{
			/// <summary>
			/// Card ids whose characters and slots stay visible while every other slot is hidden.
			/// </summary>
			public List<int> ExceptList;
		}

		public class ShowCharactersMessage : PresentationMessageBase
		{
		}

		public class SweepMessage : PresentationMessageBase
		{
			/// <summary>
			/// Compared with MyPlayerNo to decide which side's radar the slot shows.
			/// </summary>
			public PlayerNo PlayerNo;
			public SlotEnum SlotEnum;
			public int ResourceCount;
		}

		public class SetResourceMessage : PresentationMessageBase
		{
			/// <summary>
			/// The target slot is carried directly, so the handler does no lookup by enum.
			/// </summary>
			public Slot Slot;
			public int Resource;
		}
	}
}
