/*
 * Calls static methods of the runtime assembly given a "Namespace.Class.Method" string. Each call
 * first checks a MethodInfo cache keyed by that string, which is emptied whenever
 * GameSystem.RuntimeAssembly's catalog assembly differs from the one recorded at the last insert.
 * On a miss it splits the name at the last dot, finds the type in that assembly and takes the
 * first static method whose name and argument types match exactly. The enumerator helpers use
 * InvokeWithReturn to wrap a returned IEnumerator in a Chore. Lookup failures are logged and
 * reported as false or null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Melvezo
{
    /// <summary> 클래스 멤버 메소드를 이름으로 찾아 실행하도록 도와주는 클래스 </summary>
    /// <remarks> 문자열로 메소드를 찾기 때문에 느리므로 어쩔 수 없다 </remarks>
    public class RuntimeScript
    {
        const BindingFlags BIND_FLAGS = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
        /// <summary>
        /// Keyed by the name string alone, so one name holds one overload. A call with other
        /// argument types evicts the entry and searches again.
        /// </summary>
        static Dictionary<string, MethodInfo> cachedMethods = new Dictionary<string, MethodInfo>();
        static Assembly lastAssembly;

        public static bool Invoke(string fullMethodName, params object[] parameters)
        {
            // A null retType skips the return-type check, so an entry cached by InvokeWithReturn
            // is reused here too.
            MethodInfo method = FindCached(fullMethodName, null, parameters);
            if ( method == null )
            {
                string classPart, methodPart;
                if ( !Parse(fullMethodName, out classPart, out methodPart) )
                    return false;

                Type type = FindType(classPart);
                if ( type == null )
                {
                    Debug.LogError("RuntimeScript.Invoke(): No such class found: " + fullMethodName);
                    return false;
                }

                method = FindMethod(type, methodPart, parameters);
                if ( method == null )
                {
                    Debug.LogError("RuntimeScript.Invoke(): No such method. Check method name, static, parameter type: " +
                                   fullMethodName);
                    return false;
                }

                // On every miss path FindCached has cleared the cache, removed this entry or found
                // none for the name, so Add meets no existing key.
                AddCached(fullMethodName, method);
            }

            // The target is null because only static methods are searched. Exceptions from the
            // invoked method are not caught here.
            method.Invoke(null, parameters);
            return true;
        }

        public static bool InvokeWithReturn<T>(string fullMethodName, out T ret, params object[] parameters)
        {
            ret = default(T);
            // A cached method is reused only if its declared return type is exactly T.
            MethodInfo method = FindCached(fullMethodName, typeof (T), parameters);
            if ( method == null )
            {
                string classPart, methodPart;
                if ( !Parse(fullMethodName, out classPart, out methodPart) )
                    return false;

                Type type = FindType(classPart);
                if ( type == null )
                {
                    Debug.LogError("RuntimeScript.InvokeWithReturn(): No such class found: " + fullMethodName);
                    return false;
                    }

                method = FindMethod(type, methodPart, parameters);
                if ( method == null )
                {
                    Debug.LogError(
                        "RuntimeScript.InvokeWithReturn(): No such method. Check method name, static, parameter type: " +
                        fullMethodName);
                    return false;
                }

                // Requires exact equality: a method declared to return List<int> is rejected for T
                // = IEnumerable<int>.
                if ( method.ReturnType != typeof (T) )
                {
                    Debug.LogError("RuntimeScript.InvokeWithReturn(): Return type invalid. It should be " +
                                   typeof (T).Name +
                                   " : " + fullMethodName);
                    return false;
                }

                AddCached(fullMethodName, method);
            }

            object r = method.Invoke(null, parameters);
            ret = (T)r;
            return true;
        }

        public static IEnumerator InvokeEnumerator(string fullMethodName, params object[] parameters)
        {
            IEnumerator ret;
            // T is IEnumerator here, so only methods declared to return exactly IEnumerator
            // qualify. A method that returns null gives the same null as a lookup failure.
            if ( !InvokeWithReturn(fullMethodName, out ret, parameters) ) return null;

            return ret;
        }

        // 지정한 Enumerator 메소드를 Chore로 만들어서 반환해준다.
        public static Chore CreateChore(string fullMethodName, params object[] parameters)
        {
            var routine = InvokeEnumerator(fullMethodName, parameters);
            // A null routine, from failure or from the method itself, leads to null instead of a
            // Chore.
            if ( routine == null ) return null;

            return Chore.Create(routine);
        }

        // 지정한 Enumerator 메소드를 Chore로 만들어 실행하고 그 해당 Chore를 반환해준다.
        public static Chore ExecuteChore(string fullMethodName, params object[] parameters)
        {
            var routine = InvokeEnumerator(fullMethodName, parameters);
            if ( routine == null ) return null;

            return Chore.Execute(routine);
        }

        // ------------------------------------------------------------
        //	Helper functions
        // ------------------------------------------------------------
        static MethodInfo FindCached(string fullMethodName, Type retType, object[] parameters)
        {
            Assembly assembly = GameSystem.RuntimeAssembly.Catalog.Assembly;

            // A different catalog assembly empties the whole cache, so no MethodInfo found in an
            // earlier assembly is invoked.
            if ( lastAssembly != assembly )
            {
                cachedMethods.Clear();
                return null;
            }

            MethodInfo m = cachedMethods.GetOrDefault(fullMethodName);
            if ( m == null ) return null;

            // Arguments are rechecked on every call because the key ignores them. A mismatch
            // evicts the entry and forces a fresh search.
            if ( !IsParameterTypeValid(m, parameters) )
            {
                cachedMethods.Remove(fullMethodName);
                return null;
            }

            if ( retType != null && m.ReturnType != retType )
            {
                cachedMethods.Remove(fullMethodName);
                return null;
            }

            return m;
        }

        static void AddCached(string fullMethodName, MethodInfo methodInfo)
        {
            // Records the assembly the entries belong to; FindCached compares against it.
            lastAssembly = GameSystem.RuntimeAssembly.Catalog.Assembly;
            cachedMethods.Add(fullMethodName, methodInfo);
        }

        static bool Parse(string methodName, out string classPart, out string methodPart)
        {
            classPart = null;
            methodPart = null;

            // The class part may contain namespace dots. For "A.B.Run" the pivot is 3, the index
            // of the last dot.
            int pivot = methodName.LastIndexOf('.');
            if ( pivot == -1 )
            {
                Debug.LogError("RuntimeScript.Parse(): Method string should contain class part: " + methodName);
                return false;
            }

            methodName.Slice(pivot, out classPart, out methodPart);

            return true;
        }

        static Type FindType(string typeName)
        {
            Assembly assembly = GameSystem.RuntimeAssembly.Catalog.Assembly;
            // With false, GetType returns null instead of throwing for an unknown name. Nested
            // types need '+' rather than '.'.
            Type type = assembly.GetType(typeName, false);
            return type;
        }

        static MethodInfo FindMethod(Type type, string methodName, object[] parameters)
        {
            // Returns the first static method, in GetMethods order, whose name and arguments fit.
            foreach ( MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static) )
            {
                if ( m.Name != methodName ) continue;

                if ( !IsParameterTypeValid(m, parameters) ) continue;

                return m;
            }

            return null;
        }

        private static bool IsParameterTypeValid(MethodInfo method, object[] parameters)
        {
            ParameterInfo[] infos = method.GetParameters();
            // Counts must match, so an optional parameter still needs an argument.
            if ( infos.Length != parameters.Length ) return false;

            for ( int i = 0; i < parameters.Length; i++ )
            {
                object p = parameters[i];
                Type t = infos[i].ParameterType;

                // A null argument fits any reference-type parameter but no value type.
                if ( p == null )
                {
                    if ( t.IsValueType ) return false;
                    continue;
                }

                // Runtime types must match exactly. An int argument doesn't fit a long or object
                // parameter, and a derived class doesn't fit a base-class parameter.
                if ( p.GetType() != t )
                {
                    return false;
                }
            }

            return true;
        }
    }
}
