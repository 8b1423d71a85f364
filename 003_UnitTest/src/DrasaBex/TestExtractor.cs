/*
 * Finds test methods by reflection and makes a TestEntry for each public method marked with
 * TestAttribute, in every class of the given assemblies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DrasaBex
{
    public class TestExtractor
    {
        public static TestEntry[] ExtractTests(Assembly assembly, bool includeSlow = true)
        {
            List<TestEntry> result = new List<TestEntry>();
            foreach (Type type in assembly.GetTypes().Where((t) => t.IsClass))
            {
                result.AddRange(ExtractTests(type, includeSlow));
            }

            return result.ToArray();
        }

        public static TestEntry[] ExtractTests(IEnumerable<Assembly> assemblies, bool includeSlow)
        {
            return assemblies.SelectMany((a) => ExtractTests(a, includeSlow)).ToArray();
        }

        private static IEnumerable<TestEntry> ExtractTests(Type type, bool includeSlow)
        {
            // Since | binds tighter than &&, this parses as has-attribute && (!slow |
            // includeSlow). The attribute is read only when one exists, and with includeSlow false
            // a [Test(true)] method is dropped.
            return from method in type.GetMethods()
                   where 0 < method.GetCustomAttributes(typeof(TestAttribute), false).Count() &&
                   !((TestAttribute)method.GetCustomAttributes(typeof(TestAttribute), false).ElementAt(0)).slow |
                   includeSlow
                   select new TestEntry(method);
        }
    }
}
