/*
 * Builds and caches, per type, the list of instance fields used by KeyValueLine's reflection
 * serialization, and checks text values for the characters that the key=value,... format reserves.
 * GetClassInfo looks in the shared ClassInfoes cache under a lock and builds the entry on a miss.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Melvezo
{
    /// <summary>
    /// 키값 = 포맷의 문자열 처리 편의 함수
    /// </summary>
    public class KeyValueLineParser
    {
        public class ClassInfo
        {
            public Type Type;
            public List<FieldInfo> Fields;
            /// <summary>
            /// True only when every field's type passes IsSupported.
            /// </summary>
            public bool IsSerializable;
        }
        
        // 키/값 타입에 ','와 '='이 들어가지 않도록 관리
        public static readonly char[] INVALID_CHARS = {',', '='};
        
        public static Dictionary<Type, ClassInfo> ClassInfoes = new Dictionary<Type, ClassInfo>();

        #region privates

        static object lockObj = new object();

        #endregion // privates

        public static ClassInfo GetClassInfo(Type type)
        {
            // The lock covers both the lookup and CreateClassInfo's insert, so two threads asking
            // for the same new type cannot both add it and trip Dictionary.Add's duplicate-key
            // exception.
            lock (lockObj)
            {
                var classInfo = ClassInfoes.GetOrDefault(type);
                if (classInfo == null)
                    classInfo = CreateClassInfo(type);
                return classInfo;
            }
        }

        public static bool IsValidString(string str)
        {
            if (str.IsNullOrEmpty())
                return true;

            int index = str.IndexOfAny(INVALID_CHARS);
            return index == -1;
        }

        #region privates

        static ClassInfo CreateClassInfo(Type type)
        {
            ClassInfo classInfo = new ClassInfo();
            classInfo.Type = type;
            // Takes public and non-public instance fields; static fields are left out.
            classInfo.Fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).ToList();
            classInfo.IsSerializable = classInfo.Fields.All(fi => fi.FieldType.IsSupported());
            // Writes the shared cache, so it is only called from GetClassInfo inside the lock.
            ClassInfoes.Add(classInfo.Type, classInfo);
            return classInfo;
        }
        #endregion // privates
    }
}
