using System;
using System.Reflection;

namespace DrasaBex
{
    // 하나의 유닛 테스트를 표현하는 엔티티 클래스
    public class TestEntry
    {
        // 이 클래스를 생성하려면 TestExtractor의 static 함수를 사용해야 한다.
        internal TestEntry(MethodInfo method)
        {
            this.Method = method;
        }

        public MethodInfo Method
        {
            get;
            private set;
        }

        public Type Type
        {
            get
            {
                return this.Method.DeclaringType;
            }
        }

        // 이 엔트리를 표현하는 문자열 toString
        public override string ToString()
        {
            return this.Type.FullName + "." + this.Method.Name;
        }

        // 이 유닛 테스트가 속한 클래스에 대한 인스턴스를 생성하고 돌려준다.
        public System.Object CreateInstance()
        {
            // The declaring type needs a public parameterless constructor, or Activator throws
            // MissingMethodException.
            return Activator.CreateInstance(this.Type);
        }

        // run test with the given instance
        // - instance should be exist to run a normal test
        // - instance should be null to run a static test
        public System.Object Run(System.Object instance)
        {
            // Passing no arguments means test methods must take no parameters. Exceptions thrown
            // by the test arrive wrapped in TargetInvocationException.
            return this.Method.Invoke(instance, null);
        }
    }
}
