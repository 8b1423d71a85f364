using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DrasaBex
{
    // Inspection에서 찾은 첫 번째 차이점
    internal class InspectionDiff
    {
        public readonly string path;
        public readonly string a;
        public readonly string b;

        public InspectionDiff(string path, string a, string b)
        {
            this.path = path;
            this.a = a;
            this.b = b;
        }
    }

    // 멤버끼리의 동등성을 비교하는 기능
    // 4가지 case 세부적으로 비교하기: dictionary, ilist, primitive:value, 나머지:field
    internal class Inspection
    {
        /*
         * 특수케이스 
         * 원시 타입은 primitive, equality: int, uint, uint16, int16, sint, string
         * dictionary와 list는 따로 처리
         * 그 외에는 field equality
         */
        public static InspectionDiff FindDiff(string name, System.Object a, System.Object b, bool includeProperty)
        {
            // 둘 다 null 이면 Diff가 없다.
            if (a == null && b == null)
            {
                return null;
            }
            // 둘 중 하나만 null이면 Diff다.
            if (a == null || b == null)
            {
                return new InspectionDiff(name, (a == null ? null : a.ToString()), (b == null ? null : b.ToString()));
            }

            // Returns the first difference found depth first, or null if none. Paths join names
            // with dots, as root.items.2.name.
            Type aType = a.GetType();
            Type bType = b.GetType();

            // 둘의 Type 체크
            if (aType != bType)
            {
                // Types must match exactly. A List<int> and an int[] with the same items differ
                // here.
                return new InspectionDiff(name + ".Type", aType.ToString(), bType.ToString());
            }

            // 원시패턴인 경우
            if (aType.IsPrimitive)
            {
                // Equals on boxed values treats double NaN as equal to NaN, unlike ==.
                if (!a.Equals(b))
                {
                    return new InspectionDiff(name, a.ToString(), b.ToString());
                }

                return null;
            }

            // string이면 primitive로  분류되지 않지만, 원시패턴처럼 처리
            if (aType == typeof(string))
            {
                if (((string)a) != ((string)b))
                {
                    return new InspectionDiff(name, a.ToString(), b.ToString());
                }

                return null;
            }

            // Dictionary 패턴인 경우
            if (aType.GetInterfaces().Contains(typeof(IDictionary)))
            {
                IDictionary aDict = (IDictionary)a;
                IDictionary bDict = (IDictionary)b;

                // Only a's keys are walked. With equal counts, a key missing from b shows as
                // "null" on b's side.
                ICollection aKeys = aDict.Keys;
                ICollection bKeys = bDict.Keys;

                // key값의 개수를 비교
                if (aKeys.Count != bKeys.Count)
                {
                    return new InspectionDiff(name + ".Count", "" + aKeys.Count, "" + bKeys.Count);
                }

                // key값의 갸수는 같고, aDict에 있는 모든 key값이 bDict에도 있도록 비교
                foreach (var key in aKeys)
                {
                    // The first difference reported follows a's key enumeration order.
                    object aValue = aDict[key];
                    if (!bDict.Contains(key))
                    {
                        return new InspectionDiff(name + "." + key, aValue.ToString(), "null");
                    }

                    object bValue = bDict[key];

                    // 쌍을 이룬 key,value의 value에 대해 재귀적으로 호출
                    InspectionDiff inspectionDiff = FindDiff(name + "." + key.ToString(), aValue, bValue, includeProperty);
                    if (inspectionDiff != null)
                    {
                        return inspectionDiff;
                    }
                }
            }
            // List 패턴인 경우
            else if (aType.GetInterfaces().Contains(typeof(ICollection)) && aType.GetInterfaces().Contains(typeof(IList)))
            {
                // Arrays and List<T> land here. Element paths use the index, as name.0.
                int aSize = ((ICollection)a).Count;
                int bSize = ((ICollection)b).Count;

                IList aList = a as IList;
                IList bList = b as IList;

                // list size 비교
                if (aSize != bSize)
                {
                    return new InspectionDiff(name + ".Count", "" + aSize, "" + bSize);
                }

                // 같은 size인 리스트에 대해 모든 index에 대해 재귀적으로 호출
                for (int i = 0; i < aSize; i++)
                {
                    var inspectionDiff = FindDiff(name + "." + i, aList[i], bList[i], includeProperty);
                    if (inspectionDiff != null)
                    {
                        return inspectionDiff;
                    }
                }
            }
            // not Dictionary, not List, not Primitive
            else
            {
                // GetFields with no flags returns only public fields, so private state is never
                // compared.
                var fieldInfoList = aType.GetFields();
                foreach (var fieldInfo in fieldInfoList)
                {
                    if (fieldInfo.IsStatic)
                    {
                        // Static fields belong to the type, not to a or b.
                        continue; // skip static
                    }

                    InspectionDiff inspectionDiff = FindDiff(name + "." + fieldInfo.Name, fieldInfo.GetValue(a), fieldInfo.GetValue(b), includeProperty);
                    if (inspectionDiff != null)
                    {
                        return inspectionDiff;
                    }
                }

                if (includeProperty)
                {
                    var propertyInfoList = aType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
                    foreach (var propertyInfo in propertyInfoList)
                    {
                        if (!propertyInfo.CanRead)
                        {
                            continue; // skip non-readble property
                        }

                        // GetValue with no arguments throws on an indexer.
                        if (propertyInfo.GetIndexParameters().Length > 0)
                        {
                            continue; // skip indexer
                        }

                        // Such a property would lead each level to call the next without end.
                        if (aType.IsValueType && propertyInfo.PropertyType == aType)
                        {
                            continue; // skip value type property returning its own type
                        }

                        // Getters run here, so their side effects and exceptions happen during the
                        // comparison.
                        var aValue = propertyInfo.GetValue(a, new object[] { });
                        var bValue = propertyInfo.GetValue(b, new object[] { });

                        InspectionDiff inspectionDiff = FindDiff(name + "." + propertyInfo.Name, aValue, bValue, includeProperty);
                        if (inspectionDiff != null)
                        {
                            return inspectionDiff;
                        }
                    }
                }
            }

            return null;
        }
    }
}
