/*
 * Moves the defending leader during an all-out attack start and snaps it back afterwards. The
 * constructor saves the leader's local position and reads a start delay and a move duration. Play
 * waits the delay, then tweens the leader by a fixed offset from the saved position and restores
 * that position as soon as the tween completes.
 */
using DG.Tweening;
using IxmeZa;
using UnityEngine;

namespace ClientMV.DuelScene
{
    class AllOutAttackStartDefenderLeaderMoveSequence
    {
        public AllOutAttackStartDefenderLeaderMoveSequence(Leader defenderLeader)
        {
            this.defenderLeader = defenderLeader;
            
            // The flag is the defender's IsOpponent value, which is the opposite of the defender's
            // own side, so the timings are read with the same side flag as the attacker sequence
            // for the other leader.
            var isMyLeaders = defenderLeader.IsOpponent;
            startDelay = sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.LeaderMove, isMyLeaders).GetFloat();
            moveDownDuration = sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.LeaderRising, isMyLeaders).GetFloat();

            SaveInitialState();
        }

        private void SaveInitialState()
        {
            // This uses the leader's own transform, not the FigureTransform that the attacker
            // sequence moves.
            initPosition = defenderLeader.transform.localPosition;
        }
        
        private void RollBackToInitialState()
        {
            defenderLeader.transform.localPosition = initPosition;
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
            // The target is relative to the saved position. A leader saved at (1,0,0) moves to
            // (-0.59,-0.17,4.37), then jumps straight back when the tween completes.
            defenderLeader.transform.DOLocalMove(initPosition + LeaderMoveTarget(), moveDownDuration)
                .OnComplete(() =>
                {
                    RollBackToInitialState();
                });
        }

        private Vector3 LeaderMoveTarget()
        {
            return new Vector3(-1.59f, -0.17f, 4.37f);
        }

        private Leader defenderLeader;
        private float startDelay;
        private float moveDownDuration;
        private Vector3 initPosition;
        private AllOutAttackSequenceDataGetter sequenceDataGetter = new AllOutAttackSequenceDataGetter();
    }
}
