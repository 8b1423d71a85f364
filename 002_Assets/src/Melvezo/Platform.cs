/*
 * Finds a type named "Platform_" plus a platform name in the script assembly and calls its public
 * static Initialize method. If no such type exists, it does nothing.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace Melvezo
{
  public class Platform
  {
    public static void Initialize()
    {
      // The name is fixed, so Platform_Android is the only type ever looked up.
      Initialize("Android");
    }

    static void Initialize(string platformName)
    {
      string typeName = "Platform_" + platformName;
      Type type = UnityAssembly.Script.GetType(typeName, throwOnError: false);
      if (type == null)
        return;

      MethodInfo methodInfo = type.GetMethod("Initialize", BindingFlags.Public | BindingFlags.Static);
      methodInfo.Invoke(null, TypeEx.ZERO_PARAMS_ARRAY);
    }
  }
}
