/*
 * Extension helpers that clean up entities one at a time or as a whole list. They also attach an
 * entity to a Unity GameObject through a TagComponent, so it can be read back from the object or
 * from any of its components.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Melvezo
{

public static class EntityExtMethod
{
    public static void SafeCleanup(this EntityBase entity)
    {
        if (entity != null)
        {
            entity.Cleanup();
        }
    }

    public static void EntityCleanupAll<T>(this List<T> list) where T : EntityBase
    {
        // Each entity is cleaned while still in the list, and the list is cleared only afterwards;
        // a null entry throws here.
        for (int i = 0; i < list.Count; i++)
        {
            T entity = list[i];
            entity.Cleanup();
        }
        list.Clear();
    }

    /// <summary>
    /// 엔티티를 정리하고 목록에서 제거합니다.
    /// </summary>
    public static bool EntityCleanup<T>(this List<T> list, T entity) where T : EntityBase
    {
        // Cleanup runs even when the entity is not in the list; the return value only reports
        // whether it was removed.
        entity.Cleanup();
        return list.Remove(entity);
    }


    /// <summary>
    /// EntityBase를 gameObject에 태그 할 수 있습니다.
    /// </summary>
    public static void SetEntityTag(this GameObject obj, EntityBase entity)
    {
        // An existing TagComponent is reused, so a second call replaces the earlier tag instead of
        // adding a component.
        TagComponent tc = obj.GetComponent<TagComponent>();
        if (tc == null)
        {
            tc = obj.AddComponent<TagComponent>();
        }

        tc.Tag = entity;
    }

    public static void SetEntityTag(this Component comp, EntityBase entity)
    {
        TagComponent tc = comp.GetComponent<TagComponent>();
        if (tc == null)
        {
            tc = comp.gameObject.AddComponent<TagComponent>();
        }

        tc.Tag = entity;
    }

    public static object GetEntityTag(this GameObject obj)
    {
        // Returns null when the object has no TagComponent.
        TagComponent tc = obj.GetComponent<TagComponent>();
        if (tc == null)
        {
            return null;
        }

        return tc.Tag;
    }

    public static object GetEntityTag(this Component comp)
    {
        TagComponent tc = comp.GetComponent<TagComponent>();
        if (tc == null)
        {
            return null;
        }

        return tc.Tag;
    }
}

}
