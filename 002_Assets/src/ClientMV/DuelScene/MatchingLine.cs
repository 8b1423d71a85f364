/*
 * Draws one highlight bar across a run of battlefield slots, placed at the midpoint of the first
 * and last slot and rotated to join them. MatchingLineModule takes instances from its pool, calls
 * SetLine on them, and returns them with Despawn.
 */
using System.Collections.Generic;
using EvtaRel;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

using ClientMV.UI;
using ClientMV.Sound;

namespace ClientMV.DuelScene
{
    public class MatchingLine : MonoBehaviour
    {
        private StatusSelector statusSelector;
        private RectTransform actualLine;
        /// <summary>
        /// Slots this line covers, in order. The first and last entries decide its position and
        /// angle, and how it is compared with other lines.
        /// </summary>
        private List<SlotEnum> slots;

        public bool ReservedDespawn { get; set; }

        private void Awake()
        {
            this.statusSelector = GetComponent<StatusSelector>();
        
            // The child Slot_MatchingLine is the visible bar whose height is stretched; the root
            // is only moved and rotated.
            this.actualLine = transform.Find("Slot_MatchingLine").GetComponent<RectTransform>();
        }

        public List<SlotEnum> GetSlots()
        {
            return slots;
        }
        
        public MatchingLine SetLine(List<SlotEnum> line, BattlefieldModule battlefield, MatchingLineModule.LineState state)
        {
            this.slots = line;
            SlotEnum first = line[0];
            RectTransform firstSlot = battlefield.GetSlot(first).GetComponent<RectTransform>();
            SlotEnum last = line.LastElement();
            RectTransform lastSlot = battlefield.GetSlot(last).GetComponent<RectTransform>();
            
            // 중점 구하기
            Vector2 center = (firstSlot.anchoredPosition + lastSlot.anchoredPosition) / 2;
            
            // 로테이션 구하기
            Vector2 direction = (firstSlot.anchoredPosition - lastSlot.anchoredPosition).normalized;
            // Atan2 in degrees plus 90 lines the bar's height axis up with the last-to-first
            // direction. For a first slot straight above the last, the direction is (0,1), atan2
            // gives 90, and the rotation is 180.
            float angle = Mathf.Atan2(direction.y, direction.x) * 180f / Mathf.PI + 90;
            
            // 실제  라인 길이 조절
            float length = Vector2.Distance(firstSlot.anchoredPosition, lastSlot.anchoredPosition) * (1.3f + 2f / (line.Count - 1)) ;
            // Length is the endpoint distance times (1.3 + 2/(count−1)), then times 100. For three
            // slots 200 units apart: 200 × 2.3 = 460, so the height is 46000.
            actualLine.sizeDelta = new Vector2(actualLine.rect.width, length * 100);
            
            // 셋팅
            this.GetComponent<RectTransform>().anchoredPosition = center;
            this.transform.localRotation = Quaternion.Euler(0, 0, angle);
            this.statusSelector.Set(state.ToString());
            
            // 초기화
            this.ReservedDespawn = false;
            return this;
        }

        public void Despawn()
        {
            MatchingLineModule matchingLineModule = GameSystem.FindModule<MatchingLineModule>();
            
            var pool = matchingLineModule.Pool;
            // The slot list is emptied before pooling, so a pooled line matches no slot in
            // RemoveSlotFromLines and no line in IsSameLine.
            slots = new List<SlotEnum>();
        
            gameObject.SetActive(false);
            // Despawn only returns the line to the pool; the caller must still remove it from its
            // active list.
            pool.Push(this);
        
            SoundModule.PlaySoundGroup("Bf_Stage_3Line_cancel");
        }
    }
}
