using System;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace EvtaRel.Duel
{
    /// <summary>
    /// 클래스는 이름만 같아도 Assembly 이름이 달라지면 다른 클래스로 인식된다. 
    /// json 으로 역직렬화 할때는 이 문제를 처리해주지 않으면 java 응답을 처리할 수 없다.
    /// </summary>
    public class IgnoreAssemblySerializationBinder : DefaultSerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Only the bare type name is used and the JSON's assembly name is ignored, so types
            // are looked up in the calling assembly or mscorlib.
            Type type = Type.GetType(typeName);
            // A resolved type from any assembly other than IExecution's is rejected; a null result
            // is passed on as is.
            if (type != null && type.Assembly != typeof(IExecution).Assembly)
            {
                throw new JsonSerializationException("Type '" + typeName + "' is not allowed for deserialization.");
            }
            return type;
        }
    }
    
    public class ExecutionFactory
    {
        private static readonly string executionNamespacePath = "EvtaRel.Duel.Execution.";
        private static readonly JsonSerializerSettings jset = new JsonSerializerSettings()
        {
            TypeNameHandling = TypeNameHandling.Auto,
            Binder = new IgnoreAssemblySerializationBinder()
        };

        internal static IExecution Create(DuelExecutionItem ex)
        {
            return Create(ex.name, ex.data);
        }

        public static IExecution Create(string name, string data)
        {
            // An unknown name gives null instead of throwing.
            Type triagerType = Type.GetType(executionNamespacePath + name);
            if (triagerType == null) return null;

            var ret = JsonConvert.DeserializeObject(data, triagerType, jset) as IExecution;
            if (ret == null)
            {
                // json data에 설정된 클래스가 IExecution이 아니라면 전투 초기화 과정에서 오류가 난다
                UnityEngine.Debug.Log(data);
            }
            return ret;
        }
    }
}
