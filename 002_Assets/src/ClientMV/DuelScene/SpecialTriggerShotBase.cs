using System;
using System.Collections.Generic;
using ClientMV.Presentation;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 특수 트리거 샷의 베이스: 트리거 자신의 연출을 실행 목록의 제 순서에 넣고,
    /// 나머지 실행들은 각자의 샷을 만들어 이어 붙인다.
    /// </summary>
    public abstract class SpecialTriggerShotBase : TriggerShotBase
    {
        protected SpecialTriggerShotBase()
        {
        }

        /// <summary>
        /// 실행 하나의 샷을 만들어 time 에 이어 붙이고, time 을 그 끝으로 옮긴다.
        /// </summary>
        protected void MakeShotAndMerge(IExecution execution, EvtaRel.Duel.Duel duel, ref float time)
        {
            time = Merge(execution, duel, time);
        }

        /// <summary>
        /// 모집(RecruitCharacter)보다 뒤에 기록된 트리거 실행을 첫 모집 앞으로 옮긴다 (순서는 유지).
        /// </summary>
        protected void MoveTriggerExecutionToFrontOfRecruit(List<IExecution> executions)
        {
            var recruitIndex = executions.FindIndex(e => e is RecruitCharacter);
            if (recruitIndex < 0)
            {
                return;
            }

            var triggers = new List<IExecution>();
            for (var i = recruitIndex + 1; i < executions.Count; i++)
            {
                if (executions[i] is TriggerExecution)
                {
                    triggers.Add(executions[i]);
                }
            }

            foreach (var trigger in triggers)
            {
                executions.Remove(trigger);
            }
            executions.InsertRange(recruitIndex, triggers);
        }

        /// <summary>
        /// 실행들을 순서대로 연출한다: 트리거 실행에서 triggerAction 으로 트리거 연출을 넣고 그 안의 실행들을 이어 붙인 뒤
        /// breakAction 으로 다음 연출까지의 틈을 둔다. 다른 실행은 각자의 샷으로 이어 붙인다.
        /// 트리거 실행이 없으면 트리거 연출을 맨 앞에 둔다.
        /// </summary>
        protected void BuildPresentation(List<IExecution> executions, EvtaRel.Duel.Duel duel, Action triggerAction, Action breakAction)
        {
            if (!executions.Exists(e => e is TriggerExecution))
            {
                if (triggerAction != null)
                {
                    triggerAction();
                }

                if (breakAction != null)
                {
                    breakAction();
                }
            }

            foreach (var execution in executions)
            {
                if (execution is TriggerExecution triggerExecution)
                {
                    if (triggerAction != null)
                    {
                        triggerAction();
                    }

                    if (triggerExecution.Executions != null)
                    {
                        foreach (var inner in triggerExecution.Executions)
                        {
                            MakeShotAndMerge(inner, duel, ref duration);
                        }
                    }

                    if (breakAction != null)
                    {
                        breakAction();
                    }
                }
                else
                {
                    MakeShotAndMerge(execution, duel, ref duration);
                }
            }
        }
    }
}
