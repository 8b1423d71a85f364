/*
 * Defines the marker objects a chore routine yields to tell the step loop in Chore what to wait
 * for; that loop switches on Type to choose the yield kind. ChoreInstructionDepot keeps shared
 * instances so routines can yield the same objects repeatedly: the four plain markers as statics,
 * and the seconds and exitable ones as fields of the depot reached through
 * GameSystem.ChoreInstructionDepot.
 */
using System;


namespace Melvezo
{
  public class ChoreInstruction
  {
    public readonly ChoreInstructionType Type;

    public ChoreInstruction( ChoreInstructionType type )
    {
      Type = type;
    }
  }



  public class WaitForSecondsInstruction : ChoreInstruction
  {
    /// <summary>
    /// Seconds to sleep; the step loop reads it as soon as it is yielded and sets AwakeTime to
    /// TimeEx.Time plus this, e.g. 10 + 2.5 gives 12.5.
    /// </summary>
    public float Time = 0f;

    public WaitForSecondsInstruction() : base( ChoreInstructionType.WaitForSeconds )
    {}
  }




	// Accessor for users to buffer ChoreInstruction instances.
	public class ChoreInstructionDepot
	{
		
		
		//
		// Constant.
		//

		internal static ChoreInstruction WaitForUpdate = new ChoreInstruction( ChoreInstructionType.WaitForUpdate );
		internal static ChoreInstruction WaitForFixedUpdate = new ChoreInstruction( ChoreInstructionType.WaitForFixedUpdate );
		internal static ChoreInstruction WaitForOnDisplaying = new ChoreInstruction( ChoreInstructionType.WaitForOnDisplaying );

		internal static ChoreInstruction Exit = new ChoreInstruction( ChoreInstructionType.Exit );


		// for easy use purpose.
		internal static WaitForSecondsInstruction WaitForSeconds { get { return GameSystem.ChoreInstructionDepot.waitForSecond; } }
		internal static ExitableAction ExitableAction { get { return GameSystem.ChoreInstructionDepot.exitableAction; } }
		internal static ExitableDispatch ExitableDispatch { get { return GameSystem.ChoreInstructionDepot.exitableDispatch; } }
		internal static ExitableCleanupEntity ExitableCleanupEntity { get { return GameSystem.ChoreInstructionDepot.exitableCleanupEntity; } }
		

		private WaitForSecondsInstruction waitForSecond = new WaitForSecondsInstruction();

		private ExitableAction exitableAction = new ExitableAction();
		private ExitableDispatch exitableDispatch = new ExitableDispatch();
		private ExitableCleanupEntity exitableCleanupEntity = new ExitableCleanupEntity();


		public ExitableDispatch GetExitableDispatch() { return exitableDispatch; }
	}
}
