/*
 * Lets a typed routine yield ChoreReturn<T> items that are either a final value (IsReturned) or a
 * control object for the chore step loop. WaitForReturn<T> turns such a routine into a plain
 * IEnumerator, so Chore pushes it as a nested routine, handles each Current as an ordinary yield,
 * and pops it once the return item ends the iteration, after which the caller reads Value. The
 * nested WaitFor wraps Melvezo.WaitFor results in Control so they can be yielded inside typed
 * routines.
 */
using System.Collections;
using System.Collections.Generic;

namespace Melvezo
{
	public class ChoreReturn
	{
		// Set as return value.
    public static ChoreReturn<T> Return<T>( T value )
    {
      return new ChoreReturn<T> { Value = value, IsReturned = true };
    }


		// Same with Return(value), but with "where T : class" guarantee preventing value type passing.
    public static ChoreReturn<T> ReturnNull<T>( T value )
      where T : class
    {
      // The argument only fixes T; Value is always null.
      return new ChoreReturn<T> { Value = null, IsReturned = true };
    }


		// Set as control statement.
    public static ChoreReturn<Null> Control( object obj )
    {
      return new ChoreReturn<Null> { ControlObj = obj };
    }




		public class WaitFor
		{
      public static ChoreReturn<Null> Update()
      {
        return ChoreReturn.Control( Melvezo.WaitFor.Update() );
      }

      public static ChoreReturn<Null> Message<T>( object filter = null ) where T : MessageBase
      {
        return ChoreReturn.Control( Melvezo.WaitFor.Message<T>(filter) );
      }

      public static ChoreReturn<Null> Reply<T>( T req, object filter = null ) where T : RequestBase
      {
        return ChoreReturn.Control( Melvezo.WaitFor.Reply<T>(req, filter) );
      }

      public static ChoreReturn<Null> Chore( Chore chore )
      {
        return ChoreReturn.Control( Melvezo.WaitFor.Chore(chore) );
      }


			public static ChoreReturn<Null> Return<T>( IEnumerator<ChoreReturn<T>> enumerator )
			{
				return ChoreReturn.Control( new WaitForReturn<T>( enumerator ) );
			}
		}
	}



	// Return class of ChoreReturn.
  public struct ChoreReturn<T>
  {
    public T Value;
    public bool IsReturned;
    public object ControlObj;

    public static implicit operator T( ChoreReturn<T> ret )
    {
      return ret.Value;
    }


    /// <summary>
    /// Lets yield return ChoreReturn.Control(...) fit a routine of any T; only ControlObj carries
    /// over and IsReturned stays false.
    /// </summary>
    public static implicit operator ChoreReturn<T>( ChoreReturn<Null> ret )
    {
      return new ChoreReturn<T> { ControlObj = ret.ControlObj };
    }
  }




	// IEnumerator version for ChoreReturn enumerator.
	public class WaitForReturn<T> : IEnumerator
	{
		private IEnumerator<ChoreReturn<T>> enumerator;
		private ChoreReturn<T> choreRet;

		public WaitForReturn( IEnumerator<ChoreReturn<T>> enumerator_ )
		{
			enumerator = enumerator_;
		}

		public T Value
		{
			get
			{
				return choreRet.Value;
			}
		}

		// IEnumerator
		public bool MoveNext()
		{
			// Ends iteration either when the inner routine runs out or on the first item with
			// IsReturned; that item stays in choreRet so Value reads its result.
			bool ret = enumerator.MoveNext();
			if ( ret == true )
			{
				choreRet = enumerator.Current;
				if ( choreRet.IsReturned == true )
					return false;
			}
			return ret;
		}

		// IEnumerator
		public object Current
		{
			get
			{
				return choreRet.ControlObj;
			}
		}

		// IEnumerator
		public void Reset()
		{
		}

    public static implicit operator T( WaitForReturn<T> wait )
    {
      return wait.Value;
    }
	}
}
