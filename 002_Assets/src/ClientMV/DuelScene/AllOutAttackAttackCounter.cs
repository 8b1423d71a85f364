/*
 * Shows a pooled "N HIT" counter effect for an all-out attack. The constructor only stores
 * placement, color, count and lifetime. PlayAndDestroySelf spawns the prefab chosen for the
 * attacking side, positions it, writes the text, shakes it and schedules its return to the pool
 * after the stored duration. CompleteImmediately ends that schedule early, so the despawn can be
 * forced before the duration has elapsed.
 */
using ClientMV.Presentation;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.DuelScene
{
    public class AllOutAttackAttackCounter
    {
        private Transform parent;
        private Vector3 positionInWorldSpace;
        private Color textColor;
        private int attackCount;
        private float duration;
        private GameObject attackCounterGameObject;
        private Text textComponent;
        private Sequence sequence;

        /// <summary>
        /// Supplies the side-dependent prefab path and offset values; each counter creates its own
        /// getter.
        /// </summary>
        private AllOutAttackSequenceDataGetter sequenceDataGetter = new AllOutAttackSequenceDataGetter();

        public AllOutAttackAttackCounter(Transform parent, Vector3 positionInWorldSpace, Color textColor, int attackCount,
            float duration)
        {
            this.parent = parent;
            this.positionInWorldSpace = positionInWorldSpace;
            this.textColor = textColor;
            this.attackCount = attackCount;
            this.duration = duration;
        }

        /// <summary>
        /// Does nothing when the getter returns a null or empty path or the pool spawns nothing. In
        /// both cases sequence stays null, so a later CompleteImmediately has no effect.
        /// </summary>
        public void PlayAndDestroySelf(bool isAttackerMyLeader)
        {
            string attackCounterPrefabPath =
                sequenceDataGetter.GetPrefabPath(AllOutAttackSequencePrefabType.AttackCount, isAttackerMyLeader);
            if (attackCounterPrefabPath.IsNullOrEmpty() == false)
            {
                attackCounterGameObject =
                    EffectPrefabPool.Spawn(attackCounterPrefabPath, this.parent);
                if (attackCounterGameObject != null)
                {
                    // World position is set first and the offset is then added to localPosition,
                    // so the offset is measured in the parent's local units rather than in world
                    // units.
                    attackCounterGameObject.transform.position = positionInWorldSpace;
                    attackCounterGameObject.transform.localPosition += Offset(isAttackerMyLeader);
                    SetAttackCounterText();
                    // The shake lasts 0.5 seconds with strength 100 and vibrato 100. It is
                    // separate from sequence, so CompleteImmediately does not stop it.
                    attackCounterGameObject.transform.DOShakePosition(0.5f, 100, 100);
                    // The returned sequence is kept so CompleteImmediately can finish it early;
                    // DestroySelf clears it again.
                    sequence = DOVirtualEx.DelayedCallFix(duration, DestroySelf);
                }
            }
        }

        public void CompleteImmediately()
        {
            // Skips when nothing was scheduled or the delay has already finished. Kill(true)
            // completes the sequence before killing it, which in DOTween runs its pending
            // callback.
            if (sequence != null && sequence.IsComplete() == false)
            {
                sequence.Kill(true);
            }
        }

        private Vector3 Offset(bool isAttackerMyLeader)
        {
            // The Vector2 widens to a Vector3 with z = 0, so the offset never moves the counter in
            // depth. x and y are read per side from the extra-key table.
            return new Vector2(
                sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.AttackCounterOffsetX, isAttackerMyLeader).GetFloat(0),
                sequenceDataGetter.GetExtraKey(AllOutAttackExtraKeyType.AttackCounterOffsetY, isAttackerMyLeader).GetFloat(0)
                );
        }

        private void SetAttackCounterText()
        {
            // Takes the first Text on the spawned object or its children; a prefab without one
            // keeps its own text and color.
            textComponent = attackCounterGameObject.GetComponentInChildren<Text>();
            if (textComponent != null)
            {
                textComponent.text = AttackCountText();
                textComponent.color = textColor;
            }
        }

        private void DestroySelf()
        {
            // The guard makes repeated calls despawn only once. Dropping the references keeps this
            // class from touching the pooled instance after it has been returned.
            if (attackCounterGameObject != null)
            {
                EffectPrefabPool.Despawn(attackCounterGameObject);
                attackCounterGameObject = null;
                textComponent = null;
            }

            sequence = null;
        }

        private string AttackCountText()
        {
            // For attackCount 3 this yields "3 HIT".
            return this.attackCount + " HIT";
        }
    }
}
