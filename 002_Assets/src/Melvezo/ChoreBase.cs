using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Melvezo
{
  /// <summary>
  /// Chore base class. You can reset (or reuse) this chore.
  /// </summary>
	public abstract class ChoreBase : Chore
	{
    // Virtual method called at the beginning of this chore.
    public abstract IEnumerator Start();


		// Default Constructor.
		protected ChoreBase() : base( ((Func<IEnumerator>)null) )
		{
			// An instance method can't be named in the base() call, so Start becomes the factory
			// only once this body runs.
			SetFactory( Start );

      // End is called with the finished chore.
      OnFinished += End;
		}


    // Virtual method called at the end of this chore.
    public virtual void End( Chore chore )
    {}
	}
}
