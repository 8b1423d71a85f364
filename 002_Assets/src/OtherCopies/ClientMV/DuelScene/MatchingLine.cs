/*
 * Draws one highlight bar across a row of battlefield slots and hands itself back to the
 * MatchingLineModule pool when done. SetLine places the bar at the midpoint between the first and
 * last slot, turns it to follow them, stretches it, and sets its visual state through
 * StatusSelector. Despawn clears the slots, hides the object and pushes it back into the pool, so
 * the same instance is reused on the next SetLine.
 */
using System.Collections.Generic;
using UnityEngine;
using EvtaRel;
using Melvezo;
using ClientMV.UI;
using UnityEngine.UI;


namespace ClientMV.DuelScene
{
    public partial class MatchingLine : MonoBehaviour
    {
        public bool ReservedDespawn { get; set; } = false;

        void Awake()
        {
            statusSelector = GetComponent<StatusSelector>();
            actualLine = transform.Find("Slot_MatchingLine").GetComponent<RectTransform>();
        }

        public List<SlotEnum> GetSlots()
        {
            return slots;
        }

        public MatchingLine SetLine(List<SlotEnum> line, BattlefieldModule battlefield, MatchingLineModule.LineState state)
        {
            slots = line;

            var start = line[0];
            RectTransform start_slot = battlefield.GetSlot(start).GetComponent<RectTransform>();
            var end = line.LastElement();
            RectTransform end_slot = battlefield.GetSlot(end).GetComponent<RectTransform>();
            var middle = (start_slot.anchoredPosition + end_slot.anchoredPosition) / 2;

            var posistion = start_slot.anchoredPosition - end_slot.anchoredPosition;
            var normalized = posistion.normalized;
            float radian = Mathf.Atan2(normalized.y, normalized.x);
            // Atan2 gives the angle of the end-to-start vector; the extra 90 degrees lines the
            // rect's height axis up with that direction rather than its width axis.
            float degree = radian * Mathf.Rad2Deg + 90;

            // Lengthens the bar past the two slot centres, more for short rows: three slots give
            // 1.3 + 2/2 = 2.3 times the centre distance.
            float adjust = 1.3f + (2.0f / (line.Count - 1));
            float size = Vector2.Distance(start_slot.anchoredPosition, end_slot.anchoredPosition) * adjust;

            actualLine.sizeDelta = new Vector2(actualLine.rect.width, size * 100);
            transform.GetComponent<RectTransform>().anchoredPosition = middle;

            transform.localRotation = Quaternion.Euler(0, 0, degree);
            statusSelector.Set(state.ToString());
            // Cleared here because a pooled instance may come back with the flag set from its
            // previous use.
            ReservedDespawn = false;

            return this;
        }

        public void Despawn()
        {
            var gameSystem = GameSystem.FindModule<MatchingLineModule>();
            var pool = gameSystem.Pool;
            
            slots = new List<SlotEnum>();
            gameObject.SetActive(false);
            pool.Push(this);
            Sound.SoundModule.PlaySoundGroup("Bf_Stage_3Line_cancel", 1);
        }
    }
}
