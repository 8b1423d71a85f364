/*
 * Applies its attack buff to same-controller cards in any slot that is not adjacent to the main
 * target's slot. The add, remove and undo logic is inherited from EnhanceAttackBySourcePosition;
 * only the inverted adjacency test and a copy that keeps the effect list are defined here.
 */
using System.Linq;

namespace EvtaRel.Duel {
    /// <summary>
    /// （自分と同じプレイヤーの）【隣接枠以外】のキャラクターを攻撃力が一定分だけ強化し、
    /// 攻撃可能な状態に変更するコンディションクラス
    /// </summary>
    public class NotNeighborAttackEnhance : EnhanceAttackBySourcePosition {
        public NotNeighborAttackEnhance(int sourceId, int conditionId, int mainTargetId, int attackEnhance)
            : base(sourceId, conditionId, mainTargetId, attackEnhance) { }

        #region 主な処理

        public override bool IsInside(Duel duel, Slot sourceSlot, Slot slot, int targetId) {
            var sourceController = duel.FindCardDesc(MainTargetId);
            var targetController = duel.FindCardDesc(targetId);

            // Matches the neighbor rule except that adjacency is negated. The own-slot check is
            // what keeps the source slot itself out, whatever IsNeighborSlot reports for it.
            return (sourceSlot != slot
                && sourceController.Controller == targetController.Controller
                && !sourceSlot.IsNeighborSlot(slot));
        }

        public override object Clone() {
            var condition = new NotNeighborAttackEnhance(SourceId, ConditionId, MainTargetId, AttackEnhance);
            condition.ElapsedTurn = ElapsedTurn;
            // The copy gets its own list, so changes to one object's effect list do not show up in
            // the other.
            condition.EffectCardList = EffectCardList.ToList();
            return condition;
        }
        #endregion 主な処理
    }
}
