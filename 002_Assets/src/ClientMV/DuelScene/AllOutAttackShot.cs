/*
 * Builds the whole message timeline for an all-out attack, either a leader attack or a character
 * elimination, and returns its total length from Build. Each Add step schedules messages at the
 * running duration or merges a sub-shot there, so the call order in BuildPresentationShots and
 * BuildEliminationShot is the playback order. The leader path first fixes options in
 * AllOutAttackOptionModule and builds attacker data; those options then decide which optional
 * segments appear. Both paths block input and hand permissions first and restore them just before
 * the end message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV.Presentation;
using static ClientMV.Data.DB;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;
using IxmeZa;
using MoreMountains.NiceVibrations;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class AllOutAttackShot : PresentationShotBase
	{
		Duel                                         duel;
		PlayerNo                                     playerNo;
		/// <summary>
		/// Both constructors copy into this interface-typed list so leader and character results
		/// share one AllOutAttackAttackerData path.
		/// </summary>
		List<ICombatPerSlotResult>                   combatPerSlotResults;
		bool                                         isFinish;
		bool                                         isPerfect;
		bool                                         isAttackerMyLeader;
		bool                                         isLeaderAttack;
		string                                       attackerLeaderName;
		/// <summary>
		/// Set in Initialize or BuildEliminationShot; every Add step that reads it must run after
		/// that.
		/// </summary>
		AllOutAttackAttackerData<ICombatPerSlotResult> attackerData;
		AllOutAttackOptionModule                       optionModule;
		AllOutAttackSequenceDataGetter              sequenceDataGetter = new AllOutAttackSequenceDataGetter();

		/// <summary>
		/// A single default-initialized entry shared by the block and release permission messages.
		/// </summary>
		static readonly HandModulePermissionType[] handModulePermissions = new HandModulePermissionType[1];

		/// <summary>
		/// Leader attack: isFinish comes from leaderDead, and the attacker's side is set by
		/// comparing playerNo with MyPlayerNo. The side must be set before AttackerLeaderName runs,
		/// which reads it.
		/// </summary>
		public AllOutAttackShot(Duel duel,
								PlayerNo playerNo,
								List<CombatPerSlotLeaderResult> combatPerSlotResults,
								bool leaderDead,
								bool isPerfect)
		{
			this.duel = duel;
			this.playerNo = playerNo;
			this.combatPerSlotResults = new List<ICombatPerSlotResult>();
			foreach (var combatPerSlotResult in combatPerSlotResults)
				this.combatPerSlotResults.Add(combatPerSlotResult);
			isLeaderAttack = true;
			isFinish = leaderDead;
			this.isPerfect = isPerfect;
			isAttackerMyLeader = playerNo == duel.MyPlayerNo;
			attackerLeaderName = AttackerLeaderName();
		}

		/// <summary>
		/// Elimination: results are shuffled, which randomizes which attacker is last and so
		/// becomes the main attacker; it always counts as finishing and never as perfect.
		/// </summary>
		public AllOutAttackShot(
			Duel duel,
			PlayerNo playerNo,
			List<CombatPerSlotCharacterResult> combatPerSlotResults)
		{
			this.duel = duel;
			this.playerNo = playerNo;
			this.combatPerSlotResults = new List<ICombatPerSlotResult>();
			foreach (var combatPerSlotResult in combatPerSlotResults)
				this.combatPerSlotResults.Add(combatPerSlotResult);
			this.combatPerSlotResults.Shuffle();
			isLeaderAttack = false;
			isFinish = true;
			isPerfect = false;
			isAttackerMyLeader = playerNo == duel.MyPlayerNo;
			attackerLeaderName = AttackerLeaderName();
		}

		/// <summary>
		/// Only leader attacks go through options and the funnel report for stage 100000;
		/// elimination takes its own fixed sequence.
		/// </summary>
		public override float Build()
		{
			if(isLeaderAttack)
			{
				if(duel.StageID == 100000)
				{
					var message = new ReportFunnelMessage();
					message.FunnelInfo = "1-0_PlayCard";
					message.Dispatch(null);
				}
				
				BuildShot();
			}
			else
				BuildEliminationShot();
			return duration;
		}

		void BuildShot()
		{
			Initialize();
			BuildPresentationShots();
		}

		/// <summary>
		/// Options must be fixed before BuildPresentationShots queries them, and the initialize
		/// message is sent now, at build time, not scheduled.
		/// </summary>
		void Initialize()
		{
			InitializeAllOutAttackSettings();
			attackerData = new AllOutAttackAttackerData<ICombatPerSlotResult>(combatPerSlotResults);
			InitializeAllOutAttackProcess();
		}

		//근본적인 출력 타임라인 계산
		void BuildPresentationShots()
		{
			// With every option on, the order is: block input, vibration, initiation, quick exit,
			// leader focus, light pillar, group cut-in, combat with side cut-in, release, end.
			AddHoldupUserInput();
			AddVibration();
			if(InitiationEnabled())
				AddShowInitiation();
			AddShowQuickExitButton();
			if(LeaderPopupEnabled())
				AddPlayLeaderFocus();
			else
				AddPlayLeaderSpeech();
			AddPlayLightPillarEffect();
			if(GroupCutInEnabled())
				AddPlayGroupCutIn();
			if(SideCutInEnabled())
				AddPlayCombatShotsWithSideCutIn();
			else
				AddPlayCombatShotsWithoutSideCutIn();
			AddReleaseUserInput();
			AddEndPresentation();
		}

		void InitializeAllOutAttackSettings()
		{
			// When LockOption is set, options determined earlier are kept instead of being redrawn
			// for this attack.
			optionModule = GameSystem.FindModule<AllOutAttackOptionModule>();
			if(!optionModule.LockOption)
				optionModule.DetermineOptions(duel, playerNo, isFinish);
		}

		void AddHoldupUserInput()
		{
			// All blocking messages share the start time, so input, hand cards, card detail popups
			// and gyroscope are held together.
			messages.Add(duration,
						 new DuelSceneMainModule.SetInputBlockMessage { InputBlock = true });
			messages.Add(duration,
						 new MyPlayerHandModuleSetPermissionMessage(handModulePermissions,
																	false));
			messages.Add(duration,
						 new OpponentPlayerHandModuleSetPermissionMessage(handModulePermissions,
																		  false));
			messages.Add(duration,
						 new SetDetailCardPopupPermissionMessage
						 {
							 IsDetailCardPopupPermitted = false
						 });
			messages.Add(duration, new GyroscopeCamera.HoldCall());
			messages.Add(duration, new HideAllInfoWindow());
		}

		void AddShowQuickExitButton()
		{
			var quickExitButtonOptionRepository = QuickExitButtonOptionRepository.IsActive(duel.DuelType);
			if(quickExitButtonOptionRepository)
				messages.Add(duration, new ShowQuickExitButtonMessage());
		}

		void AddVibration()
		{
			// Only finishing attacks vibrate; the elimination constructor always sets isFinish, so
			// elimination always vibrates.
			if(isFinish)
				messages.Add(duration,
							 new VibrateDeviceMsg
							 {
								 Haptic = HapticTypes.Success,
								 HasCustom = true,
								 CustomVibration = CustomAndroidVibration.Default,
								 VibrationConfig = VibrationModule.VibrationConfig.Duel
							 });
		}

		void AddReleaseUserInput()
		{
			messages.Add(duration,
						 new MyPlayerHandModuleSetPermissionMessage(handModulePermissions,
																	true));
			messages.Add(duration,
						 new OpponentPlayerHandModuleSetPermissionMessage(handModulePermissions,
																		  true));
			messages.Add(duration,
						 new SetDetailCardPopupPermissionMessage
						 {
							 IsDetailCardPopupPermitted = true
						 });
			messages.Add(duration,
						 new DuelSceneMainModule.SetInputBlockMessage { InputBlock = false });
			messages.Add(duration, new GyroscopeCamera.ResumeCall());
		}

		void InitializeAllOutAttackProcess()
		{
			new AllOutAttackInitializeMessage().Dispatch(null);
		}

		void AddShowInitiation()
		{
			var timeline = new ShowInitiationShot(
				isAttackerMyLeader,
				sequenceDataGetter
					.GetExtraKey(AllOutAttackExtraKeyType.ShowInitiation,
								 isAttackerMyLeader)
					.GetFloat(),
				attackerData.FormationID);
			// The sub-shot is placed at the current time, and Merge's return value becomes the new
			// running time.
			duration = Merge(timeline, duration);
		}

		void AddPlayLeaderFocus()
		{
			var leaderMoveTimeline = new AllOutAttackLeaderMoveShot(
				isAttackerMyLeader,
				sequenceDataGetter
					.GetExtraKey(AllOutAttackExtraKeyType.LeaderMove, isAttackerMyLeader)
					.GetFloat(),
				combatPerSlotResults.Count);
			// Pulls the running time back by 0.096 so leader focus overlaps the leader-move end;
			// if the move ends at 2.0, focus starts at 1.904.
			duration = Merge(leaderMoveTimeline, duration) - 0.096f;
			var leaderFocusTimeline = new AllOutAttackLeaderFocusShot(
				isAttackerMyLeader,
				sequenceDataGetter.GetDuration(AllOutAttackSequencePrefabType.LeaderFocus,
											   isAttackerMyLeader),
				attackerLeaderName,
				isFinish,
				duel.DuelType);
			duration = Merge(leaderFocusTimeline, duration);
			var cameraMoveTImeline = new AllOutAttackCameraMoveShot(
				isAttackerMyLeader,
				sequenceDataGetter.GetDuration(AllOutAttackSequencePrefabType.CameraMove,
											   isAttackerMyLeader));
			duration = Merge(cameraMoveTImeline, duration);
		}

		void AddPlayLeaderSpeech()
		{
			var speechTimeline = new AllOutAttackLeaderSpeechShot(isAttackerMyLeader,
				attackerLeaderName,
				isFinish,
				duel.DuelType);
			duration = Merge(speechTimeline, duration);
		}
		
		void AddPlayLightPillarEffect()
		{
			var lightPillarTimeline = new EnergyLightDownShot(
				isAttackerMyLeader,
				combatPerSlotResults);
			duration = Merge(lightPillarTimeline, duration);
		}

		void AddPlayGroupCutIn()
		{
			// The group cut-in length is looked up by the number of distinct attackers, not by the
			// number of results.
			var groupCutInTimeline = new AllOutAttackGroupCutInShot(
				isAttackerMyLeader,
				attackerData,
				sequenceDataGetter.GetGroupCutInDuration(attackerData.NumAttackers(),
														 isAttackerMyLeader));
			duration = Merge(groupCutInTimeline, duration);
		}

		void AddPlayCombatShotsWithSideCutIn()
		{
			// Keeps only leader results; the leader constructor supplies only those, so all
			// results pass. This variant differs from the one without side cut-in only by passing
			// true.
			var leaderAttackerData = new AllOutAttackAttackerData<CombatPerSlotLeaderResult>(
				attackerData.CombatResults.OfType<CombatPerSlotLeaderResult>().Select(
					result => result).ToList());
			var leaderCombatTimeline = new AllOutAttackLeaderCombatShot(
				isAttackerMyLeader,
				leaderAttackerData,
				isFinish,
				isPerfect,
				sequenceDataGetter.GetDuration(AllOutAttackSequencePrefabType.RightCutIn,
											   isAttackerMyLeader),
				sequenceDataGetter.GetDuration(AllOutAttackSequencePrefabType.RightCutIn,
											   isAttackerMyLeader),
				true,
				CharacterCutInEnabled(),
				KOPresentationEnabled(),
				duel);
			duration = Merge(leaderCombatTimeline, duration);
		}

		void AddPlayCombatShotsWithoutSideCutIn()
		{
			var leaderAttackerData = new AllOutAttackAttackerData<CombatPerSlotLeaderResult>(
				attackerData.CombatResults.OfType<CombatPerSlotLeaderResult>().Select(
					result => result).ToList());
			var leaderCombatTimeline = new AllOutAttackLeaderCombatShot(
				isAttackerMyLeader,
				leaderAttackerData,
				isFinish,
				isPerfect,
				sequenceDataGetter.GetDuration(AllOutAttackSequencePrefabType.RightCutIn,
											   isAttackerMyLeader),
				sequenceDataGetter.GetDuration(AllOutAttackSequencePrefabType.RightCutIn,
											   isAttackerMyLeader),
				false,
				CharacterCutInEnabled(),
				KOPresentationEnabled(),
				duel);
			duration = Merge(leaderCombatTimeline, duration);
		}

		void AddEndPresentation(bool suppressCameraRollback = false)
		{
			// The end message comes 0.5 after the last shot; camera rollback is suppressed only on
			// the elimination path.
			duration += 0.5f;
			messages.Add(duration,
						 new AllOutAttackEndMessage
						 {
							 SuppressCameraRollback = suppressCameraRollback
						 });
		}

		bool InitiationEnabled()
		{
			return optionModule.GetOption(BattlelineAttackType.UseInitiationOnomatopoeic);
		}

		bool LeaderPopupEnabled()
		{
			return optionModule.GetOption(BattlelineAttackType.UseLeaderPopup);
		}

		bool GroupCutInEnabled()
		{
			return optionModule.GetOption(BattlelineAttackType.UseGroupPanel);
		}

		bool SideCutInEnabled()
		{
			return optionModule.GetOption(BattlelineAttackType.UseSideCutIn);
		}

		bool CharacterCutInEnabled()
		{
			return optionModule.GetOption(BattlelineAttackType.UseLastCharacterPanel);
		}

		bool KOPresentationEnabled()
		{
			// The KO presentation is on unless the duel carries DisableLeaderKO.
			return !duel.HasFlag(DuelFlag.DisableLeaderKO);
		}

		string AttackerLeaderName()
		{
			// Returns an empty name when no BattlefieldModule is found.
			var battlefieldModule = GameSystem.FindModule<BattlefieldModule>();
			if(battlefieldModule != null)
			{
				return !isAttackerMyLeader
						   ? battlefieldModule.OpponentLeader.Name
						   : battlefieldModule.MyLeader.Name;
			}

			return string.Empty;
		}

		/// <summary>
		/// Elimination skips option lookup, the initialize message, initiation and leader focus or
		/// speech, and always plays the group cut-in and character combat with side cut-in.
		/// </summary>
		void BuildEliminationShot()
		{
			attackerData = new AllOutAttackAttackerData<ICombatPerSlotResult>(
				combatPerSlotResults);
			AddHoldupUserInput();
			AddVibration();
			AddShowQuickExitButton();
			AddPlayLightPillarEffect();
			AddPlayGroupCutIn();
			AddPlayCharacterCombatShotsWithSideCutIn();
			AddReleaseUserInput();
			AddEndPresentation(true);
		}

		void AddPlayCharacterCombatShotsWithSideCutIn()
		{
			// Rebuilds attacker data from the character results alone for the character combat
			// shot.
			var characterAttackerData = new AllOutAttackAttackerData<
				CombatPerSlotCharacterResult>(attackerData.CombatResults.OfType<CombatPerSlotCharacterResult>().Select(result => result).ToList());
			var characterCombatTimeline = new AllOutAttackCharacterCombatShot(isAttackerMyLeader,
																			  characterAttackerData,
																			  sequenceDataGetter.GetDuration(AllOutAttackSequencePrefabType.RightCutIn,
																											 isAttackerMyLeader),
																			  sequenceDataGetter.GetDuration(AllOutAttackSequencePrefabType.RightCutIn,
																											 isAttackerMyLeader));
			duration = Merge(characterCombatTimeline, duration);
		}
	}
}
