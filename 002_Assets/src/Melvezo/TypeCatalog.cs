/*
 * Keeps a registry of objects keyed by type and name, and fills fields and properties marked with
 * InjectionAttribute from it. Register stores an object under its concrete type, each base type
 * below object and each interface. It then reruns injections that were waiting on those keys and
 * dispatches a Registered message for the concrete type. Inject walks a per-type list of
 * injectable members that is built once by reflection and includes inherited ones. Each member is
 * resolved from the registry or EntitySystem, or queued to be retried on a later Register when the
 * attribute sets PostInject. Initialize must supply the dispatcher before the first Register,
 * because every successful registration notifies through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Melvezo
{
    public class TypeCatalog
    {
        /// <summary>
        /// Dispatched by Register only for an object's concrete type. The same instance is reused
        /// for every call, so a handler that keeps it sees the next call's values, and Instance is
        /// null once dispatch returns.
        /// </summary>
        public class Registered : MessageBase
        {
            public Type Type;
            public object Name;
            public object Instance;
        }

        /// <summary>
        /// Dispatched by Unregister for the concrete type only, and reused the same way as
        /// Registered.
        /// </summary>
        public class Unregistered : MessageBase
        {
            public Type Type;
            public object Name;
            public object Instance;
        }

        /// <summary>
        /// Reflection data cached for one member that carries InjectionAttribute.
        /// </summary>
        private class InjectionInfo
        {
            public MemberInfo MemberInfo;
            public InjectionAttribute Attribute;
            public PropertyInfo Property;
            /// <summary>
            /// This is set only for properties. AddInjectionInfo uses it to let an override replace
            /// the inherited entry for the same property.
            /// </summary>
            public bool IsVirtual;
            public FieldInfo Field;
            public Type MemberType;
            public bool IsEntity;
            /// <summary>
            /// IsEntity is true only for strict subclasses of EntityBase; such members are resolved
            /// through EntitySystem and never through the registry.
            /// </summary>
            public bool IsInterface;
        }

        /// <summary>
        /// Per-type metadata. Types starts with the type itself, followed by its base types up to,
        /// but not including, object. Injections lists inherited members first.
        /// </summary>
        private class ClassInfo
        {
            public Type Type;
            public Type ParentType;
            public List<Type> Types = new List<Type>();
            public List<Type> Interfaces = new List<Type>();
            public List<InjectionInfo> Injections = new List<InjectionInfo>();
        }

        /// <summary>
        /// A member of one object that is waiting for a matching registration. Entries are removed
        /// only by Uninject.
        /// </summary>
        private struct PostInjectEntry
        {
            public object Obj;
            public InjectionInfo Info;
        }

        /// <summary>
        /// DeclaredOnly makes each ClassInfo inspect only its own members, since inherited ones are
        /// copied from the parent's ClassInfo. Static members with the attribute are collected as
        /// well.
        /// </summary>
        private const BindingFlags FLAGS = BindingFlags.Instance
            | BindingFlags.Public
            | BindingFlags.NonPublic
            | BindingFlags.Static
            | BindingFlags.DeclaredOnly
            ;

        private Dispatcher dispatcher;

        private Dictionary<Type, ClassInfo> classInfoes = new Dictionary<Type, ClassInfo>();

        /// <summary>
        /// Type, then name, then object. A null name is stored under the key string.Empty, so
        /// registering with null and with "" use the same slot.
        /// </summary>
        private Dictionary<Type, Dictionary<object, object>> typeMap = new Dictionary<Type, Dictionary<object, object> >();
        /// <summary>
        /// Maps a full type name to a type. Only concrete types of registered objects are added
        /// here, so lookups by name cannot find base types or interfaces.
        /// </summary>
        private Dictionary<string, Type> typeNameToType = new Dictionary<string, Type>();

        /// <summary>
        /// Waiting injections, keyed either by member type or by the attribute's TypeName, then by
        /// the attribute's name.
        /// </summary>
        private Dictionary<Type, Dictionary<object, List<PostInjectEntry>>> typeToPostInjection = new Dictionary<Type, Dictionary<object, List<PostInjectEntry>>>();
        private Dictionary<string, Dictionary<object, List<PostInjectEntry>>> typeNameToPostInjection = new Dictionary<string, Dictionary<object, List<PostInjectEntry>>>();

        private Registered registeredMsg = new Registered();
        private Unregistered unregisteredMsg = new Unregistered();

        public void Initialize(Dispatcher dispatcher_)
        {
            this.dispatcher = dispatcher_;
        }

        /// <summary>
        /// Dropping classInfoes means the reflection data is rebuilt the next time a type is seen.
        /// </summary>
        public void Cleanup()
        {
            typeNameToPostInjection.Clear();
            typeToPostInjection.Clear();
            typeNameToType.Clear();
            typeMap.Clear();
            classInfoes.Clear();
            this.dispatcher = null;
        }

        /// <summary>
        /// Returns true if at least one key was added. A name already taken for a type keeps the
        /// existing object and counts as a failure for that key only. Example: B : A implementing
        /// I, registered as "x", fills [B]["x"], [A]["x"] and [I]["x"].
        /// </summary>
        public bool Register(object obj, object name = null)
        {
            Type type = obj.GetType();
            var info = this.GetOrCreateClassInfo(type);
            bool addSucceed = false;
            this.typeNameToType.AddOrUpdate(type.FullName, type);
            var types = info.Types;
            for (int i = 0; i < types.Count; ++i)
            {
                var n = types[i];
                bool succeed = this.AddToTypemap(n, name, obj);
                // Types[0] is the concrete type. Only that type triggers the notification and the
                // TypeName-keyed pending injections, because those are keyed by the concrete
                // FullName.
                if (succeed && n == type)
                {
                    this.PostInject(type, name);
                    this.NotifyRegistered(type, name, obj);
                }
                else if (succeed)
                {
                    // Base types wake only injections keyed by member type.
                    this.PostInject(this.typeToPostInjection.GetOrDefault(n), name ?? string.Empty);
                }

                addSucceed |= succeed;
            }

            var ifaces = info.Interfaces;
            for (int i = 0; i < ifaces.Count; ++i)
            {
                var n = ifaces[i];
                bool succeed = this.AddToTypemap(n, name, obj);
                if (succeed)
                {
                    this.PostInject(this.typeToPostInjection.GetOrDefault(n), name ?? string.Empty);
                }
                addSucceed |= succeed;
            }

            return addSucceed;
        }

        /// <summary>
        /// An object is removed only where it is the same reference stored under that name. A type
        /// whose ClassInfo was never built has nothing to remove. Members already injected into
        /// other objects keep their references.
        /// </summary>
        public bool Unregister(object obj, object name = null)
        {
            Type type = obj.GetType();
            var info = this.classInfoes.GetOrDefault(type);
            if (info == null)
            {
                return false;
            }

            bool removeSucceed = false;
            var types = info.Types;
            for (int i = 0; i < types.Count; ++i)
            {
                var n = types[i];
                bool succeed = this.RemoveFromTypemap(n, name, obj);
                if (succeed && n == type)
                {
                    this.NotifyUnregistered(type, name, obj);
                }

                removeSucceed |= succeed;
            }
            var ifaces = info.Interfaces;
            for (int i = 0; i < ifaces.Count; ++i)
            {
                var n = ifaces[i];
                removeSucceed |= this.RemoveFromTypemap(n, name, obj);
            }
            return removeSucceed;
        }

        public T Find<T>(object objName = null) where T : class
        {
            // With as, an entry of another type yields null rather than throwing.
            return this.Find(typeof(T), objName) as T;
        }

        public object Find(Type type, object objName = null)
        {
            var nameMap = this.typeMap.GetOrDefault(type);
            if (nameMap == null)
            {
                return null;
            }
            return nameMap.GetOrDefault(objName ?? string.Empty);
        }

        /// <summary>
        /// Only concrete type names registered by Register resolve here.
        /// </summary>
        public object Find(string typeName, object objName = null)
        {
            var type = this.typeNameToType.GetOrDefault(typeName);
            if (type == null)
            {
                return null;
            }
            var nameMap = this.typeMap.GetOrDefault(type);
            if (nameMap == null)
            {
                return null;
            }
            return nameMap.GetOrDefault(objName ?? string.Empty);
        }

        public void Inject(object obj)
        {
            Type t = obj.GetType();
            var info = this.GetOrCreateClassInfo(t);
            // Each member is attempted separately; an exception is logged and the remaining
            // members are still injected.
            foreach (var it in info.Injections)
            {
                try
                {
                    this.InjectMember(obj, it);
                }
                catch (Exception)
                {
                    UnityEngine.Debug.LogError("TypeCatalog.Inject(): Failed to injection: " + it.MemberInfo.DumpString());
                }
            }
        }

        /// <summary>
        /// The ClassInfo only exists if this type already went through Inject or Register, so an
        /// unknown type is reported and skipped.
        /// </summary>
        public void Uninject(object obj)
        {
            Type t = obj.GetType();
            var info = this.classInfoes.GetOrDefault(t);
            if (info == null)
            {
                Debug.LogError("TypeCatalog.Uninject(): This object type has never injected: " + obj.GetType());
                return;
            }
            foreach (var it in info.Injections)
            {
                this.UninjectMember(obj, it);
            }
        }

        private ClassInfo GetOrCreateClassInfo(Type t)
        {
            return this.classInfoes.GetOrDefault(t) ?? this.CreateClassInfo(t);
        }

        private ClassInfo CreateClassInfo(Type type)
        {
            var parentType = type.BaseType;
            // The parent is built first, so its inherited Types and Injections can be copied. The
            // recursion stops at object, which is never added to Types.
            var parentInfo = parentType == typeof(object) ? null : this.GetOrCreateClassInfo(parentType);
            var info = new ClassInfo();
            info.Type = type;
            info.ParentType = parentType;
            info.Types.Add(type);
            // GetInterfaces also returns interfaces that are inherited from base types.
            info.Interfaces = type.GetInterfaces().ToList();
            if (parentInfo != null)
            {
                info.Types.AddRange(parentInfo.Types);
                info.Injections.AddRange(parentInfo.Injections);
            }
            this.InspectMember(info);
            this.classInfoes.Add(info.Type, info);
            return info;
        }

        private void InspectMember(ClassInfo classInfo)
        {
            var memberInfos = classInfo.Type.GetMembers(FLAGS);
            foreach (var memberInfo in memberInfos)
            {
                // Inheritance is not followed here, so an override is injected only if it carries
                // the attribute itself.
                var attr = memberInfo.GetAttribute<InjectionAttribute>(false);
                if (attr == null)
                {
                    continue;
                }

                var info = new InjectionInfo();
                info.MemberInfo = memberInfo;
                info.Attribute = attr;
                info.Property = memberInfo as PropertyInfo;
                if (info.Property != null)
                {
                    info.IsVirtual = info.Property.IsVirtual();
                }

                info.Field = memberInfo as FieldInfo;
                info.MemberType = memberInfo.GetFieldOrPropertyType();
                info.IsEntity = info.MemberType.IsSubclassOf(typeof(EntityBase));
                info.IsInterface = info.MemberType.IsInterface;
                this.AddInjectionInfo(classInfo, info);
            }
        }

        /// <summary>
        /// For a virtual property, an inherited entry whose getter shares the same base definition
        /// is removed first. Example: A declares virtual [Injection] P and B overrides P with
        /// [Injection]; B's list then holds only B's entry, so P is set once.
        /// </summary>
        private void AddInjectionInfo(ClassInfo classInfo, InjectionInfo info)
        {
            if (info.IsVirtual)
            {
                var getMethod = info.Property.GetGetMethod(true);
                for (int i = 0; i < classInfo.Injections.Count; ++i)
                {
                    var element = classInfo.Injections[i];
                    if (!element.IsVirtual)
                    {
                        continue;
                    }
                    var entry = element.Property.GetGetMethod(true);
                    if (entry.GetBaseDefinition() == getMethod.GetBaseDefinition())
                    {
                        classInfo.Injections.RemoveAt(i);
                        break;
                    }
                }
            }
            classInfo.Injections.Add(info);
        }

        private bool AddToTypemap(Type type, object name, object obj)
        {
            var nameMap = this.typeMap.GetOrDefault(type);
            if (nameMap == null)
            {
                nameMap = new Dictionary<object, object>();
                this.typeMap.Add(type, nameMap);
            }

            // TryAdd fails if the name is already present, so the first registration under a name
            // wins until it is removed.
            return nameMap.TryAdd(name ?? string.Empty, obj);
        }

        private bool RemoveFromTypemap(Type type, object name, object obj)
        {
            var nameMap = this.typeMap.GetOrDefault(type);
            if (nameMap == null)
            {
                return false;
            }

            name = name ?? string.Empty;
            object registeredObject = nameMap.GetOrDefault(name);
            if (registeredObject != obj)
            {
                return false;
            }
            nameMap.Remove(name);
            // When a type's last entry goes, the type and its full name are forgotten, and Find by
            // that name returns null until another registration adds it again.
            if (nameMap.Count == 0)
            {
                this.typeMap.Remove(type);
                this.typeNameToType.Remove(type.FullName);
            }
            return true;
        }

        /// <summary>
        /// Resolution order: entity members come from EntitySystem only. Other members look up the
        /// attribute's TypeName, or else the member type, in the registry under the attribute's
        /// name, falling back to EntitySystem. A TypeName that is not registered gives no result.
        /// </summary>
        private bool InjectMember(object obj, InjectionInfo info)
        {
            object findObj = null;
            if (info.IsEntity)
            {
                findObj = this.InjectFromEntity(info);
            }
            else
            {
                var targetType = this.FindTargetType(info);
                if (targetType != null)
                {
                    findObj = this.Find(targetType, info.Attribute.Name);
                    if (findObj == null)
                    {
                        findObj = this.InjectFromEntity(info);
                    }
                }
            }

            // Nothing found: PostInject queues the member, CanBeNull fails silently, and any other
            // case logs an error. Each returns false and leaves the member unchanged.
            if (findObj == null)
            {
                if (info.Attribute.PostInject)
                {
                    this.AddPostInjection(obj, info);
                    return false;
                }
                else
                {
                    if (info.Attribute.CanBeNull)
                    {
                        return false;
                    }
                    Debug.LogError("GameSystem.InjectMember(): Can't find the Type: " + info.MemberInfo.DumpString());
                    return false;
                }
            }

            if (info.Field != null)
            {
                info.Field.SetValue(obj, findObj);
            }
            else if (info.Property != null)
            {
                info.Property.SetValue(obj, findObj, null);
            }
            else
            {
                Debug.LogError("GameSystem.InjectMember(): FAIL: " + info.MemberInfo.DumpString());
            }
            return true;
        }

        /// <summary>
        /// The unique instance is preferred. When there is none and null isn't allowed, any
        /// instance is accepted with a warning; with CanBeNull set, only the unique instance is
        /// used.
        /// </summary>
        private object InjectFromEntity(InjectionInfo info)
        {
            var obj = EntitySystem.GetUniqueInstance(info.MemberType);
            if (obj == null && info.Attribute.CanBeNull == false)
            {
                obj = EntitySystem.GetInstance(info.MemberType);
                if (obj != null)
                {
                    Debug.LogWarning("EntitySystem.Inject(): Multiple Entity: " + info.MemberInfo.DumpString());
                }
            }
            return obj;
        }

        private void UninjectMember(object obj, InjectionInfo info)
        {
            if (info.Attribute.PostInject)
            {
                RemovePostInjection(obj, info);
            }
            if (info.Property != null)
            {
                // Members of IModule objects keep their values; all others are set back to null.
                if (!(obj is IModule))
                {
                    info.Property.SetValue(obj, null, null);
                }
            }
            else if (info.Field != null)
            {
                if (!(obj is IModule))
                {
                    info.Field.SetValue(obj, null);
                }
            }
            else
            {
                Debug.LogError("GameSystem.Uninject(): FAIL: " + info.MemberInfo.DumpString());
            }
        }

        private Type FindTargetType(InjectionInfo info)
        {
            var attr = info.Attribute;
            if (!attr.TypeName.IsNullOrEmpty())
            {
                return this.typeNameToType.GetOrDefault(attr.TypeName);
            }
            return info.MemberType;
        }

        private void NotifyRegistered(Type type, object name, object obj)
        {
            this.registeredMsg.Type = type;
            this.registeredMsg.Name = name;
            this.registeredMsg.Instance = obj;
            // Instance is cleared after dispatch so the shared message doesn't keep the object
            // referenced.
            this.dispatcher.Dispatch(null, registeredMsg, type.FullName);
            this.registeredMsg.Instance = null;
        }

        private void NotifyUnregistered(Type type, object name, object obj)
        {
            this.unregisteredMsg.Type = type;
            this.unregisteredMsg.Name = name;
            this.unregisteredMsg.Instance = obj;
            this.dispatcher.Dispatch(null, unregisteredMsg, type.FullName);
            this.unregisteredMsg.Instance = null;
        }

        private void AddPostInjection(object obj, InjectionInfo info)
        {
            Dictionary<object, List<PostInjectEntry>> nameMap;
            var attr = info.Attribute;
            if (!attr.TypeName.IsNullOrEmpty())
            {
                nameMap = this.typeNameToPostInjection.GetOrNew(attr.TypeName);
            }
            else
            {
                nameMap = this.typeToPostInjection.GetOrNew(info.MemberType);
            }
            // The same key rule as the registry applies: a null attribute name becomes
            // string.Empty, so it matches an unnamed registration.
            var list = nameMap.GetOrNew(info.Attribute.Name ?? string.Empty);

            var entry = default(PostInjectEntry);
            entry.Obj = obj;
            entry.Info = info;
            list.Add(entry);
        }

        private void RemovePostInjection(object obj, InjectionInfo info)
        {
            var nameMap = this.GetPostInjectionNameMap(info);
            if (nameMap == null)
            {
                return;
            }

            var list = nameMap.GetOrDefault(info.Attribute.Name ?? string.Empty);
            if (list != null)
            {
                var entry = default(PostInjectEntry);
                entry.Obj = obj;
                entry.Info = info;
                // The probe equals the stored entry when both Obj and Info match, since struct
                // equality compares fields; only the first match is removed.
                list.Remove(entry);
            }
        }

        /// <summary>
        /// Runs the waiting injections keyed by the type itself and by its full name under the
        /// given name. Each entry goes through InjectMember again.
        /// </summary>
        private void PostInject(Type type, object name)
        {
            name = name ?? string.Empty;
            this.PostInject(this.typeToPostInjection.GetOrDefault(type), name);
            this.PostInject(this.typeNameToPostInjection.GetOrDefault(type.FullName), name);
        }

        private void PostInject(Dictionary<object, List<PostInjectEntry>> nameMap, object name)
        {
            if (nameMap == null)
            {
                return;
            }

            var list = nameMap.GetOrDefault(name);
            if (list == null)
            {
                return;
            }

            for (int i = 0; i < list.Count; ++i)
            {
                var entry = list[i];
                this.InjectMember(entry.Obj, entry.Info);
            }
        }

        /// <summary>
        /// This has to pick the same map that AddPostInjection chose: the TypeName map when
        /// TypeName is set, otherwise the member-type map.
        /// </summary>
        private Dictionary<object, List<PostInjectEntry>> GetPostInjectionNameMap(InjectionInfo info)
        {
            var attr = info.Attribute;
            if (!attr.TypeName.IsNullOrEmpty())
            {
                return this.typeNameToPostInjection.GetOrDefault(attr.TypeName);
            }
            else
            {
                return this.typeToPostInjection.GetOrDefault(info.MemberType);
            }
        }
    }
}
