/*
 * Plays the attacker leader's rise at the start of an all-out attack. The constructor reads the
 * LeaderMove and LeaderRising durations for the attacker's side. It saves the figure's position,
 * scale and sorting order, and prepares the particle effect on the leader's billboard. Play shows
 * the effect, waits effectDuration, starts the move, waits risingUpDuration, then despawns the
 * effect. The move raises the sorting order and tweens the figure to a fixed position and scale.
 * One second after those tweens end plus another risingUpDuration, everything saved is written
 * back.
 */
using DG.Tweening;
using IxmeZa;
using UnityEngine;

namespace ClientMV.DuelScene
{
    class AllOutAttackStartAttackerLeaderMoveSequence
    {
        public AllOutAttackStartAttackerLeaderMoveSequence(Leader attackerLeader)
        {
            this.attackerLeader = attackerLeader;
            
            // The side flag is the inverse of IsOpponent, so a leader that is not the opponent
            // counts as mine.
            isMyLeaders = !attackerLeader.IsOpponent;
            // GetFloat is called with no default, unlike the calls in the speech bubble.
            effectDuration = sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.LeaderMove, isMyLeaders).GetFloat();
            risingUpDuration = sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.LeaderRising, isMyLeaders).GetFloat();
            
            Initialize();
        }

        private void Initialize()
        {
            // The state is saved before the effect is created and before anything moves, so
            // rollback returns to the untouched figure.
            SaveInitialState();
            effect = new AllOutAttackStartLeaderMoveEffect(attackerLeader.BillboardTransform, isMyLeaders);
        }

        private void SaveInitialState()
        {
            initPosition = attackerLeader.FigureTransform.localPosition;
            initScale = attackerLeader.FigureTransform.localScale;
            initOrder = attackerLeader.SortingOrder;
        }
        
        private void RollBackToInitialState()
        {
            attackerLeader.FigureTransform.transform.localPosition = initPosition;
            attackerLeader.FigureTransform.transform.localScale = initScale;
            attackerLeader.SortingOrder = initOrder;
        }

        public void Play()
        {
            var sequence = DOTween.Sequence();
            sequence.AppendCallbackFix(() =>
            {
                effect.Show();
            });
            // The effect plays alone for effectDuration before the figure starts moving.
            sequence.AppendIntervalFix(effectDuration);
            sequence.AppendCallbackFix(() =>
            {
                DoMove();
            });
            sequence.AppendIntervalFix(risingUpDuration);
            sequence.AppendCallbackFix(() =>
            {
                effect.Despawn();
            });
        }

        private void DoMove()
        {
            // The raised order keeps the figure drawn above the others while it moves; rollback
            // restores the saved order.
            attackerLeader.SortingOrder = 10;

            attackerLeader.FigureTransform.DOLocalMove(LeaderMoveTarget(), risingUpDuration)
                .SetEase(Ease.InQuad);
            attackerLeader.FigureTransform.DOScale(LeaderScaleTarget(), risingUpDuration)
                .SetEase(Ease.InQuad)
                .OnComplete(() =>
                {
                    // With risingUpDuration 0.5, the scale tween ends 0.5 s after DoMove and the
                    // rollback fires 1.5 s later, 2.0 s in total.
                    DOVirtualEx.DelayedCallFix(risingUpDuration + 1, () =>
                    {
                        RollBackToInitialState();
                    });
                });
        }

        private Vector3 LeaderMoveTarget()
        {
            // These are absolute local positions, not offsets from the saved position.
            var result = !isMyLeaders ? new Vector3(-2.6f, -7.52f, 0) : new Vector3(1.86f, 4.3f, 0);
            return result;
        }
        
        private Vector3 LeaderScaleTarget()
        {
            // The scale is 1.56 for my leader and 5.0 for the opponent's.
            return Vector3.one * (isMyLeaders ? 1.56f : 5.0f);
        }

        private Leader attackerLeader;
        private bool isMyLeaders;
        private float effectDuration;
        private float risingUpDuration;
        private AllOutAttackStartLeaderMoveEffect effect;
        private Vector3 initPosition;
        private Vector3 initScale;
        private int initOrder;
        private AllOutAttackSequenceDataGetter sequenceDataGetter = new AllOutAttackSequenceDataGetter();
    }
}
