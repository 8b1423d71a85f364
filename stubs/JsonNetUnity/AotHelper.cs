// Stands in for Newtonsoft.Json.Utilities.AotHelper of the Unity build of Json.NET: on an AOT (IL2CPP) build it makes the
// compiler keep the generic collection types that deserialization creates by reflection. A JIT runtime compiles them
// when they are first used, so here there is nothing to keep.
namespace Newtonsoft.Json.Utilities
{
    public static class AotHelper
    {
        public static void EnsureList<T>()
        {
        }

        public static void EnsureDictionary<TKey, TValue>()
        {
        }
    }
}
