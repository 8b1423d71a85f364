/*
 * Scans the concrete subclass once, at construction, for its own non-public instance methods
 * tagged with ConditionFunctionAttribute, and caches each one under its first parameter type and
 * every attribute name it carries. DoPresentation then only looks up and invokes the match, so
 * handlers cost one dictionary lookup per call. DeclaredOnly limits the scan to methods on the
 * runtime type itself, not on intermediate base classes.
 */
using Melvezo;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using EvtaRel.Duel;

using Condition = EvtaRel.Duel.Condition;

namespace ClientMV.DuelScene
{
    public class ConditionPresentationBase
    {
        /// <summary>
        /// Two-key map from condition type and source name to the handler method.
        /// </summary>
        protected Dictionary<Type, string, MethodInfo> MethodPool;

        protected ConditionPresentationBase()
        {
            MethodPool = new Dictionary<Type, string, MethodInfo>();

            // this 인스턴스의 리플렉션을 캐싱해둔다.
            var methodInfos = GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);

            foreach (var methodInfo in methodInfos)
            {
                var attributes = methodInfo.GetCustomAttributes(typeof(ConditionFunctionAttribute), true);
                if (attributes.Length == 0)
                    continue;

                var parameterInfos = methodInfo.GetParameters();
                // The first parameter type becomes the lookup key, and DoPresentation looks up
                // condition.GetType() exactly, so a handler declared for a base condition type
                // never matches a subclass instance.
                var type = parameterInfos[0].ParameterType;

                foreach (ConditionFunctionAttribute attr in attributes)
                {
                    if (attr == null)
                        continue;
                    MethodPool.Add(type, attr.Name, methodInfo);
                }
            }
        }

        public void DoPresentation(Condition condition, string sourceName, Slot to)
        {
            // No registered handler for this type and name means nothing happens.
            if (MethodPool.TryGetValue(condition.GetType(), sourceName, out var value))
            {
                // Handlers must take exactly the condition and the target Slot, in that order,
                // because these two arguments are passed.
                value.Invoke(this, new object[] { condition, to });
            }
        }

        /// <summary>
        /// condition 타입과 sourceName 에 해당하는 Presentation이 존재한다면 실행한다.
        /// </summary>        
        public void DoPresentation(SlotCondition condition, string sourceName, Slot to)
        {
            if (MethodPool.TryGetValue(condition.GetType(), sourceName, out var value))
            {
                value.Invoke(this, new object[] { condition, to });
            }
        }
    }
}
