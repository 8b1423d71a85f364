/*
 * Script action that changes the objective display entry of the given type. It emits one
 * SetObjectiveController execution with the text and show flag as given.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    /// <summary>
    /// 목표 표시(스테이지 번호, 미션 설명...)를 바꾼다. 이미 번역된 글을 보내므로 번역 키는 없다.
    /// </summary>
    public class DuelActionSetObjectiveControllerScript : DuelActionBase
    {
        [JsonProperty] private readonly ObjectiveControllerType type;
        [JsonProperty] private readonly string text;
        [JsonProperty] private readonly bool isShow;

        public DuelActionSetObjectiveControllerScript(PlayerNo playerNo, ObjectiveControllerType type, string text, bool isShow)
            : base(playerNo)
        {
            this.type = type;
            this.text = text;
            this.isShow = isShow;
        }

        public override bool Validate(Duel duel)
        {
            // Unlike the IsDebugUsable script actions, this is accepted in any duel until the duel
            // ends.
            return duel.IsDuelEnd == false;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();
            // The second argument is passed as null.
            executions.Add(new SetObjectiveController(type, null, text, isShow));
            return executions;
        }
    }
}
