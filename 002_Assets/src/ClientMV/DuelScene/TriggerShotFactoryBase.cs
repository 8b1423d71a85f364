/*
 * Turns trigger executions from the duel engine into presentation shots by calling shot-building
 * methods that a subclass declares and marks with ShotAttribute. The constructor sorts those
 * methods by parameter type into three pools keyed by method name, and a card's trigger
 * presentation data supplies the FunctionName that picks one of them. Each CreateShot path first
 * fills the protected context fields. Then, when a method was chosen, Invoke calls it by
 * reflection and clears the fields with Reset, so they are meaningful only while that method runs.
 * For a TriggerExecution the result is a list: shots for certain condition executions, the
 * decorated trigger shot, and then shots for the inner executions.
 */
using UnityEngine;
using Melvezo;
using ClientMV.Presentation;
using ClientMV.Data;
using IxmeZa;
using ClientMV.Cutscene;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using EvtaRel.Data;
using System.Collections.Generic;
using System.Reflection;

namespace ClientMV.DuelScene
{
	using static ClientMV.Data.DB;
	public class TriggerShotFactoryBase : Melvezo.Module
	{
		[Injection] protected BattlefieldModule BattlefieldModule;
		[Injection] protected DuelSceneMainModule DuelSceneMainModule;
		[Injection] protected UserSlotInputModule UserSlotInputModule;
		/// <summary>
		/// Per-call context that the invoked shot method reads: From is the source slot, Targets
		/// and LeaderTargets are the resolved targets, and Trigger is the presentation data chosen
		/// for this call.
		/// </summary>
		protected Slot From;
		protected List<Slot> Targets;
		protected List<Leader> LeaderTargets;
		protected TriggerPresentationData Trigger;
		protected Duel Duel;
		/// <summary>
		/// Each pool maps a method name to its method. Because the lookup uses FunctionName, a
		/// method's name acts as its key in the presentation data.
		/// </summary>
		private readonly Dictionary<string, MethodInfo> triggerMethodPool = new Dictionary<string, MethodInfo>();
		private readonly Dictionary<string, MethodInfo> conditionMethodPool = new Dictionary<string, MethodInfo>();
		private readonly Dictionary<string, MethodInfo> uiPresMethodPool = new Dictionary<string, MethodInfo>();
		protected MethodInfo MethodInfo;
		protected TriggerShotHelper TriggerShotHelper;
		/// <summary>
		/// These two stay null unless the subclass declares a Shot method with exactly that name.
		/// When one is null, Invoke returns a null shot for the path that uses it.
		/// </summary>
		private readonly MethodInfo lowQualityDefault;
		private readonly MethodInfo systemConditionPresentation;
		private readonly GraphicsConfigModule.GraphicsConfigQuery graphicsConfigQuery;

		protected TriggerShotFactoryBase()
		{
			// The query reads the NoFX graphics setting, which IsLowQualityMode uses to choose
			// between the two TriggerExecution paths.
			graphicsConfigQuery = new GraphicsConfigModule.GraphicsConfigQuery {
				ConfigType = GraphicsConfigModule.ConfigType.NoFX
			};
			TriggerShotHelper = new TriggerShotHelper();

			// GetType() gives the runtime subclass, and DeclaredOnly limits the search to methods
			// declared on that exact class. Public or static Shot methods are not found.
			const BindingFlags BINDING_FLAGS = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic;

			MethodInfo[] methodInfoArray = GetType().GetMethods(BINDING_FLAGS);

			foreach (MethodInfo methodInfo in methodInfoArray) {
				ShotAttribute shotAttr = methodInfo.GetAttribute<ShotAttribute>();
				if (shotAttr == null) {
					continue;
				}
				ParameterInfo[] parameters = methodInfo.GetParameters();
				// Invoke passes exactly one argument, so any method with a different parameter
				// count is logged and skipped.
				if (parameters.Length != 1) {
					Debug.LogError(methodInfo.Name + " 함수의 파라메터의 갯수는 1개여야 합니다.");
					continue;
				}
				// The name checks come before the parameter-type checks, so these two methods
				// never enter a pool, whatever their parameter type.
				if (methodInfo.Name == "LowQualityDefault") {
					lowQualityDefault = methodInfo;
				} else if (methodInfo.Name == "SystemConditionPresentation") {
					systemConditionPresentation = methodInfo;
				} else if (parameters[0].ParameterType == typeof(TriggerExecution)) {
					triggerMethodPool[methodInfo.Name] = methodInfo;
				} else if (parameters[0].ParameterType == typeof(ConditionTriggerExecution)) {
					conditionMethodPool[methodInfo.Name] = methodInfo;
				} else if (parameters[0].ParameterType == typeof(HandCardUIExecution)) {
					uiPresMethodPool[methodInfo.Name] = methodInfo;
				} else {
					Debug.LogError(methodInfo.Name + " 함수의 파라메터는 TriggerExecution, ConditionTriggerExecution, HandCardUIExecution 중 하나여야 합니다.");
				}
			}
		}

		public override void OnUnregistering()
		{
			// Unregisters the helper from GameSystem, which it joined when it was constructed.
			TriggerShotHelper.Clear();
		}

		/// <summary>
		/// This path does not fill Targets or LeaderTargets. It picks its method from the UI pool
		/// through the hand card's trigger data.
		/// </summary>
		public PresentationShotBase CreateShot(HandCardUIExecution exec, EvtaRel.Duel.Duel duel)
		{
			Duel = duel;
			From = BattlefieldModule.GetSlot(exec.SourceCardId);
			Trigger = GetTriggerPresentationData(exec.TriggerType, exec.SourceCardName);
			MethodInfo = GetMethodInfo(uiPresMethodPool, Trigger);
			return Invoke(exec);
		}

		public PresentationShotBase CreateShot(ConditionTriggerExecution exec, EvtaRel.Duel.Duel duel)
		{
			// A SourceCardId of -1 marks a condition that has no source card. That case goes to
			// the single systemConditionPresentation method instead of a per-card lookup.
			return exec.SourceCardId == -1
				? CreateSystemShot(exec, duel)
				: CreateCommonShot(exec, duel);
		}

		public PresentationShotBase CreateCommonShot(ConditionTriggerExecution exec, EvtaRel.Duel.Duel duel)
		{
			Duel = duel;
			// SourceCardId is nullable here, and both null and -1 leave From null.
			// CreateCommonShot is public, so it can be called without the -1 check in CreateShot.
			From = exec.SourceCardId == null || exec.SourceCardId == -1
				? null
				: BattlefieldModule.GetSlot(exec.SourceCardId.Value);

			Targets = GetSlotTargets(exec.Targets);
			LeaderTargets = GetLeaderTargets(exec.Targets, duel.MyPlayerNo);
			Trigger = GetTriggerPresentationData(exec.TriggerType, exec.SourceCardName);
			MethodInfo = GetMethodInfo(conditionMethodPool, Trigger);
			return Invoke(exec);
		}

		public PresentationShotBase CreateSystemShot(ConditionTriggerExecution exec, EvtaRel.Duel.Duel duel)
		{
			Duel = duel;
			Targets = GetSlotTargets(exec.Targets);
			LeaderTargets = GetLeaderTargets(exec.Targets, duel.MyPlayerNo);
			Trigger = null;
			From = null;
			Trigger = null;
			MethodInfo = systemConditionPresentation;
			return Invoke(exec);
		}

		private PresentationShotBase CreateTriggerShot(TriggerExecution exec, EvtaRel.Duel.Duel duel, MethodInfo methodInfo, TriggerPresentationData trigger)
		{
			Duel = duel;
			Trigger = trigger;
			MethodInfo = methodInfo;
			// From comes from the LastPosition map recorded in the execution rather than from the
			// card's current place. A card with no entry there gets a null From.
			From = GetFromSlot(exec.SourceCardId, exec.LastPosition);
			Targets = GetSlotTargets(exec.Targets);
			LeaderTargets = GetLeaderTargets(exec.Targets, duel.MyPlayerNo);
			// DecorateMessages runs after Invoke has reset the context, so it works from the exec
			// and duel it is passed, not from the fields.
			return DecorateMessages(Invoke(exec), exec, duel);
		}

		public List<PresentationShotBase> CreateShot(TriggerExecution te, EvtaRel.Duel.Duel duel)
		{
			var shots = new List<PresentationShotBase>();
			// Shots for the condition executions picked out by FindPreMergeTargets are put at the
			// front of the result, each with its own battle log.
			List<ConditionTriggerExecution> preMergeTargets = FindPreMergeTargets(te.Executions);
			foreach (ConditionTriggerExecution ctr in preMergeTargets) {
				CreatePreMergeShot(shots, ctr, duel);
			}

			if (IsLowQualityMode()) {
				CreateLowQualityShots(shots, te, duel);
			} else {
				CreateHighQualityShots(shots, te, duel);
			}

			return shots;
		}

		private void CreateLowQualityShots(List<PresentationShotBase> shots, TriggerExecution te, EvtaRel.Duel.Duel duel)
		{
			// Low quality uses one lowQualityDefault shot with no trigger data, decorated like any
			// trigger shot, followed by a shot for each inner execution.
			shots.Add(CreateTriggerShot(te, duel, lowQualityDefault, null));
			shots.AddRange(RequestPresentationShots(te.Executions, duel));
		}

		private void CreateHighQualityShots(List<PresentationShotBase> shots, TriggerExecution te, EvtaRel.Duel.Duel duel)
		{
			TriggerPresentationData trigger = GetTriggerPresentationData(te.TriggerType, te.SourceCardName);
			MethodInfo methodInfo = GetMethodInfo(triggerMethodPool, trigger);
			PresentationShotBase triggerShot = CreateTriggerShot(te, duel, methodInfo, trigger);

			// A null triggerShot means there was no presentation data, no matching method, or the
			// method threw. In that case only the inner executions are shown, with no decoration
			// or end message.
			if (triggerShot == null) {
				shots.AddRange(RequestPresentationShots(te.Executions, duel));
				return;
			}

			shots.Add(triggerShot);
			// When the method's declared return type is UnrolledShotBase, no separate shots are
			// requested for the inner executions.
			if (methodInfo.ReturnType != typeof(UnrolledShotBase)) {
				shots.AddRange(RequestPresentationShots(te.Executions, duel));
			}
		}

		private bool IsLowQualityMode()
		{
			// The query must succeed and the value must equal "True" exactly. Any other text,
			// including "true", selects high quality.
			return graphicsConfigQuery.Query() && graphicsConfigQuery.ConfigValue.Value == "True";
		}

		private MethodInfo GetMethodInfo(Dictionary<string, MethodInfo> methodPool, TriggerPresentationData triggerPresData)
		{
			// A FunctionName of "None", missing data, or a name not in the pool all give null,
			// which Invoke turns into a null shot.
			if (triggerPresData == null || triggerPresData.FunctionName == "None") return null;
			if (!methodPool.ContainsKey(triggerPresData.FunctionName)) return null;
			var methodInfo = methodPool[triggerPresData.FunctionName];
			return methodInfo;
		}

		private PresentationShotBase Invoke(object execution)
		{
			// This return skips Reset, so fields set by the caller stay as they are.
			if (MethodInfo == null) return null;
			PresentationShotBase shot = GetShotCatchExceptions(execution);
			Reset();
			return shot;
		}

		private PresentationShotBase GetShotCatchExceptions(object execution)
		{
			try {
				// The shot method runs on this instance. Exceptions it throws, and a failed cast
				// of its result, are caught here, logged, and turned into a null shot.
				return (PresentationShotBase)MethodInfo.Invoke(this, new[] { execution });
			} catch (System.Exception e) {
				Debug.LogException(e);
				return null;
			}
		}

		private void Reset()
		{
			Duel = null;
			From = null;
			Targets = null;
			LeaderTargets = null;
			Trigger = null;
			MethodInfo = null;
		}

		private List<PresentationShotBase> RequestPresentationShots(List<IExecution> execs, EvtaRel.Duel.Duel duel)
		{
			var shots = new List<PresentationShotBase>();
			foreach (IExecution exec in execs) {
				// Inner executions that have no shot are dropped, and the rest keep their order.
				shots.AddIfNotNull(RequestPresentationShot(exec, duel));
			}
			return shots;
		}

		private PresentationShotBase RequestPresentationShot(IExecution exec, EvtaRel.Duel.Duel duel)
		{
			// Inner executions are handed to the general presentation factory through this query.
			// A failed query gives null.
			var query = new PresentationShotFactoryBase.QueryShot(exec, duel);
			return query.Query() ? query.Shot : null;
		}

		private List<ConditionTriggerExecution> FindPreMergeTargets(List<IExecution> innerExecutions)
		{
			List<ConditionTriggerExecution> popAll = innerExecutions.PopAll<ConditionTriggerExecution>(
				cte => cte.SourceCardName == "IronManBlackAndGoldArmorTonyStark" ||
					cte.SourceCardName == "SpiderManSpiderPunkPeterParker");
			return popAll;
		}

		private void CreatePreMergeShot(List<PresentationShotBase> shots, ConditionTriggerExecution cte, EvtaRel.Duel.Duel duel)
		{
			PresentationShotBase shot = RequestPresentationShot(cte, duel);
			if (shot != null) {
				TimelineList<PresentationMessageBase> messages = shot.GetMessages();
				string message = BattleLogFactory.Trigger(cte.SourceCardName, cte.Targets);
				// The battle log goes in at timeline key 0, ahead of the shot's own messages.
				messages.Add(0, new ShowBattleLog(message));
				shots.AddIfNotNull(shot);
			}
		}

		private PresentationShotBase DecorateMessages(PresentationShotBase shot, TriggerExecution exec, EvtaRel.Duel.Duel duel)
		{
			if (shot == null) return null;
			// For an event card trigger, sets the action-card input flag and adds a speech bubble
			// for the card owner's leader.
			if (exec.TriggerType == TriggerType.EventCard) {
				PlayerNo cardOwner = duel.GetCardOwner(exec.SourceCardId);
				InsertOnCompleteEventCardMessage(shot, cardOwner, duel.MyPlayerNo);
			}
			// An explicit battle log takes priority. Index-based logs are merged in only when the
			// trigger has no battle log of its own.
			if (exec.HasBattleLog) {
				InsertBattleLogMessage(shot, exec.SourceCardName, exec.TriggerType, exec.Targets);
			} else if (exec.Executions.Contains<ShowTriggerBattleLogByIndex>()) {
				InsertBattleLogMessagesByExecution(shot, exec, duel);
			}
			// The end message is placed at the shot's Duration, after everything else has been
			// added.
			AppendTriggerShotEndMessage(shot);
			return shot;
		}

		private void InsertOnCompleteEventCardMessage(PresentationShotBase shot, PlayerNo playerNo, PlayerNo myPlayerNo)
		{
			UserSlotInputModule.HasNoInputAfterActionCard = true;
			var message = new Leader.LeaderNormalSpeech {
				SpeechType = Leader.SpeechType.UsingActionCard,
				Duration = 3,
				BubbleType = SpeechBubbleType.Talk,
				SpeechTarget = playerNo == myPlayerNo
					? Leader.SpeechTarget.MyLeader
					: Leader.SpeechTarget.OpponentLeader
			};
			TimelineList<PresentationMessageBase> messages = shot.GetMessages();
			messages.Add(0, message);
		}

		private void InsertBattleLogMessage(PresentationShotBase shot, string actorName, TriggerType type, List<TargetInfo> targets)
		{
			string message = string.Empty;
			// Leader skills and stage leader skills have their own log texts, and every other
			// trigger type uses the generic trigger text. An empty text adds no message.
			switch (type) {
			case TriggerType.LeaderSkill:
				message = BattleLogFactory.LeaderSkill(actorName, targets);
				break;
			case TriggerType.StageLeaderSkill:
				message = BattleLogFactory.StageLeaderSkill(actorName, targets);
				break;
			default:
				message = BattleLogFactory.Trigger(actorName, targets);
				break;
			}
			if (!message.IsNullOrEmpty()) {
				TimelineList<PresentationMessageBase> messages = shot.GetMessages();
				messages.Add(0, new ShowBattleLog(message));
			}
		}

		private void InsertBattleLogMessagesByExecution(PresentationShotBase shot, TriggerExecution execution, EvtaRel.Duel.Duel duel)
		{
			ShowTriggerBattleLogByIndex removeTarget = null;
			// Each ShowTriggerBattleLogByIndex gets its own shot, and that shot's messages are
			// copied into the trigger shot under the same timeline keys.
			foreach (IExecution exec in execution.Executions) {
				var logExec = exec as ShowTriggerBattleLogByIndex;
				if (logExec == null) continue;
				removeTarget = logExec;
				PresentationShotBase logShot = RequestPresentationShot(exec, duel);
				if (logShot == null) continue;
				TimelineList<PresentationMessageBase> messages = logShot.GetMessages();
				foreach (var pair in messages) {
					TimelineList<PresentationMessageBase> ovmessages = shot.GetMessages();
					ovmessages.Add(pair.Key, pair.Value);
				}
			}
			// This runs inside CreateTriggerShot before the high-quality path requests inner
			// shots, so the log execution removed here is not shown again. Only the last one seen
			// is removed.
			execution.Executions.Remove(removeTarget);
		}

		private void AppendTriggerShotEndMessage(PresentationShotBase shot)
		{
			TimelineList<PresentationMessageBase> messages = shot.GetMessages();
			messages.Add(shot.Duration, new TriggerShotEndMessage());
		}

		protected Slot GetFromSlot(int sourceCardId, Dictionary<int, SlotEnum> lastPosition)
		{
			// Card ids missing from the last-position map give a null slot instead of a failed
			// lookup.
			return !lastPosition.ContainsKey(sourceCardId) ? null : BattlefieldModule.GetSlot(lastPosition[sourceCardId]);
		}

		protected List<Slot> GetSlotTargets(List<TargetInfo> targets)
		{
			var slots = new List<Slot>();
			foreach (TargetInfo target in targets) {
				// Slot and Character targets both become slots, and those without a SlotEnum are
				// skipped. Hero targets are handled by GetLeaderTargets.
				if (target.TargetType == TargetInfo.Type.Slot || target.TargetType == TargetInfo.Type.Character) {
					if (target.SlotEnum == null) continue;
					slots.Add(BattlefieldModule.GetSlot(target.SlotEnum.Value));
				}
			}
			return slots;
		}

		protected List<Leader> GetLeaderTargets(List<TargetInfo> targets, PlayerNo myPlayerNo)
		{
			var leaders = new List<Leader>();
			foreach (TargetInfo target in targets) {
				if (target.TargetType == TargetInfo.Type.Hero) {
					leaders.Add(GetLeader(target.PlayerNo));
				}
			}
			return leaders;
		}

		protected Leader GetLeader(PlayerNo playerNo)
		{
			return BattlefieldModule.GetLeader(playerNo);
		}

		protected List<TriggerExecution> FindTriggerExecutions(List<IExecution> executions)
		{
			var tes = new List<TriggerExecution>();
			foreach (IExecution exec in executions) {
				TriggerExecution te = exec as TriggerExecution;
				tes.AddIfNotNull(te);
			}

			if (tes.Count == 0) {
				// The error is logged but the empty list is still returned.
				Debug.LogError("TriggerExecution이 executions 내에 없습니다.");
			}
			return tes;
		}

		protected Trigger GetTriggerData(TriggerType triggerType, string name)
		{
			Trigger data = null;
			// Unknown card names give null card data, and therefore null trigger data.
			CardPresentationData cardData = CardDataRepository.GetCardPresentationData(name);
			if (cardData != null) {
				data = cardData.GetTriggerData(triggerType);
			}
			return data;
		}

		protected TriggerPresentationData GetTriggerPresentationData(TriggerType triggerType, string actorName)
		{
			Trigger triggerData = GetTriggerData(triggerType, actorName);
			if (triggerData == null) {
				return null;
			}
			// The lookup has two steps: the card's trigger names a presentation, and that name is
			// then resolved to the presentation data that holds FunctionName.
			TriggerPresentationData triggerPresentationBase = CardDataRepository.GetTriggerPresentationData(triggerData.GetPresentationName());
			return triggerPresentationBase;
		}
	}
}
