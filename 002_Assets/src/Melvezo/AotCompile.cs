/*
 * Makes the AOT compiler generate concrete generic types and methods for a message type or FSM
 * message type, which would otherwise be left out when the build never uses them directly. The
 * methods build no lasting state, and most of the values they produce are thrown away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Melvezo
{
  /// <summary>
  /// AOT 빌드시 메시지를 실제로 사용하지 않는 경우 대비용
  /// </summary>
  public class AotCompile
  {
    public static void UsingMessage<T>() where T : MessageCore
    {
      // Each Reify call only takes typeof of a closed generic type. Naming the type in code is
      // what makes the compiler keep it.
      Reify<Action<T>>();
      Reify<Func<T, bool>>();
      Reify<Func<T, IEnumerator>>();
      Reify<HandlerGroup<T>>();
    }
    public static void UsingFsmMessage<T>() where T : class
    {
      FSM.Prepare<T>();
    }

    public static void PrepareFsmMessages()
    {
      Debug.LogWarning("AotCompile.PrepareFsmMessages(): calling verified.");

      ReifyFSMMessage<BeginState>();
      ReifyFSMMessage<Updating>();
      ReifyFSMMessage<EndState>();
      ReifyFSMMessage<Initializing>();
    }

    public static Type Reify<T>() { return typeof(T); }

    private static void ReifyFSMMessage<T>()
    {
      // The dictionary and the helper results are local and discarded. The calls exist only so
      // each extension method is instantiated for Action<T> values.
      Dictionary<int, Action<T>> TempMessageHandlers = new Dictionary<int, Action<T>>();
      {
        bool b;
        TempMessageHandlers.GetOrDefault(0);
        TempMessageHandlers.GetOrDefault(0, default(Action<T>));
        b = TempMessageHandlers.TryAdd(0, default(Action<T>));

        b = TempMessageHandlers.AddOrUpdate(0, default(Action<T>));

        b = TempMessageHandlers.Rename(1, 2);

        #region DEBUG CODES
        TempMessageHandlers.Dump();
        TempMessageHandlers.DumpString(", ");
        #endregion
      }
      TempMessageHandlers.Clear();
    }
  }
}
