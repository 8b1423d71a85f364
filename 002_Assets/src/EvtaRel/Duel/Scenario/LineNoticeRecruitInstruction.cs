/*
 * Scenario step that finds every battlefield line, from FirstLine through FourthLine, whose slots
 * have neither a character nor the DisableRecruit flag. It queues a dialogue cutscene, then a
 * recruit notice for each slot of those lines. Every notice receives the instruction's Name,
 * Notice and Option. A non-empty base.Process result is returned in place of all of this.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Action;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Scenario
{
    public class LineNoticeRecruitInstruction : Instruction
    {
        public LineNoticeRecruitInstruction()
        {
        }

        [JsonProperty]
        public List<SlotEnum> SlotList { get; set; }

        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public int Notice { get; set; }

        [JsonProperty]
        public RecruitOption Option { get; set; }
        
        [JsonProperty]
        public bool[] Flags { get; set; }

        public override bool Validate(Duel duel)
        {
            // A null or empty Name fails validation, so no notice can be built without a name.
            if (string.IsNullOrEmpty(Name))
            {
                return false;
            }

            return true;
        }

        public override List<IDuelAction> Process(Duel duel)
        {
            List<IDuelAction> actions = base.Process(duel);
            if(actions.Count > 0)
            {
                return actions;
            }

            // Name and Notice are copied to locals, and every notice built below receives the same
            // values.
            string tempName = Name;
            int tempNotice = Notice;
            Battlefield battlefield = duel.Battlefield;
            List<Slot> list = new List<Slot>();
            // Lines are visited inclusively from FirstLine to FourthLine. A single occupied or
            // recruit-disabled slot rules out the whole line.
            for (int lineNum = Battlefield.FirstLine; lineNum <= Battlefield.FourthLine; lineNum++)
            {
                List<Slot> lineSlotList = battlefield.GetLineSlots(lineNum);
                
                bool bEmpty = true;
                foreach(var slot in lineSlotList)
                {
                    if(slot.GetCharacter() != null || slot.Flags.Contains(SlotFlag.DisableRecruit))
                    {
                        bEmpty = false;
                        break;
                    }
                }
                if(bEmpty == true)
                {
                    // A qualifying line contributes all of its slots, so two qualifying lines
                    // yield one notice for every slot in both lines.
                    list.AddRange(lineSlotList);
                }
            }
            
            // The cutscene is queued once, ahead of the notices, and only when at least one line
            // qualified. Its dialogue is a fixed JSON payload of type Say.
            if(list.Count > 0)
            {
                string text = @"[{""Speeches"":[{""Speaker"":""OpponentLeader"",""Text"":""본부, 전장의 비어있는 가로열에 즉시 지원 요청 바란다!""}],""$type"":""Say""}]";
                actions.Add(new PlayCutsceneScript(PlayerNo, CutsceneType.BattlefieldDialogue, text));
            }
            
            foreach (var slot in list)
            {
                RecruitNoticeScript recruitNoticeScript = new RecruitNoticeScript(PlayerNo, slot.SlotEnum, tempName, tempNotice, Option);
                actions.Add(recruitNoticeScript);
            }

            return actions;
        }
    }
}
