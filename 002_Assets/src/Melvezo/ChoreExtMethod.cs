using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Melvezo
{
  /// <summary>
  /// Chore Extention.
  /// </summary>
  public static class ChoreExtMethod
  {
    // Excute the function and store to the list.
    public static T ExecuteAndAdd<T>( this List<T> list, Func<IEnumerator> func )
      where T : Chore
    {
      Chore chore = Chore.Execute( func );
      // 'as T' gives null when the chore is not a T; that null is still added.
      T t = chore as T;
      list.Add( t );
      return t;
    }


    // Excute the function and store to the list.
    public static T ExecuteAndAdd<T, TArg1>( this List<T> list, Func<TArg1, IEnumerator> func, TArg1 arg1 )
      where T : Chore
    {
      Chore chore = Chore.Execute( func, arg1 );
      T t = chore as T;
      list.Add( t );
      return t;
    }


    // Cancel the chore if it's not null.
    public static void SafeCancel( this Chore chore )
    {
      if ( chore != null )
        chore.Cancel();
    }


    // Cancel the chore if it's not null and is not on stack.
    public static void CancelIfNotOnStack( this Chore chore )
    {
      // A chore on the stack is left running.
      if ( chore != null && chore.IsOnStack == false )
        chore.Cancel();
    }


    // Cancel all chores in the list.
    public static void CancelAll<T>( this List<T> list ) where T : Chore
    {
      // Entries stay in the list after cancelling; a null entry throws here.
      for ( int i = 0 ; i < list.Count ; i++ )
      {
        T t = list[i];
        t.Cancel();
      }
    }


    // Cancel all chores, and clear the list.
    public static void CancelAndClearAll<T>( this List<T> list ) where T : Chore
    {
      for ( int i = 0 ; i < list.Count ; i++ )
      {
        T t = list[i];
        t.Cancel();
      }
      // Clearing comes after every Cancel, so no chore is dropped still running.
      list.Clear();
    }
  }
}
