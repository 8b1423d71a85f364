/*
 * Copies, transfers and compares instance fields by reflection, and reads or writes the single
 * field marked [Key]. Each operation first asks GetClassInfo for a per-type field list, which is
 * built once and kept in a static cache shared by all callers. Copy, CopyWithoutKey and Compare
 * demand identical runtime types, while Transfer matches fields by name and type across different
 * types. Copies are shallow, so reference-typed fields end up shared between source and target.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Melvezo
{
    public class Replicator
    {
        private class ItemInfo
        {
            public bool IsKey;
            public bool IsDeepCopyRequired;

            public FieldInfo field;
        }

        /// <summary>
        /// Cached description of a type: items keeps GetFields order, nameToItem indexes the same
        /// entries by field name, and keyItem is null when no field carries [Key].
        /// </summary>
        private class ClassInfo
        {
            public Type type;
            public ItemInfo keyItem;

            public List<ItemInfo> items;
            public Dictionary<string, ItemInfo> nameToItem;
        }

        /// <summary>
        /// Selects instance fields of any visibility; GetFields with these flags does not return a
        /// base class's private fields, so those are never copied or compared.
        /// </summary>
        const BindingFlags BIND_FLAGS = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        static Dictionary<Type, ClassInfo> classes = new Dictionary<Type, ClassInfo>();

        public static object MemberwiseClone(object obj)
        {
            return Reflection.Invoke(obj, "MemberwiseClone");
        }

        public static T MemberwiseClone<T>(T obj)
        {
            return (T)Reflection.Invoke(obj, "MemberwiseClone");
        }

        /// <summary>
        /// Returns false without touching either object when the runtime types differ, even if one
        /// derives from the other; otherwise every field, the key included, is overwritten.
        /// </summary>
        public static bool Copy(object from, object to)
        {
            var fromType = from.GetType();
            var toType = to.GetType();

            if (fromType != toType)
            {
                return false;
            }

            var classInfo = GetClassInfo(fromType);

            foreach (var itemInfo in classInfo.items)
            {
                // shallow copy
                var value = itemInfo.field.GetValue(from);
                itemInfo.field.SetValue(to, value);
            }

            return true;
        }

        /// <summary>
        /// Same as Copy, but the target's [Key] field is left as it was, so the target keeps its
        /// identity while taking all other values.
        /// </summary>
        public static bool CopyWithoutKey(object from, object to)
        {
            var fromType = from.GetType();
            var toType = to.GetType();

            if (fromType != toType)
            {
                return false;
            }

            var classInfo = GetClassInfo(fromType);

            foreach (var itemInfo in classInfo.items)
            {
                // skip key
                if (itemInfo.IsKey)
                {
                    continue;
                }

                // shallow copy
                var value = itemInfo.field.GetValue(from);
                itemInfo.field.SetValue(to, value);
            }

            return true;
        }

        /// <summary>
        /// Copies a field only when the target has a field with the same name and exactly the same
        /// declared type; e.g. from { int Id; string Name } to { long Id; string Name } copies just
        /// Name, and any mismatch is skipped silently.
        /// </summary>
        public static void Transfer(object from, object to)
        {
            var fromClassInfo = GetClassInfo(from.GetType());
            var toClassInfo = GetClassInfo(to.GetType());

            foreach (var fromItem in fromClassInfo.items)
            {
                var toItem = toClassInfo.nameToItem.GetOrDefault(fromItem.field.Name);

                if (toItem == null)
                {
                    continue;
                }

                if (fromItem.field.FieldType != toItem.field.FieldType)
                {
                    continue;
                }

                var value = fromItem.field.GetValue(from);
                toItem.field.SetValue(to, value);
            }
        }

        /// <summary>
        /// Uses static object.Equals per field, so two nulls match, boxed value types compare by
        /// value, and reference fields compare by their own Equals; the first mismatch returns
        /// false.
        /// </summary>
        public static bool Compare(object lhs, object rhs)
        {
            var lhsType = lhs.GetType();
            var rhsType = rhs.GetType();

            if (lhsType != rhsType)
            {
                return false;
            }

            var classInfo = GetClassInfo(lhsType);

            foreach (var itemInfo in classInfo.items)
            {
                var lhsValue = itemInfo.field.GetValue(lhs);
                var rhsValue = itemInfo.field.GetValue(rhs);

                if (Equals(lhsValue, rhsValue) == false)
                {
                    return false;
                }
            }

            return true;
        }

        public static object GetKey(object obj)
        {
            var type = obj.GetType();
            var classInfo = GetClassInfo(type);

            if (classInfo.keyItem == null)
            {
                throw new Exception("No key found: " + type.FullName);
            }

            return classInfo.keyItem.field.GetValue(obj);
        }

        /// <summary>
        /// The boxed key is unboxed directly, so T must match the field type exactly: an int key
        /// read as long throws InvalidCastException.
        /// </summary>
        public static T GetKey<T>(object obj)
        {
            return (T)GetKey(obj);
        }

        public static void SetKey(object obj, object key)
        {
            var type = obj.GetType();
            var classInfo = GetClassInfo(type);

            if (classInfo.keyItem == null)
            {
                throw new Exception("No key found: " + type.FullName);
            }

            classInfo.keyItem.field.SetValue(obj, key);
        }

        private static ClassInfo GetClassInfo(Type type)
        {
            var classInfo = classes.GetOrDefault(type);

            if (classInfo != null)
            {
                return classInfo;
            }

            classInfo = new ClassInfo();

            classInfo.type = type;
            classInfo.items = new List<ItemInfo>();
            classInfo.nameToItem = new Dictionary<string, ItemInfo>();

            var fields = type.GetFields(BIND_FLAGS);

            foreach (var field in fields)
            {
                var itemInfo = new ItemInfo();
                itemInfo.field = field;
                itemInfo.IsKey = field.HasAttribute<KeyAttribute>();
                itemInfo.IsDeepCopyRequired = field.HasAttribute<DeepCopyAttribute>();

                classInfo.items.Add(itemInfo);
                classInfo.nameToItem.Add(field.Name, itemInfo);

                if (itemInfo.IsKey)
                {
                    // A second [Key] field aborts the build before the type is cached, so every
                    // later call for that type rebuilds the description and throws again.
                    if (classInfo.keyItem != null)
                    {
                        throw new Exception("There should be only one [Key] field: " + field.Name.DumpString());
                    }

                    classInfo.keyItem = itemInfo;
                }
            }

            classes.Add(classInfo.type, classInfo);

            return classInfo;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class KeyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class DeepCopyAttribute : Attribute
    {
    }
}
