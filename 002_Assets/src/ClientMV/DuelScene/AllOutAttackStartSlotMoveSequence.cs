/*
 * Shifts the battlefield's slot layer and character layer together during an all-out attack start.
 * The constructor reads a start delay and a move duration for the attacker's side. Play waits the
 * delay, then tweens both layers to one fixed local position and sets each back to the local
 * origin when its tween completes.
 */
using DG.Tweening;
using IxmeZa;
using UnityEngine;

namespace ClientMV.DuelScene
{
    class AllOutAttackStartBattlefieldSlotMoveSequence
    {
        public AllOutAttackStartBattlefieldSlotMoveSequence(Transform slotLayer, Transform characterLayer, bool isAttackerMyLeader)
        {
            this.slotLayer = slotLayer;
            this.characterLayer = characterLayer;
            
            // The same LeaderMove and LeaderRising keys as the leader sequences are used, so the
            // layers move in step with the leaders.
            startDelay = sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.LeaderMove, isAttackerMyLeader).GetFloat();
            moveDownDuration = sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.LeaderRising, isAttackerMyLeader).GetFloat();
        }

        public void Play()
        {
            var sequence = DOTween.Sequence();
            sequence.AppendIntervalFix(this.startDelay);
            sequence.AppendCallbackFix(() =>
            {
                DoMove();
            });
        }

        private void DoMove()
        {
            slotLayer.DOLocalMove(SlotMoveTarget(), moveDownDuration)
                .OnComplete(() =>
                {
                    // The reset goes to the local origin rather than a saved position, so both
                    // layers are expected to rest at zero.
                    slotLayer.localPosition = Vector3.zero;
                });
            
            characterLayer.DOLocalMove(SlotMoveTarget(), moveDownDuration)
                .OnComplete(() =>
                {
                    characterLayer.localPosition = Vector3.zero;
                });
        }

        private Vector3 SlotMoveTarget()
        {
            // This is the same vector the defender sequence uses, but here it is an absolute
            // target rather than an offset.
            return new Vector3(-1.59f, -0.17f, 4.37f);
        }

        private Transform slotLayer;
        private Transform characterLayer;
        private float startDelay;
        private float moveDownDuration;
        private AllOutAttackSequenceDataGetter sequenceDataGetter = new AllOutAttackSequenceDataGetter();
    }
}
