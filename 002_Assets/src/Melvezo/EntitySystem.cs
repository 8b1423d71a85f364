/*
 * Central registry of live entities. For each concrete type it builds and caches a sheet from its
 * attributes and interfaces. Register files an entity in typed lists under its own type, any extra
 * listing types and each effective interface, and hooks it into the dispatcher; Unregister
 * reverses this. Update, UpdateInterface and the BeginIteration/EndIteration pair walk one list
 * under an IsIterating flag. Removals during a walk only set UnregisteringHappens, and afterwards
 * the list is compacted by dropping entries whose IsInitialized is false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Melvezo
{

/// <summary>
/// 모든 인스턴스를 나열(및 삭제)하는 공용 클래스입니다.
/// </summary>
public class EntitySystem
{
    /// <summary>
    /// Per-type settings created once by CreateSheet; by default injection, dispatcher registration
    /// and listing are all on.
    /// </summary>
    class EntitySheet
    {
        public Type Type;
        public bool UseInjection = true;
        public bool UseDispatcher = true;
        public bool UseListing = true;
        public Type[] ListingAsTypes = new Type[] { };
        /// <summary>
        /// Interfaces kept by IsEffectiveInterface; each one gets its own instance list.
        /// </summary>
        public List<Type> Interfaces = new List<Type>();
    }

    /// <summary>
    /// Wraps one typed List&lt;T&gt;; the two flags coordinate removals with a walk over that list.
    /// </summary>
    class InstanceList
    {
        public IList List;

        public bool IsIterating;
        /// <summary>
        /// Set when a removal was deferred during a walk, telling the end of the walk to sweep out
        /// uninitialized entries.
        /// </summary>
        public bool UnregisteringHappens;
    }


    static Dictionary<Type, EntitySheet> entitySheets = new Dictionary<Type, EntitySheet>();

    /// <summary>
    /// List factories per type, filled by PrepareAOT or by CreateList after a reflection build.
    /// </summary>
    static Dictionary<Type, Func<IList>> listCreators = new Dictionary<Type, Func<IList>>();

    /// <summary>
    /// Keys are concrete types, listing types or interfaces, so one entity usually appears in
    /// several lists.
    /// </summary>
    static Dictionary<Type, InstanceList> typeToList = new Dictionary<Type, InstanceList>();

    /// <summary>
    /// IL2CPP code generation issue
    /// If A constains List(B), you also should PrepareAOT&lt;B&gt;().
    /// </summary>
    public static void PrepareAOT<T>()
    {
        // Dictionary.Add throws on a duplicate key. Call this once per type, and before the first
        // entity of that type registers, because CreateList stores its own creator at that point.
        listCreators.Add(typeof(T), () => new List<T>());
    }

    public static void Inject(EntityBase e)
    {
        Type t = e.GetType();

        // The sheet is built on first use, so a type's attributes are read only once.
        EntitySheet sheet = entitySheets.GetOrDefault(t) ?? CreateSheet(t);

        if (!sheet.UseInjection)
        {
            return;
        }

        GameSystem.Inject(e);
    }
    
    public static void Uninject(EntityBase e)
    {
        // Unlike Inject, this never builds a sheet; an unknown type is logged and skipped.
        EntitySheet sheet = entitySheets.GetOrDefault(e.GetType());

        if (sheet == null)
        {
            Debug.LogError("EntitySystem.Unregister(): No such Type: " + e.GetType());
            return;
        }

        if (!sheet.UseInjection)
        {
            return;
        }
        GameSystem.Uninject(e);
    }

    public static void Register(EntityBase e)
    {
        Type t = e.GetType();

        EntitySheet sheet = entitySheets.GetOrDefault(t) ?? CreateSheet(t);

        // Dispatcher registration happens even when listing is turned off.
        if (sheet.UseDispatcher)
        {
            GameSystem.Dispatcher.RegisterMethods(e);
        }

        if (!sheet.UseListing)
        {
            return;
        }

        // The concrete type is always listed first, then extra listing types and interfaces;
        // Unregister mirrors this in reverse.
        AddToInstanceList(sheet.Type, e);

        for (int i = 0; i < sheet.ListingAsTypes.Length; i++)
        {
            AddToInstanceList(sheet.ListingAsTypes[i], e);
        }

        for (int i = 0; i < sheet.Interfaces.Count; i++)
        {
            AddToInstanceList(sheet.Interfaces[i], e);
        }
    }

    public static void Unregister(EntityBase e)
    {
        Type t = e.GetType();

        EntitySheet sheet = entitySheets.GetOrDefault(t);
        if (sheet == null)
        {
            Debug.LogError("EntitySystem.Unregister(): No such Type: " + t);
            return;
        }

        if (sheet.UseListing)
        {
            // 역순으로 삭제

            for (int i = 0; i < sheet.Interfaces.Count; i++)
            {
                RemoveFromInstanceList(sheet.Interfaces[i], e);
            }

            for (int i = 0; i < sheet.ListingAsTypes.Length; i++)
            {
                RemoveFromInstanceList(sheet.ListingAsTypes[i], e);
            }
            
            RemoveFromInstanceList(sheet.Type, e);
        }
        


        // The dispatcher is released last, the reverse of Register, which hooks it first.
        if (sheet.UseDispatcher)
        {
            GameSystem.Dispatcher.UnregisterMethods(e);
        }
    }

    /// <summary>
    /// 모든 인스턴스의 양
    /// </summary>
    public static int GetTotalEntityCount()
    {
        // Sums list sizes, so an entity counts once per list. An entity with one extra listing
        // type and two effective interfaces adds 4.
        int count = 0;
        foreach (KeyValuePair<Type, InstanceList> pair in typeToList)
        {
            count += pair.Value.List.Count;
        }

        return count;
    }

    public static List<T> GetList<T>()
    {
        InstanceList list = typeToList.GetOrDefault(typeof(T));
        if (list == null)
        {
            return null;
        }

        // Returns the live list, which changes as entities register and unregister; GetNewList
        // returns a copy instead.
        return list.List as List<T>;
    }
    public static List<T> GetNewList<T>()
    {
        InstanceList list = typeToList.GetOrDefault(typeof(T));
        if (list == null)
        {
            return null;
        }
        List<T> cloned = list.List as List<T>;
        return new List<T>(cloned);
    }

    public static T GetInstance<T>() where T : class
    {
        return GetInstance(typeof(T)) as T;
    }

    public static object GetInstance(Type t)
    {
        InstanceList list = typeToList.GetOrDefault(t);
        if (list == null)
        {
            return null;
        }

        if (list.List.Count == 0)
        {
            return null;
        }

        // The first entry depends on registration and removal order, not on any fixed ranking.
        return list.List[0];
    }

    public static T GetUniqueInstance<T>() where T : class
    {
        return GetUniqueInstance(typeof(T)) as T;
    }

    public static object GetUniqueInstance(Type t)
    {
        InstanceList list = typeToList.GetOrDefault(t);
        if (list == null)
        {
            return null;
        }

        // Returns null both for zero and for several instances, so callers cannot tell these cases
        // apart.
        if (list.List.Count != 1)
        {
            return null;
        }

        return list.List[0];
    }

    public static TConcrete GetInstance<TConcrete, TListing>() where TConcrete : class
    {
        // Looks up by the listing type and returns the first entry that is also a TConcrete, such
        // as a specific class filed under a shared interface.
        InstanceList list = typeToList.GetOrDefault(typeof(TListing));
        if (list == null)
        {
            return null;
        }

        if (list.List.Count == 0)
        {
            return null;
        }

        for (int i = 0; i < list.List.Count; i++)
        {
            object e = list.List[i];
            var c = e as TConcrete;
            if (c != null)
            {
                return c;
            }
        }
        return null;
    }

    /// <summary>
    /// template an interface parameter will be more slow
    /// </summary>
    public static void Update<T>() where T : EntityBase
    {
        InstanceList list = typeToList.GetOrDefault(typeof(T));
        if (list == null)
        {
            return;
        }

        // A flag still set here means a nested walk over this list, or a BeginIteration that was
        // never ended. The update is skipped rather than starting a second walk.
        if (list.IsIterating)
        {
            Debug.LogError("EntitySystem.Update(): Last iteration terminated abnormally: " + typeof(T).FullName);
            return;
        }

        list.IsIterating = true;

        List<T> typedList = list.List as List<T>;

        // List itself may be changed when Update process: EntityBase may create/destroy entities.
        // We don't recommend foreach.
        try
        {
            // Count is read on every pass, so entities registered during the loop are appended and
            // updated in this same pass.
            for (int i = 0; i < typedList.Count; i++)
            {
                T e = typedList[i];
                // Entities cleaned up earlier in this pass stay in the list, because their removal
                // is deferred; they are skipped here.
                if (e.IsInitialized)
                {
                    e.Update();
                }
            }
        }
        catch (Exception ex)
        {
            // An exception ends the pass early, so later entries miss this update, but the sweep
            // and flag reset below still run.
            Debug.LogException(ex);
        }

        // Drops the entries whose Cleanup ran during the walk. Cleanup clears IsInitialized after
        // Unregister, so those entries read false.
        if (list.UnregisteringHappens)
        {
            for (int i = typedList.Count - 1; 0 <= i; i--)
            {
                T e = typedList[i];
                if (e.IsInitialized == false)
                {
                    typedList.SwitchingRemove(e);
                }
            }
                
            list.UnregisteringHappens = false;
        }

        list.IsIterating = false;
    }

    /// <summary>
    /// template an interface parameter will be more slow
    /// </summary>
    public static void UpdateInterface<T>() where T: IEntityUpdate
    {
        // The interface filter never lists entities under IEntityUpdate itself, so T is normally
        // an interface derived from it.
        InstanceList list = typeToList.GetOrDefault(typeof(T));
        if (list == null)
        {
            return;
        }

        if (list.IsIterating)
        {
            Debug.LogError("EntitySystem.UpdateInterface(): Last iteration terminated abnormally: " + typeof(T).FullName);
            return;
        }

        list.IsIterating = true;

        List<T> typedList = list.List as List<T>;
        
        try
        {
            // List itself may be changed when Update process: EntityBase may create/destroy entities.
            // We don't recommend foreach.
            for (int i = 0; i < typedList.Count; i++)
            {
                // Unlike Update<T>, entries are called without an IsInitialized check.
                typedList[i].Update();
            }
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }

        if (list.UnregisteringHappens)
        {
            for (int i = typedList.Count - 1; 0 <= i; i--)
            {
                // Entries always derive from EntityBase, since Register only ever files EntityBase
                // objects.
                EntityBase e = typedList[i] as EntityBase;
                if (e.IsInitialized == false)
                {
                    ((IList)typedList).SwitchingRemove(e);
                }
            }
                
            list.UnregisteringHappens = false;
        }

        list.IsIterating = false;
    }

    /// <summary>
    /// Must be paired with EndIteration&lt;T&gt;, which resets the flag and sweeps out entities
    /// cleaned up meanwhile. A flag that is already set is logged, but the list is still returned.
    /// </summary>
    public static List<T> BeginIteration<T>()
    {
        InstanceList list = typeToList.GetOrDefault(typeof(T));
        if (list == null)
        {
            return null;
        }

        if (list.IsIterating)
        {
            Debug.LogError("EntitySystem.Update(): Last iteration terminated abnormally: " + typeof(T).Name);
            return list.List as List<T>;
        }

        list.IsIterating = true;

        return list.List as List<T>;
    }

    public static void EndIteration<T>()
    {
        InstanceList list = typeToList.GetOrDefault(typeof(T));
        if (list == null)
        {
            return;
        }

        if (!list.IsIterating)
        {
            Debug.LogError("EntitySystem.EndIteration(): BeginIteration() not invoked: " + typeof(T).Name);
            return;
        }

        if (list.UnregisteringHappens)
        {
            List<T> typedList = list.List as List<T>;
            for (int i = typedList.Count - 1; 0 <= i; i--)
            {
                EntityBase e = typedList[i] as EntityBase;
                if (e.IsInitialized == false)
                {
                    ((IList)typedList).SwitchingRemove(e);
                }
            }
                
            list.UnregisteringHappens = false;
        }

        list.IsIterating = false;
    }

    /// <summary>
    /// Too slow
    /// </summary>
    public static void Cleanup(bool debug = false)
    {
        foreach (var pair in typeToList)
        {
            // Interface lists are skipped because every entry in them also sits in its
            // concrete-type list, which Register always fills.
            if (pair.Key.IsInterface)
            {
                continue;
            }

            EntityBase last = null;

            IList list = pair.Value.List;
            // A successful Cleanup removes the entity from this list, so index 0 moves on to the
            // next entity.
            while (0 < list.Count)
            {
                EntityBase e = list[0] as EntityBase;
                if (debug)
                {
                    Debug.LogError("EntitySystem.Cleanup(): Entity left: " + e.GetType());
                }

                // If Cleanup left the same entity at index 0, for example because it was already
                // uninitialized, it is removed here so the loop can end.
                if (last == e)
                {
                    Debug.LogError("EntitySystem.Cleanup(): Invalid Object: " + e.GetType().FullName);
                    list.RemoveAt(0);
                    continue;
                }

                e.Cleanup();

                last = e;

            }
        }
    }

    public static void Cleanup<T>()
    {
        Type t = typeof(T);
        InstanceList instanceList = typeToList.GetOrDefault(t);
        if (instanceList == null)
        {
            return;
        }

        IList list = instanceList.List;

        int originalCount = list.Count;

        int cleanupCount = 0;
        
        while (0 < list.Count)
        {
            // Each pass takes the last entry, and its Cleanup normally removes it, so the count
            // drops by one per pass.
            EntityBase e = list[list.Count - 1] as EntityBase;
            e.Cleanup();

            cleanupCount++;

            // Stops cleanups that spawn new entities or leave entries behind. With 10 entries it
            // gives up on the 31st cleanup and clears the list.
            if (originalCount * 3 < cleanupCount)
            {
                Debug.LogError("EntitySystem.Cleanup(): Maybe infinite loop happens. Entity is increasing. " + typeof(T).FullName);
                list.Clear();
                return;
            }
        }
    }

    public static void CleanupExcept(EntityBase exceptedEntity)
    {
        // The excepted entity is taken out of its concrete list and its extra listing lists so the
        // global Cleanup misses it, then put back. Interface lists are left alone because Cleanup
        // never walks them.
        InstanceList list = typeToList.GetOrDefault(exceptedEntity.GetType());
        if (list == null)
        {
            Debug.LogError("EntitySystem.CleanupExcept(): No such Type: " + exceptedEntity.GetType());
            return;
        }

        Type[] listingAsTypes = entitySheets.GetOrDefault(exceptedEntity.GetType()).ListingAsTypes;
        list.List.SwitchingRemove(exceptedEntity);
        for (int i = 0; i < listingAsTypes.Length; i++)
        {
            typeToList.GetOrDefault(listingAsTypes[i]).List.SwitchingRemove(exceptedEntity);
        }
        EntitySystem.Cleanup();
        list.List.Add(exceptedEntity);
        for (int i = 0; i < listingAsTypes.Length; i++)
        {
            typeToList.GetOrDefault(listingAsTypes[i]).List.Add(exceptedEntity);
        }
    }

    #region Internal

    static InstanceList CreateList(Type t)
    {
        Func<IList> creator;
        // Types prepared by PrepareAOT skip reflection; others get a List<t> built through its
        // parameterless constructor, and that creator is stored in listCreators.
        if (!listCreators.TryGetValue(t, out creator))
        {
            Type listType = typeof(List<>).MakeGenericType(t);
            ConstructorInfo constructor = listType.GetConstructor(TypeEx.ZERO_TYPE_ARRAY);

            creator = () => constructor.Invoke(null) as IList;
			listCreators.Add(t, creator);
        }
        
        InstanceList il = new InstanceList();
        il.List = creator();
        typeToList.Add(t, il);
       
        return il;
    }

    static EntitySheet CreateSheet(Type t)
    {
        EntitySheet info = new EntitySheet();
        info.Type = t;

        // Attributes override the defaults only when present; a type without them keeps injection,
        // dispatcher and listing all on.
        EntitySheetAttribute attr = t.GetAttribute<EntitySheetAttribute>(false);
        if (attr != null)
        {
            info.UseInjection = attr.UseInjection;
            info.UseDispatcher = attr.UseDispatcher;
        }

        EntityListingAttribute attrL = t.GetAttribute<EntityListingAttribute>(false);
        if (attrL != null)
        {
            info.UseListing = attrL.UseListing;
            info.ListingAsTypes = attrL.ListingAsTypes;
        }

        // GetInterfaces also returns inherited interfaces, so an entity is listed under its base
        // classes' interfaces too.
        Type[] interfaces = info.Type.GetInterfaces();
        foreach (Type interf in interfaces)
        {
            if (IsEffectiveInterface(interf))
            {
                info.Interfaces.Add(interf);
            }
        }

        // Add throws if a sheet for t already exists, so callers reach this only after a failed
        // lookup.
        entitySheets.Add(info.Type, info);

        return info;
    }

    /// <summary>
    /// Keeps entities out of framework interface lists. It rejects IEntityBase and IEntityUpdate
    /// exactly, and IDisposableEntityBase, IResettableEntityBase and every interface derived from
    /// them.
    /// </summary>
    private static bool IsEffectiveInterface(Type interf)
    {
        if (interf == typeof(IEntityBase))
        {
            return false;
        }

        if (interf == typeof(IEntityUpdate))
        {
            return false;
        }

        if (typeof(IDisposableEntityBase).IsAssignableFrom(interf))
        {
            return false;
        }

        if (typeof(IResettableEntityBase).IsAssignableFrom(interf))
        {
            return false;
        }

        return true;
    }

    /// <param name="regardAsType">concrete 형식 또는 인터페이스 형식</param>
    static void AddToInstanceList(Type regardAsType, EntityBase e)
    {
        // Lists are created on first registration and stay in typeToList even after they empty.
        InstanceList list = typeToList.GetOrDefault(regardAsType) ?? CreateList(regardAsType);

        list.List.Add(e);
    }

    static void RemoveFromInstanceList(Type regardAsType, EntityBase e)
    {
        InstanceList list = typeToList.GetOrDefault(regardAsType);
        if (list == null)
        {
            Debug.LogError("EntitySystem.Unregister(): No such Type: " + regardAsType);
            return;
        }

        // Update 진행 중에는 안전하지 않은 List 작업이 수행되면 안 됩니다.
        if (list.IsIterating)
        {
            // Removing now would disturb the ongoing walk, so the entry stays and is swept out
            // when the walk ends.
            list.UnregisteringHappens = true;
        }
        else
        {
            list.List.SwitchingRemove(e);
        }
    }
		
    #endregion
}

}
