/*
 * A registry of Unity objects that looks them up by name. The main Repository becomes Singleton
 * during FirstAwake and builds NameMap from its Resources list. Entries inside ObjectLists are
 * added too. A Repository marked Combine adds its resources to Singleton in its Awake, rebuilds
 * the map, and destroys its own GameObject. Every static lookup goes through Singleton, so
 * Singleton must be set before any lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Melvezo
{
  //-----------------------------------------------------------------------------
  [ExecuteInEditMode]
  [AddComponentMenu("SUF/Repository")]
  public partial class Repository : MonoBehaviour, IFirstAwake
  {
    //-------------------------------------------------------------------------
    int IFirstAwake.FirstAwakePriority { get { return 3000 + (Combine ? 1 : 0); } }
    /// <summary>
    /// Every Repository arranges its own list, but only non-combining ones claim Singleton.
    /// </summary>
    void IFirstAwake.FirstAwake()
    {
      Arrange();
      if (Combine)
        return;

      // A second main Repository logs an error but still replaces the first.
      if (Singleton != null)
        Debug.LogError("Repository: Repository component duplicated!!");
      Singleton = this;
    }
    //-------------------------------------------------------------------------
    private void Awake()
    {
      if (Combine)
      {
        if (Singleton == null)
        {
          // The component also runs in edit mode, where a missing Singleton is expected, so the
          // warning is suppressed there.
          if (!ApplicationEx.IsEditingMode)
            Debug.LogWarning("Repository.Awake(): Can't fine the Repository to combine: " + name);
          return;
        }
        Singleton.CombineFrom(this);
        // Destroys the whole GameObject once its resources have moved into Singleton.
        Destroy(gameObject);
      }
    }
    //-------------------------------------------------------------------------
    private void Update()
    {
      if (ArrangeNow)
      {
        // The flag is cleared before arranging, so each set triggers exactly one rebuild.
        ArrangeNow = false;
        Arrange();
      }
    }
    //-------------------------------------------------------------------------
    private void OnDestroy()
    {
      // Combining instances never owned Singleton, so they leave it untouched.
      if (!Combine)
        Singleton = null;
    }
    //-------------------------------------------------------------------------
    // static interface
    //-------------------------------------------------------------------------
    public static bool Contains(string name)
    {
      return Singleton.NameMap.GetOrDefault(name) != null;
    }
    //-------------------------------------------------------------------------
    public static UnityEngine.Object Find(string name)
    {
      var resource = Singleton.NameMap.GetOrDefault(name);
      if (resource == null)
        Debug.LogError("Repository.Find(): FAIL: " + name);
      return resource;
    }
    //-------------------------------------------------------------------------
    public static T Find<T>(string name) where T : class
    {
      var resource = Singleton.NameMap.GetOrDefault(name);
      if (resource == null)
        Debug.LogError("Repository.Find<T>(): FAIL: " + name);
      // A name that exists with a different type returns null without logging.
      return resource as T;
    }
    //-------------------------------------------------------------------------
    public static T FindComponentOf<T>(string name) where T : Component
    {
      // Only GameObject entries qualify. Other object types log a failure and return null.
      var component = Singleton.NameMap.GetOrDefault(name) as GameObject;
      if (component == null)
      {
        Debug.LogError("Repository.FindComponentOf<T>(): FAIL: " + name);
        return null;
      }
      return component.GetComponent<T>();
    }
    //-------------------------------------------------------------------------
    public static GameObject Instantiate(string name)
    {
      var prefab = Find<GameObject>(name);
      if (prefab == null)
      {
        Debug.LogError("Repository.Instantate(): Can't fine the name(" + name + ")");
        return null;
      }

      return UnityEngine.Object.Instantiate(prefab);
    }
    //-------------------------------------------------------------------------
    public static GameObject Instantiate(string name, Vector3 pos, Quaternion rot)
    {
      var prefab = Find<GameObject>(name);
      if (prefab == null)
      {
        Debug.LogError("Repository.Instantate(): Can't fine the name(" + name + ")");
        return null;
      }

      return UnityEngine.Object.Instantiate(prefab, pos, rot);
    }
    //-------------------------------------------------------------------------
    public static void ReplacePrefabToInstance(string name, UnityEngine.Object obj)
    {
      var NameMap = Singleton.NameMap;
      if (!NameMap.ContainsKey(name))
      {
        Debug.LogError("Repository.ReplacePrefabToInstance(): Can't fine the name(" + name + ")");
        return;
      }

      // Only replaces an existing name and never adds a new one.
      NameMap[name] = obj;
    }
    //-------------------------------------------------------------------------
    void Arrange()
    {
      // Removes destroyed or empty entries and duplicate references. It then sorts by type name
      // plus object name, ordinal, so a GameObject "b" ("GameObjectb") comes before a Texture2D
      // "a" ("Texture2Da").
      Resources.RemoveAll(r => r == null);
      Resources = Resources.Distinct().ToList();
      Resources.Sort((UnityEngine.Object l, UnityEngine.Object r) => (
          string.CompareOrdinal(l.GetType().Name + l.name, r.GetType().Name + r.name)));

      // The map is rebuilt from scratch, so stale names from earlier arranges disappear.
      NameMap.Clear();
      for (int i = 0; i < Resources.Count; ++i)
      {
        var resource = Resources[i];
        AddName(resource);
      }
    }
    //-------------------------------------------------------------------------
    bool AddName(UnityEngine.Object resource)
    {
      // The first entry in sorted order keeps the name. Later entries with the same name are
      // logged and skipped, along with any objects they contain.
      if (NameMap.ContainsKey(resource.name))
      {
        Debug.LogError("Repository: Resource.name(" + resource.name + ") is duplicated");
        return false;
      }
      NameMap.Add(resource.name, resource);

      // 오브젝트 리스트면 포함된 오브젝트들도 리포지토리에 등록
      var objList = resource as ObjectList;
      if (objList != null)
      {
        for (int i = 0; i < objList.Objects.Count; ++i)
        {
          var obj = objList.Objects[i];
          if (obj != null)
            AddName(obj);
        }
      }
      return true;
    }
    //-------------------------------------------------------------------------
    void CombineFrom(Repository rhs)
    {
      Resources.AddRange(rhs.Resources);
      // Merged resources are re-sorted with the existing ones, so name clashes are settled by sort
      // order, not by which repository supplied them.
      Arrange();
    }
  }
}
