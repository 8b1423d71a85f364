using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Melvezo
{
  /// <summary>
  /// Chore Class.
  /// </summary>
	public class Chore
	{
		/// <summary>
		/// Lifecycle: Ready -&gt; Executing -&gt; Done or Canceled. Leaving Done or Canceled takes
		/// a Reset(), which needs a factory.
		/// </summary>
		public enum StateType
		{
			Ready,
			Executing,
			Done,
			Canceled,
		}

		public enum YieldType
		{
			Done,
			Update,
			FixedUpdate,
			OnDisplaying,
			Time,
			Signal,
		}


		public string InternalName;


		/// <summary>
		/// Set through OnFinished. It runs at the end of FinishExecution, on both Done and
		/// Canceled.
		/// </summary>
		private Action<Chore> onFinished;

    private Func<IEnumerator> factoryFunc;
		/// <summary>
		/// A stack of nested routines. The last element is the one being advanced, and the first is
		/// the outermost routine.
		/// </summary>
		private List<IEnumerator> routines = new List<IEnumerator>();


    /// <summary>
    /// With a null func the chore keeps no routine and no factory, so IsResettable is false.
    /// </summary>
    protected Chore( Func<IEnumerator> func )
    {
      if ( func == null )
        return;

      SetFactory( func );
    }

    /// <summary>
    /// Without a factory this chore runs once. Executing it again after it finishes logs an error
    /// and fails.
    /// </summary>
    protected Chore( IEnumerator routine )
    {
      State = StateType.Ready;
      AddContext( routine );
    }




		//
		// Public Proeprty
		//

		// Returns current state.
		public StateType State { get; private set; }

		// Whether executing or not.
		public bool IsExecuting { get { return State == StateType.Executing; } }

		// Whether done or not.
		public bool IsDone { get { return State == StateType.Done; } }

		// Whether canceled or not.
		public bool IsCanceled { get { return State == StateType.Canceled; } }

		// Whether on stack or not.
		public bool IsOnStack { get; private set; }


		// Whether resettable or not.
		public bool IsResettable { get { return factoryFunc != null; } }


    // Callback to be called when the chore is done (including canceled).
    public Action<Chore> OnFinished
    {
      get { return onFinished; }
      set
      {
				// The warning does not block the change. The new callback is still stored,
				// although it only fires on a later finish.
				if ( IsDone == true || IsCanceled == true )
					Debug.LogWarning( "Chore is already finished or cancelled, but \"OnFinished\" changed. It may be not intention." );

        onFinished = value;
      }
    }

		// The time this chore can be resumed.
		public float AwakeTime { get; private set; }

		// Returns current signalling signal if executing.
		public ChoreSignal Signal { get; private set; }

		// Returns current Scheduler.
		public ChoreScheduler Scheduler { get; private set; }





		// Returns whether this chore is being hosted by user custom update method.
		public bool CustomHosting { get; private set; }

		// Whether to be able to update by user.
		public bool CustomUpdatable { get; internal set; }


		// Create a resettable chore.
    
    // No Argument
    public static Chore Create( Func<IEnumerator> func )
    {
      return new Chore( func );
    }

    // For Lambda, Local function.
    public static Chore Create<T>( Func<T, IEnumerator> func, T arg1 )
    {
      // The arguments are captured now, so every Reset() calls func again with these same values.
      return new Chore( () => func.Invoke( arg1 ) );
    }

    // For Lambda, Local function.
    public static Chore Create<T1, T2>( Func<T1, T2, IEnumerator> func, T1 arg1, T2 arg2 )
    {
      return new Chore( () => func.Invoke( arg1, arg2 ) );
    }

    // For Lambda, Local function.
    public static Chore Create<T1, T2, T3>( Func<T1, T2, T3, IEnumerator> func, T1 arg1, T2 arg2, T3 arg3 )
    {
      return new Chore( () => func.Invoke( arg1, arg2, arg3 ) );
    }

    // For Lambda, Local function.
    public static Chore Create<T1, T2, T3, T4>( Func<T1, T2, T3, T4, IEnumerator> func, T1 arg1, T2 arg2, T3 arg3, T4 arg4 )
    {
      return new Chore( () => func.Invoke( arg1, arg2, arg3, arg4 ) );
    }


		// Create a chore that cannot be reset.
		public static Chore Create( IEnumerator routine )
		{
			return new Chore( routine );
		}





		// Create and execute the chore.

    // No Argument
		public static Chore Execute( Func<IEnumerator> func )
		{
			Chore chore = Create( func );
			chore.Execute();
			return chore;
		}

    // For Lambda, Local function.
    public static Chore Execute<T>( Func<T, IEnumerator> func, T arg1 )
    {
      Chore chore = Create( func, arg1 );
      chore.Execute();
      return chore;
    }

    // For Lambda, Local function.
    public static Chore Execute<T1, T2>( Func<T1, T2, IEnumerator> func, T1 arg1, T2 arg2 )
    {
      Chore chore = Create( func, arg1, arg2 );
      chore.Execute();
      return chore;
    }

    // For Lambda, Local function.
    public static Chore Execute<T1, T2, T3>( Func<T1, T2, T3, IEnumerator> func, T1 arg1, T2 arg2, T3 arg3 )
    {
      Chore chore = Create( func, arg1, arg2, arg3 );
      chore.Execute();
      return chore;
    }

    // For Lambda, Local function.
    public static Chore Execute<T1, T2, T3, T4>( Func<T1, T2, T3, T4, IEnumerator> func, T1 arg1, T2 arg2, T3 arg3, T4 arg4 )
    {
      Chore chore = Create( func, arg1, arg2, arg3, arg4 );
      chore.Execute();
      return chore;
    }


		// Create chore that cannot be reset and execute it.
		public static Chore Execute( IEnumerator routine )
		{
			Chore chore = Create( routine );
			chore.Execute();
			return chore;
		}


		// Execute the chore.
		public bool Execute()
		{
			ChoreScheduler sched = GameSystem.ChoreScheduler;
			return Execute( sched );
		}

		// Execute the chore by scheduler.
		public bool Execute( ChoreScheduler scheduler )
		{
			// Do nothing if already executing.
			if ( IsExecuting == true )
				return false;

			// Reset if it was done or had been previously executed.
			if ( State != StateType.Ready )
			{
				if ( IsResettable == true )
				{
					// This rebuilds the routine from the factory, because a consumed IEnumerator
					// cannot be rewound.
					Reset();
				}
				else
				{
					Debug.LogError( "Chore.Execute(): Unresettable Chore: " + InternalName );
					return false;
				}
			}

			// State becomes Executing before Schedule(), so a second Execute() issued during
			// scheduling returns false.
			State = StateType.Executing;
			SetDefaultInternalName();
			Signal = null;
			Scheduler = scheduler;
			Scheduler.Schedule( this );
			return true;
		}


		// Cancel the chore.
		public bool Cancel()
		{
			// You cannot cancel yourself.
			if ( IsOnStack == true )
			{
				// A chore cannot cancel itself from inside its own routine. It has to yield
				// ChoreInstructionDepot.Exit instead.
				Debug.LogError( "Chore.Cancel(): Self-Canceled: " + InternalName );
				return false;
			}

			if ( IsExecuting == false )
				return false;
			
			// The scheduler is cleared before FinishExecution, so OnFinished already sees a null
			// Scheduler.
			Scheduler.CancelSchedule( this );
			Scheduler = null;
			FinishExecution( StateType.Canceled );
			return true;
		}


		// Reset the chore.
		public void Reset()
		{
			// Do nothing if never executed.
			if ( State == StateType.Ready )
				return;


			if ( IsResettable == false )
			{
				Debug.LogError( "Chore.Reset(): Unresettable Chore: " + InternalName );
				return;
			}


			// This only has an effect when the chore is still executing. For Done or Canceled,
			// Cancel() returns false and changes nothing.
			Cancel();


			State = StateType.Ready;
			// The factory is invoked again because the previous enumerator has been consumed.
			AddContext( factoryFunc.Invoke() );
		}


		// Fetches input data if this chore is waiting
		public bool FetchInput<T>( T value )
		{
			// This yields null unless the chore is executing and its current Signal is a
			// ChoreSignalData of exactly T.
			ChoreSignalData<T> signalData = GetChoreSignalData<T>();
			if ( signalData == null )
				return false;

			return signalData.FetchInput( value );
		}


		// Check whether this chore is waiting for input
		public bool IsWaitingForFetchInput<T>()
		{
			ChoreSignalData<T> signalData = GetChoreSignalData<T>();
			if ( signalData == null )
				return false;

			return signalData.IsInput;
		}


		// Assigns the material value that oneself is waiting for if the chore signal to have the material was ready.
		public bool FetchOutput<T>( out T value )
		{
	    value = default( T );


			ChoreSignalData<T> signalData = GetChoreSignalData<T>();
			if ( signalData == null )
				return false;

			return signalData.FetchOutput( out value );
		}


		// Returns T value if this chore is waiting for output
		public T PeekOutput<T>()
		{
	    T value;
	    value = default( T );


			ChoreSignalData<T> signalData = GetChoreSignalData<T>();
			if ( signalData != null )
			{
	      // A signal that is waiting for input holds no output yet, so default(T) is returned.
	      if ( signalData.IsInput == false )
		      value = signalData.Value;
			}
			
	    return value;
		}


		// Check whether this chore is waiting for output
		public bool IsWaitingForFetchOutput<T>()
		{
			ChoreSignalData<T> signalData = GetChoreSignalData<T>();
			if ( signalData == null )
				return false;

			return !signalData.IsInput;
		}


		// Resume. same with "FetchInput(WaitFor.ResumeType.Value)"
		public bool Resume()
		{
			return FetchInput( WaitFor.ResumeType.Value );
		}


		// Check whether this chore is waiting for resume.
		public bool IsWaitingForResume()
		{
			return IsWaitingForFetchInput<WaitFor.ResumeType>();
		}


		// Execute without custom scheduler
		public bool CustomExecute()
		{
			// Do nothing if already executing.
			if ( IsExecuting == true )
				return false;

			// Reset if it was done or had been previously executed.
			if ( State != StateType.Ready )
			{
				if ( IsResettable == true )
				{
					Reset();
				}
				else
				{
					Debug.LogError( "Chore.CustomExecute(): Unresettable Chore: " + InternalName );
					return false;
				}
			}

			State = StateType.Executing;
			SetDefaultInternalName();
			CustomHosting = true;
			// This stays false until the scheduler marks the chore updatable, so CustomUpdate()
			// does nothing in between.
			CustomUpdatable = false;
			Signal = null;
			Scheduler = GameSystem.ChoreScheduler;
			Scheduler.CustomExecute( this );
			return true;
		}


		// Method to be called consecutivery from custom update method.
		public void CustomUpdate()
		{
			// Do nothing if not executing.
			if ( IsExecuting == false )
				return;

			// Do nothing if not hosted by user.
			if ( CustomHosting == false )
			{
				Debug.LogError( "Chore.CustomUpdate(): Only can be called for the chore executed by CustomExecute()." );
				return;
			}

			// Do nothing if it is not waiting for custom update.
			if ( CustomUpdatable == false )
				return;

			Scheduler.CustomExecute( this );
		}


		// True, if chore is in that assembly.
		public bool IsFrom( Assembly assem )
		{
			// Init context.
			if ( factoryFunc != null )
			{
				if ( factoryFunc.GetType().Assembly == assem )
					return true;
			}

			// Execution context.
			if ( 0 < routines.Count )
			{
				// This is the outermost routine. Nested routines pushed later are not checked.
				if ( routines[0].GetType().Assembly == assem )
					return true;
			}

			// Just created(ready) chore don't have context yet.
			return false;
		}






		//
		// Internal Method
		//

		// Return yield type with routine.
		internal YieldType StepExecute()
		{
			// Done is returned when an exception occurs. The chore is then already Canceled and
			// its context is cleared.
			YieldType ret = YieldType.Done;
			try
			{
				ret = DoStepExecute();
			}
			catch ( System.Exception e )
			{
				Debug.LogException( e );

				// FinishStepExecution is skipped on this path, so IsOnStack must be cleared here.
				// Otherwise a later Cancel() would be refused.
				IsOnStack = false;
				Scheduler = null;
				FinishExecution( StateType.Canceled );
			}
			return ret;
		}



		//
		// Private Method
		//

    // Sets factory internally.
    protected void SetFactory( Func<IEnumerator> func )
    {
      State = StateType.Ready;
      factoryFunc = func;
      // The routine is created at once, so the chore has a context before it is first executed.
      AddContext( factoryFunc.Invoke() );
    }

		private void SetDefaultInternalName()
		{
			// This reads routines[0], so at least one routine must be present when it runs.
			if ( InternalName.IsNullOrEmpty() )
				InternalName = routines[0].GetType().FullName;
		}

    /// <summary>
    /// Advances the routine stack within a single call until something needs waiting. It ends the
    /// chore when the stack empties.
    /// </summary>
    private YieldType DoStepExecute()
		{
			IsOnStack = true;

			while ( 0 < routines.Count )
			{
				// Handle being waken up by Signal.
				if ( Signal != null )
				{
					if ( Signal.IsTriggered == false )
					{
						Debug.LogError( "Chore.StepExecute(): Executed while Signal is not triggered: "
								+ Signal.GetType().Name );
						// The signal is kept, so the chore waits on it again instead of advancing
						// the routine.
						return FinishStepExecution( YieldType.Signal );
					}
					Signal = null;
				}

				IEnumerator rout = routines.LastElement();
				if ( rout.MoveNext() == false )
				{
					// The finished nested routine is popped, and its parent resumes in this same
					// step.
					RemoveCurrentContext();
				}
				else
				{
					object obj = rout.Current;


					//
					// Handling yield objects.
					//


					// IEnumerator/Chore/Coroutine are analized first, which need runtime type check.

					IEnumerator next = GetEnumerator( obj );
					if ( next != null )
					{
						// The nested routine starts in this same step, without waiting a frame.
						AddContext( next );
						continue;
					}


					// type checks are now less.
					{
						ChoreSignal cs = obj as ChoreSignal;
						if ( cs != null )
						{
							Signal = cs;
							// There are 2 chances that the chore has been already signaled:
							//
							// 1. Signal yielded by Start() of the chore.
							//
							// 2. Chore yieled by other chore.
							//		There are small chance to be still on going by the time the other chore executed Start() of this chore.
							// 		So if this chore executed WaitFor.OnDisplaying() on another chore and Start() of this chore was in processing,
							//		this chore will hold the signal and processing Exit() while executing Start().
							//		Then when exit Start() of this chore, OnDisplaying() was already called and return YieldType.Signal,
							//		but this chore don't know it was already called. To handle this problem, checking signal again here.

							if ( Signal.IsTriggered == false )
								return FinishStepExecution( YieldType.Signal );

							// If already signaled, just pass it.
							Signal = null;
							continue;
						}
					}


					{
						ChoreInstruction ci = obj as ChoreInstruction;
						if ( ci != null )
						{
							// When you get a instruction, wait until the conditions are satisfied.
							switch ( ci.Type )
							{
								case ChoreInstructionType.WaitForUpdate:
									return FinishStepExecution( YieldType.Update );
								case ChoreInstructionType.WaitForFixedUpdate:
									return FinishStepExecution( YieldType.FixedUpdate );
								case ChoreInstructionType.WaitForOnDisplaying:
									return FinishStepExecution( YieldType.OnDisplaying );
								case ChoreInstructionType.WaitForSeconds:
									WaitForSecondsInstruction wfsi = (ci as WaitForSecondsInstruction);
									// Example: TimeEx.Time 10.0 plus wfsi.Time 0.5 gives AwakeTime
									// 10.5. The instance is shared, so Time is read right here.
									AwakeTime = TimeEx.Time + wfsi.Time;
									return FinishStepExecution( YieldType.Time );
								case ChoreInstructionType.Exit:
									// This ends the whole chore. Any outer routines still on the
									// stack are discarded by ClearContext.
									FinishExecution( StateType.Done );
									return FinishStepExecution( YieldType.Done );
								case ChoreInstructionType.Exitable:
									// For letting know the chore is not on the stack but on the way executing.
									IsOnStack = false;
									ExitableInstrution exIns = (ci as ExitableInstrution);
									exIns.Execute();
									// Executable instruction can cause Exit() in the implementation.
									if ( IsExecuting == false )
									{
										return FinishStepExecution( YieldType.Done );
									}
									IsOnStack = true;
									continue;
								default:
									break;
							}
						}
					}

					{
						Chore ch = obj as Chore;
						if ( ch != null )
						{
							// A finished resettable chore is reset and run again here, not
							// skipped.
							if ( ch.IsExecuting == false )
								ch.Execute();
							// The parent continues only when the child finished during its own
							// Execute(). Otherwise it waits on the child's signal.
							if ( ch.IsDone == true )
								continue;

							Signal = WaitFor.Chore( ch );
							return FinishStepExecution( YieldType.Signal );
						}
					}


          // It comes down to this, but not likes that.
          if ( obj is YieldInstruction )
          {
            Debug.LogError( "Chore.StepExecute(): DO NOT Use Chore with UnityEngine.Coroutine/YieldInstruction together" );
          }

          // That's a unknown yield instruction.
          // I guess it's Coroutine。
          // But it's not good idea to keep yielding until its Coroutine done.
          // It's just waiting update until Coroutine done (assuming short-life too). It's good enough for now...
          return FinishStepExecution( YieldType.Update );
        }
      }


      // The stack is empty, which means the outermost routine has returned.
      FinishExecution( StateType.Done );

			return FinishStepExecution( YieldType.Done );
		}



		private void ClearContext()
		{
			routines.Clear();
		}


		private void AddContext( IEnumerator routine )
		{
			routines.Add( routine );
		}


		private void RemoveCurrentContext()
		{
			routines.RemoveLast();
		}


		// Returns yield value.
		private YieldType FinishStepExecution( YieldType yield )
		{
			IsOnStack = false;

			return yield;
		}


		private void FinishExecution( StateType state )
		{
			// Back being usable immediately when OnFinished() is called.
			ClearContext();
			CustomHosting = false;
			CustomUpdatable = false;
			Signal = null;
			// State is set before the callback, so OnFinished sees IsDone or IsCanceled, and
			// IsExecuting is false.
			State = state;


			// Callback.
			if ( OnFinished != null )
			{
				OnFinished( this );
			}
		}



		private IEnumerator GetEnumerator( object obj )
		{
			// Type check with concrete type is expensive, and drop-dead slow on mono (unlike .net) environment.
			// So checking with interface type will help that.
			return obj as IEnumerator;
		}


    private ChoreSignalData<T> GetChoreSignalData<T>()
    {
      // Signal data is only meaningful while executing. A stale Signal is ignored after the chore
      // finishes.
      if ( State != StateType.Executing )
        return null;

			return Signal as ChoreSignalData<T>;
    }






	}
}
