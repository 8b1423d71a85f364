/*
 * Plays an all-out-attack hit counter and keeps a reference to it, so a new Play or a
 * KillCurrentAttackCounter call first completes the counter started before it.
 */
using Melvezo;
using DG.Tweening;
using IxmeZa;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class AllOutAttackAttackCounterPlayer
    {
        AllOutAttackAttackCounter currentAttackCounter;

        public AllOutAttackAttackCounterPlayer()
        {
        }

        public void Play(Transform parent, Vector3 positionInWorldSpace, bool isAttackerMyLeader, Color textColor, int attackCount, float duration)
        {
            // The previous counter is completed before the field is replaced, so only the newest
            // counter stays referenced.
            KillCurrentAttackCounter();

            currentAttackCounter = new AllOutAttackAttackCounter(parent, positionInWorldSpace, textColor, attackCount, duration);
            currentAttackCounter.PlayAndDestroySelf(isAttackerMyLeader);
        }

        public void KillCurrentAttackCounter()
        {
            if (currentAttackCounter != null)
            {
                currentAttackCounter.CompleteImmediately();
            }
        }
    }
}
