/*
 * Keeps each player's matching-line highlights in step with that player's set of matched slots.
 * UpdateMatchingLines runs Process for each side. Process finds straight runs with CalculateLines
 * and four recursive searches, despawns shown lines whose endpoints no longer match a run, and
 * draws only the runs not yet shown. Lines come from a pool of MatchingLine objects, which
 * MatchingLine.Despawn refills. Lines are also removed when a slot's character is removed, and a
 * presentation message can hide or show them without despawning.
 */
using System.Collections;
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
    public class MatchingLineModule : Module
    {
        public enum LineState
        {
            My_Match,
            Opp_Match
        }
        
        [Injection] private BattlefieldModule battlefield;
        [Injection] private DuelSceneMainModule duelScene;

        [SceneObject("Battlefield/MatchingLineLayer")]
        private Transform layer;

        private const string PREFAB_PATH = "Prefabs/UI/MatchingLine";
        private GameObject prefab;
        
        private HashSet<SlotEnum> currentMySlots;
        private HashSet<SlotEnum> currentOppSlots;
 
        /// <summary>
        /// Shared with MatchingLine.Despawn, which pushes lines back here. DrawLines pops from this
        /// pool and instantiates a new line only when it is empty.
        /// </summary>
        public readonly Stack<MatchingLine> Pool = new Stack<MatchingLine>(); // 풀링에 이용할 값

        private List<MatchingLine> myActiveLines; // 현재 활성화 된 매칭 라인
        private List<MatchingLine> oppActiveLines; // 현재 활성화 된 매칭 라인

        public override void OnRegistered()
        {
            base.OnRegistered();
            
            myActiveLines = new List<MatchingLine>();
            oppActiveLines = new List<MatchingLine>();

            currentMySlots = new HashSet<SlotEnum>();
            currentOppSlots = new HashSet<SlotEnum>();

            prefab = BundleResources.Load<GameObject>(PREFAB_PATH);
            // Twelve inactive lines are created under the layer up front, so early draws do not
            // need to instantiate.
            for (int i = 0; i < 12; i++)
            {
                GameObject instance = Instantiate(prefab, layer);
                MatchingLine matchingLine = instance.GetOrAddComponent<MatchingLine>();
                instance.SetActive(false);
                Pool.Push(matchingLine);
            }
        }

        public void UpdateMatchingLines(
            HashSet<SlotEnum> myMatchedSlots,
            HashSet<SlotEnum> oppMatchedSlots
        )
        {
            // Each side has its own slot set and active list, so one player's update never touches
            // the other player's lines.
            Process(currentMySlots, myMatchedSlots, myActiveLines, LineState.My_Match);
            Process(currentOppSlots, oppMatchedSlots, oppActiveLines, LineState.Opp_Match);
        }

        // 타일 사망 시점 체크 하는 로직
        public void OnCharacterRemoval(SlotEnum slotEnum)
        {
            // Both sides are checked because either player's lines may pass through the removed
            // slot.
            RemoveSlotFromLines(myActiveLines, slotEnum);
            RemoveSlotFromLines(oppActiveLines, slotEnum);
        }
        
        private void RemoveSlotFromLines(List<MatchingLine> matchingLines, SlotEnum slotEnum)
        {
            // matchingLines가 null일 수 있으니 방어 코드
            if (matchingLines == null)
            {
                return;
            }
            
            // Walking backward stops RemoveAt from shifting entries that have not been visited
            // yet.
            for (int i = matchingLines.Count - 1; i >= 0; i--)
            {
                MatchingLine line = matchingLines[i];
                List<SlotEnum> slots = line.GetSlots();

                if (slots != null && slots.Contains(slotEnum))
                {
                    line.Despawn();
                    matchingLines.RemoveAt(i);  // index 기반으로 안전하게 제거
                }
            }
        }

        public void SetActiveLines(bool myLines, bool active)
        {
            // Lines are only shown or hidden here. They stay in the active list with their slots,
            // so a later Process still compares against them.
            List<MatchingLine> matchingLines = myLines ? myActiveLines : oppActiveLines;

            foreach (var line in matchingLines)
            {
                if (line != null)
                {
                    line.gameObject.SetActive(active);
                }
            }
        }

        private void Process(
            HashSet<SlotEnum> oldSlots,
            HashSet<SlotEnum> newSlots,
            List<MatchingLine> matchingLines,
            LineState state
        )
        {
            // 식이 정리된 상태면 디스폰
            if (newSlots == null || newSlots.Count < 3)
            {
                // Fewer than three matched slots cannot form a line, so every shown line for this
                // side is despawned and the list is cleared.
                foreach (var line in matchingLines)
                {
                    if (line != null)
                    {
                        line.Despawn();
                    }
                }
                matchingLines.Clear(); // 리스트도 초기화
                return;
            }
            
            // 현재 표시된 슬롯과 새로 식이 붙은 슬록이 다르면
            if (oldSlots.SetEquals(newSlots) == false)
            {
                // 갱신
                oldSlots = new HashSet<SlotEnum>();
                oldSlots.AddRange(newSlots);
            
                // 현재 표시된 슬롯과 새로 식이 붙은 슬록들을 뽑아내서 라인 리스트를 만들어낸다.
                List<List<SlotEnum>> newLines = this.CalculateLines(newSlots);
            
                // 매칭 라인에 표시중인 라인 중 현재 식이 성립되지 않은 라인들은 디스폰 시키고
                List<List<SlotEnum>> removalLines = new List<List<SlotEnum>>();
                // A shown line survives if any new run has the same first and last slot; otherwise
                // it is despawned. The loop runs backward so RemoveAt stays in step.
                for (int i = matchingLines.Count - 1; i >= 0; i--)
                {
                    bool foundLine = false;
                    
                    foreach (var newLine in newLines)
                    {
                        foundLine |= this.IsSameLine(newLine, matchingLines[i].GetSlots());
                    }

                    if (foundLine == false && matchingLines[i] != null)
                    {
                        matchingLines[i].Despawn();
                        matchingLines.RemoveAt(i);
                    }
                }
            
                // New runs with no shown counterpart are collected in removalLines. Only these are
                // drawn, so lines that are unchanged are not redrawn.
                foreach (List<SlotEnum> newLine in newLines)
                {
                    bool foundLine = false;
                    
                    foreach (var oldLine in matchingLines)
                    {
                        foundLine |= this.IsSameLine(newLine, oldLine.GetSlots());
                    }
                    
                    // 아직 표시 중인 라인이 아니면
                    if (foundLine == false)
                    {
                        // removalLines에 추가한다. (새로운 라인이라는 의미)
                        removalLines.Add(newLine);
                    }
                }

                // 매칭 라인이 새로 생길 경우에만(진짜 새로운 라인 = removalLines를 읽어서)
                if (removalLines.Count > 0)
                {
                    // The sound plays only when at least one new line appears, not when lines are
                    // only removed.
                    SoundModule.PlaySoundGroup("Bf_Stage_3Line");
                }

                // 실제 표시해준다.
                matchingLines.AddRange(this.DrawLines(removalLines, battlefield, state));
            }
        }
        
        // 두 라인이 같은 라인인지 판단
        bool IsSameLine(List<SlotEnum> a, List<SlotEnum> b)
        {
            // Lines shorter than three never match. Otherwise, two lines are equal when their
            // first and last slots agree, whatever lies between: [a,b,c] and [a,d,c] count as the
            // same.
            if (a.Count < 3 || b.Count < 3) return false;
            return a[0] == b[0] && a.LastElement() == b.LastElement();
        }

        private List<MatchingLine> DrawLines(List<List<SlotEnum>> lines, BattlefieldModule battlefield, LineState state)
        {
            List<MatchingLine> matchingLines = new List<MatchingLine>();

            foreach (var line in lines)
            {
                // An empty pool falls back to a fresh instance under the layer.
                GameObject activateLineObject = Pool.Count <= 0
                                                    ? Instantiate(this.prefab, this.layer)
                                                    : Pool.Pop().gameObject;

                MatchingLine matchingLine = activateLineObject.GetOrAddComponent<MatchingLine>();
                matchingLine.SetActive(true);
                // Moving the line to the last sibling draws it above the earlier ones.
                matchingLine.transform.SetAsLastSibling();
                matchingLine.SetLine(line, battlefield, state);

                matchingLines.Add(matchingLine);
            }

            return matchingLines;
        }

        // 새로운 슬롯들을 인자로 받아 바뀐 상황에 맞는 라인을 계산 하여 반환
        private List<List<SlotEnum>> CalculateLines(HashSet<SlotEnum> matchedSlots)
        {
            // 완성된 라인 중복 체크 용도
            Dictionary<int, bool> markedSlotIndices = new Dictionary<int, bool>();
            // Every matched slot starts unmarked. SearchDown indexes this dictionary directly, so
            // each matched index must be present.
            foreach (SlotEnum slot in matchedSlots)
                markedSlotIndices.Add(slot.GetIndex(), false);

            List<List<SlotEnum>> newLines = new List<List<SlotEnum>>();
            // Each matched slot is tried as a start in all four directions. A run is kept only if
            // the search from that start reaches the required depth.
            foreach (SlotEnum startSlot in matchedSlots)
            {
                // 가로 검사
                List<SlotEnum> right = new List<SlotEnum>();
                if (SearchRight(startSlot, matchedSlots, right))
                    newLines.Add(right);

                // 좌하 검사
                right = new List<SlotEnum>();
                if (SearchLeftDown(startSlot, matchedSlots, right))
                    newLines.Add(right);

                // 하단 검사
                right = new List<SlotEnum>();
                if (SearchDown(startSlot, matchedSlots, right, markedSlotIndices))
                    newLines.Add(right);

                // 우하 검사
                right = new List<SlotEnum>();
                if (SearchRightDown(startSlot, matchedSlots, right))
                    newLines.Add(right);
            }

            return newLines;
        }

        // 우측 연속 식 검색
        private bool SearchRight(SlotEnum current, HashSet<SlotEnum> matchSlots, List<SlotEnum> line, int depth = 1)
        {
            // A slot without a character fails the whole run, including the slots already added to
            // the list.
            if (battlefield.GetSlot(current).Character == null) return false; 
            
            line.Add(current);

            // Steps to index+1 while the lane is at most 1. The run succeeds at depth 3 or more;
            // for example, start, +1, +2 gives depth 3.
            if (current.GetLane() <= 1)
            {
                SlotEnum right = (current.GetIndex() + 1).ConvertIndexToSlotEnum();
                if (matchSlots.Contains(right)) 
                    return SearchRight(right, matchSlots, line, ++depth);
            }

            return depth >= 3;
        }

        // 좌하 연속 식 검색
        private bool SearchLeftDown(SlotEnum current, HashSet<SlotEnum> matchSlots, List<SlotEnum> line, int depth = 1)
        {
            if (battlefield.GetSlot(current).Character == null) return false; 
            
            line.Add(current);
            // Steps to index+2 while the line is at most 2 and the lane is at least 1; success
            // needs depth 3.
            if (current.GetLine() <= 2 && current.GetLane() >= 1)
            {
                SlotEnum leftDown = (current.GetIndex() + 2).ConvertIndexToSlotEnum();
                if (matchSlots.Contains(leftDown)) 
                    return SearchLeftDown(leftDown, matchSlots, line, ++depth);
            }

            return depth >= 3;
        }

        // 아래쪽 연속 식 검색
        private bool SearchDown(SlotEnum current, HashSet<SlotEnum> matchSlots, List<SlotEnum> line, Dictionary<int, bool> marked, int depth = 1)
        {
            if (battlefield.GetSlot(current).Character == null) return false; 
            
            line.Add(current);
            
            // Steps to index+3. A marked slot stops the extension, so a slot already in a found
            // vertical run cannot start a second one.
            if (current.GetLine() <= 2 && !marked[current.GetIndex()])
            {
                SlotEnum down = (current.GetIndex() + 3).ConvertIndexToSlotEnum();
                if (matchSlots.Contains(down)) 
                    return SearchDown(down, matchSlots, line, marked, ++depth);
            }
            
            int equalNumber = 4; // 무조건 4개이상 식을 만족해야만 변경 하려는 컨텐츠
            // Vertical runs need depth 4, not the 3 used by the other directions, and on success
            // every slot in the run is marked. Example: four stacked matched slots found from the
            // top give depth 4 and are all marked. Later starts from the lower three then stop at
            // once with depth 1.
            if (depth >= equalNumber)
            {
                foreach (SlotEnum slot in line)
                {
                    marked[slot.GetIndex()] = true;
                }
                return true;
            }

            return false;
        }

        // 우하 연속 식 검색
        private bool SearchRightDown(SlotEnum current, HashSet<SlotEnum> matchSlots, List<SlotEnum> line, int depth = 1)
        {
            if (battlefield.GetSlot(current).Character == null) return false; 
            
            line.Add(current);

            // Steps to index+4 while the line is at most 2 and the lane is at most 1; success
            // needs depth 3.
            if (current.GetLine() <= 2 && current.GetLane() <= 1)
            {
                SlotEnum rightDown = (current.GetIndex() + 4).ConvertIndexToSlotEnum();
                if (matchSlots.Contains(rightDown))
                    return SearchRightDown(rightDown, matchSlots, line, ++depth);
            }

            return depth >= 3;
        }

        /// <summary>
        /// 전송되는 message를 핸들한다.
        /// </summary>
        /// <param name="msg"></param>
        [Handler]
        void OnHandle(Presentation.SetActiveLinesMessage msg)
        {
            // Passes the message's Active flag to SetActiveLines. The list chosen depends on
            // whether the message's player number equals the opponent's.
            SetActiveLines(msg.PlayerNo == this.duelScene.OpponentPlayerNo, msg.Active);
        }
    }
}
