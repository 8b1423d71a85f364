/*
 * Ends the elimination clean-up phase by refilling the front lines and packing each lane toward
 * the centre, then returns to EliminationBeginPhase. Moves are planned on a clone of the duel.
 * FillFrontLanes runs each move on that clone so later steps see the new board, and every planned
 * move goes through Add into moveDict. Resolve then turns moveDict into move executions against
 * the real duel.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action{
	internal class EndEliminationCleanUpPhase : DuelActionBase {
		
		/// <summary>
		/// Maps each moving character's start slot to its final slot. Add fills it and Resolve
		/// empties it again.
		/// </summary>
		private Dictionary<SlotEnum, SlotEnum> moveDict;

		public EndEliminationCleanUpPhase(PlayerNo playerNo) : base(playerNo){
			moveDict = new Dictionary<SlotEnum, SlotEnum>();
		}
		
		public override bool Validate(Duel duel){
			if(duel.Phase != Phase.EliminationCleanUpPhase) return false;
			
			return true;
		}
		
		public override List<IExecution> Process(Duel duel){
			List<IExecution> executionList = new List<IExecution>();

			executionList.AddRange(Fill(duel));

			executionList.Add(new SetPhase(duel.MyPlayerNo, Phase.EliminationBeginPhase, 0));
			return executionList;
		}

		private List<IExecution> Fill(Duel duel){

			List<IExecution> executionList = new List<IExecution>();

			// 結果をシミュレートするためにCloneして結果シミュレートしてみる
			Duel _duel = duel.Clone() as Duel;
			if(_duel == null) throw new Exception("Duel Clone Failure");
			FillFrontLanes(_duel);
			CompressLines(_duel);

			// Only moveDict carries the simulated result across. The executions are built from the
			// real duel's characters in their current slots.
			executionList.AddRange(Resolve(duel));

			return executionList;
		}
		
		private void FillFrontLanes(Duel duel){
			// White -> Black側の前線
			List<Slot> me = duel.Battlefield.GetEliminationLaneEmptySlots(Battlefield.EliminationMyFrontLane);
			
			// Empty slots farthest from the centre are filled first, each from its nearest backup.
			if(me.Count > 0){
				me.Sort(new SlotComparer());
				foreach (Slot slot in me) {
					SlotEnum? re = EliminationDuelCalculator.FindNearestBackup(duel, slot.SlotEnum);
					if(re != null){
						EvtaRel.Duel.Execution.EliminationMoveCharacter move = CreateMoveCharacter(duel, re.Value, slot.SlotEnum);
						Add(re.Value, slot.SlotEnum);
						
						// 予測用なので予測用のDuelのみに反応させる
						move.Execute(duel);
					}
				}
			}
			
			// Black -> White側の前線
			List<Slot> cp = duel.Battlefield.GetEliminationLaneEmptySlots(Battlefield.EliminationOpponentFrontLane);
			
			if(cp.Count > 0){
				cp.Sort(new SlotComparer());
				foreach (Slot slot in cp) {
					SlotEnum? re = EliminationDuelCalculator.FindNearestBackup(duel, slot.SlotEnum);
					if(re != null){
						EvtaRel.Duel.Execution.EliminationMoveCharacter move = CreateMoveCharacter(duel, re.Value, slot.SlotEnum);
						Add(re.Value, slot.SlotEnum);
						
						// 予測用なので予測用のDuelのみに反応させる
						move.Execute(duel);
					}
				}
			}
		}
		
		private void CompressLines(Duel duel){
			for(int i=0;i<Battlefield.EliminationColumn;i++){
				CompressLine(duel, i);
			}
		}
		
		private void CompressLine(Duel duel, int lane){
			// Lanes that are already as packed as possible are left alone.
			int min = EliminationDuelCalculator.CalculateMinimumPossibleGravity(duel, lane);
			int flatnessIndex = EliminationDuelCalculator.CalculateCurrentGravity(duel, lane);
			if(min == flatnessIndex) return;
			
			int meCount = 0;
			int cpCount = 0;
			List<Slot> slots = duel.Battlefield.GetEliminationLaneCharacterSlots(lane);
			foreach (Slot slot in slots) {
				if(EliminationSlotHelper.GetEliminationLine(slot.SlotEnum) < Battlefield.EliminationRow / 2){
					meCount++;
				}else{
					cpCount++;
				}
			}
			
			int len = slots.Count;
			if(len == 0) return;
			
			int line = Battlefield.EliminationRow / 2 - (len + 1) / 2 ;
			
			if(cpCount > meCount && len % 2 == 1){
				line++;
			}
			
			for(int i=0;i<len;i++){
				SlotEnum fromSlotEnum = slots[i].SlotEnum;
				SlotEnum toSlotEnum = EliminationSlotHelper.GetEliminationSlotEnum(line, lane);
				if(fromSlotEnum != toSlotEnum) Add(fromSlotEnum, toSlotEnum);
				line++;
			}
		}
		
		/// <summary>
		/// When a slot that is already the target of a move moves again, the earlier move is
		/// extended instead of a new key being added. For example, S -&gt; F from filling and then
		/// F -&gt; G from packing becomes one move, S -&gt; G.
		/// </summary>
		private void Add(SlotEnum from, SlotEnum to){
			// 1、2、3 -> A、A -> X、X -> B、B -> Y、Y -> C、C -> Z、Z -> N
			// の時にDictionaryのKeyが重複しエラーになるのでそこだけ対応
			// フローチャートにして見るとすぐ分かる
			// 1 -> A
			// 2 -> A
			if(moveDict.ContainsValue(from)){
				foreach (SlotEnum key in moveDict.Keys) {
					if(moveDict[key] == from){
						// 2 -> X
						moveDict[key] = to;
						return;
					}
				}
			}else{
				moveDict[from] = to;
			}
		}
		
		private List<IExecution> Resolve(Duel duel){
			List<IExecution> executionList = new List<IExecution>();

			List<SlotEnum> slotList = new List<SlotEnum>(moveDict.Keys);
			// 1,2 -> A X
			// X -> B
			// Y -> C
			// A -> Y
			// N -> Z
			// Z -> N
			while(slotList.Count > 0){
				SlotEnum from = slotList[0];
				HashSet<SlotEnum> visited = new HashSet<SlotEnum>();
				// Follows the chain from the first pending source while its target is itself a
				// pending source, so the move into a slot nobody still needs to leave is emitted
				// first. The visited set stops the walk on a cycle such as N -> Z, Z -> N.
				while(slotList.Contains(moveDict[from]) && visited.Add(from)){
					from = moveDict[from];
				}
				if(from != moveDict[from]){
					EvtaRel.Duel.Execution.EliminationMoveCharacter move = CreateMoveCharacter(duel, from, moveDict[from]);
					executionList.Add(move);
				}
				// Each source is removed once it is handled, so every key yields at most one move.
				slotList.Remove(from);
				moveDict.Remove(from);
			}

			return executionList;
		}
		
		private class SlotComparer : IComparer<Slot> {  
			public SlotComparer() { }

			public int Compare(Slot slot1, Slot slot2) {
				if(slot1 == null && slot2 == null){
					return 0;
				}else if(slot1 == null){
					return 1;
				}else if(slot2 == null){
					return -1;
				}else{
					int line1 = EliminationSlotHelper.GetEliminationLine(slot1.SlotEnum);
					int line2 = EliminationSlotHelper.GetEliminationLine(slot2.SlotEnum);
					int center = Battlefield.EliminationRow / 2;
					int centerDistance1 = Math.Min(Math.Abs(line1 - center), Math.Abs(line1 - (center + 1)));
					int centerDistance2 = Math.Min(Math.Abs(line2 - center), Math.Abs(line2 - (center + 1)));
					return -(centerDistance1 - centerDistance2);
				}
			}
		}

		private EvtaRel.Duel.Execution.EliminationMoveCharacter CreateMoveCharacter(Duel duel, SlotEnum from, SlotEnum to){
			Slot slot = duel.Battlefield.GetSlot(from);
			Character character = slot.GetCharacter();
			if(character == null) return null;
			
			return new EvtaRel.Duel.Execution.EliminationMoveCharacter(character.CardId, from, to, false, false, 0);
		}
	}
}
