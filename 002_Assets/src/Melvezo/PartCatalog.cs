/*
 * Finds fields marked with PartAttribute whose type derives from EntityBase, and caches that
 * reflected data per runtime type. Inject fills each null instance part field by calling the part
 * type's parameterless constructor, if the attribute allows auto construction. Uninject calls
 * Cleanup on each non-null part and clears the field when the part type has a public Initialize
 * method. The data is built on first use by Inject, so Uninject on a type that was never injected
 * logs an error and returns.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;


namespace Melvezo
{
  public class PartCatalog
  {
    /// <summary>
    /// Filled by CreateClassInfo and emptied only by Cleanup.
    /// </summary>
    Dictionary<Type, ClassInfo> classInfoes = new Dictionary<Type, ClassInfo>();

    Cord curCord;

    public void Initialize(Cord cord)
    {
      curCord = cord;
    }

    public void Cleanup()
    {
      classInfoes.Clear();
      curCord = null;
    }

    public void Inject(object obj)
    {
      Type type = obj.GetType();
      var classInfo = classInfoes.GetOrDefault(type) ?? CreateClassInfo(type);

      for (int i = 0; i < classInfo.Parts.Count; ++i)
      {
        ClassInfo.Part part = classInfo.Parts[i];
        // Static part fields are kept in the cached data but skipped, since they do not belong to
        // one object.
        if (part.Field.IsStatic)
          continue;

        GetOrConstruct(obj, part);
      }
    }

    public void Uninject(object obj)
    {
      Type type = obj.GetType();
      // Nothing is built here: the entry exists only if Inject, or a part lookup, already
      // reflected this type.
      var classInfo = classInfoes.GetOrDefault(type);
      if (classInfo == null)
      {
        Debug.LogError("PartCatalog.Uninject(): Never used before: " + type);
        return;
      }

      for (int i = 0; i < classInfo.Parts.Count; ++i)
      {
        ClassInfo.Part part = classInfo.Parts[i];
        if (part.Field.IsStatic)
          continue;

        InvokeCleanup(obj, part);
      }
    }

    ClassInfo CreateClassInfo(Type type)
    {
      ClassInfo classInfo = new ClassInfo();
      classInfo.Type = type;
      if (!type.IsAbstract)
        classInfo.DefaultConstructor = type.GetConstructor(TypeEx.ZERO_TYPE_ARRAY);
      classInfo.IsEntity = type.IsSubclassOf(typeof(EntityBase));
      classInfo.IsFSMPart = type.IsSubclassOf(typeof(FSMPartBase));

      CheckInitializeMethod(classInfo);
      classInfoes.Add(classInfo.Type, classInfo);

      // search type recursively until object type
      for (Type findType = type; findType != typeof(object); findType = findType.BaseType)
      {
        // DeclaredOnly, together with the BaseType walk, also picks up private fields of base
        // classes, which one GetFields call on the derived type would miss.
        var fields = findType.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);

        foreach (var field in fields)
        {
          var attribute = field.GetAttribute<PartAttribute>(true);
          if (attribute == null)
            continue;

          // IsSubclassOf is false for EntityBase itself, so a field typed exactly EntityBase is
          // rejected.
          if (!field.FieldType.IsSubclassOf(typeof(EntityBase)))
          {
            Debug.LogError("PartCatalog.CreateClassInfo(): [Part] field should be entity: " + field.DumpString());
            continue;
          }

          ClassInfo.Part part = new ClassInfo.Part();
          part.Field = field;
          part.Class = classInfoes.GetOrDefault(field.FieldType) ?? CreateClassInfo(field.FieldType);
          part.Attribute = attribute;
          classInfo.Parts.Add(part);
        }
      }

      return classInfo;
    }

    void CheckInitializeMethod(ClassInfo classInfo) 
    {
      // GetMethods returns public methods, inherited ones included, and the match is by name only,
      // whatever the parameters.
      var methods = classInfo.Type.GetMethods();
      foreach (var method in methods)
      {
        if (method.Name == "Initialize")
          classInfo.HasInitialize = true;
        if (method.Name == "Setup")
          classInfo.HasSetup = true;
      }
    }

    object GetOrConstruct(object obj, ClassInfo.Part part)
    {
      object subObject = part.Field.GetValue(obj);
      if (subObject != null)
        return subObject;

      // An existing value is never replaced. With AutoConstruct off, a null field stays null.
      if (!part.Attribute.AutoConstruct)
        return null;

      if (part.Class.DefaultConstructor != null)
      {
        // construct
        subObject = part.Class.DefaultConstructor.Invoke(null);
        part.Field.SetValue(obj, subObject);
      }
      else
        Debug.LogError("PartCatalog.GetOrConstruct(): Can't construct automatically. No default constructor: " + part.Class.Type );

      return subObject;
    }

    void InvokeCleanup(object obj, ClassInfo.Part part)
    {
      object subObject = part.Field.GetValue(obj);
      if (subObject == null)
        return;

      EntityBase subEntity = subObject as EntityBase;
      subEntity.Cleanup();

      // Part types without Initialize keep their instance, so the next Inject finds it non-null
      // and reuses it.
      if (part.Class.HasInitialize)
        part.Field.SetValue(obj, null); 
    }

    void RegisterObjectToCord(object obj, object overrideFilter)
    {
      // cord object를 강제로 등로하기 위해
      if (curCord != null)
        curCord.RegisterObject(obj, overrideFilter);
      else
        GameSystem.RegisterObject(obj, overrideFilter);
    }

    void UnregisterObjectToCord(object obj, object overrideFilter)
    {
      // cord object를 강제로 등로하기 위해
      if (curCord != null)
        curCord.UnregisterObject(obj, overrideFilter);
      else
        GameSystem.UnregisterObject(obj, overrideFilter);
    }

    class ClassInfo
    {
      public Type Type;
      public ConstructorInfo DefaultConstructor;
      public bool IsEntity;     // EntityBase 형식혹은 아닌지
      public bool IsFSMPart;    // FSMPartBase 형식혹은 아닌지
      public bool HasSetup;     // Have Setup() ? ( PartCatalog는 EntityBase, FSMPart 형식은 무조건 Initialize-Cleanup 인터페이스 하므로 체크하지 않음
      public bool HasInitialize;// Have Initialize() ?

      public List<Part> Parts = new List<Part>();

      public class Part
      {
        public FieldInfo Field;
        public ClassInfo Class;
        public PartAttribute Attribute;
      }
    }
  }
}
