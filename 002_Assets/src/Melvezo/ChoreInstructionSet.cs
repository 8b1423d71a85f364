/*
 * Six chore instruction kinds: four waits, then Exit and Exitable, numbered 0 to 5.
 */
namespace Melvezo
{
    public enum ChoreInstructionType
    {
        WaitForUpdate,
        WaitForFixedUpdate,
        WaitForOnDisplaying,
        WaitForSeconds,
        Exit,
        Exitable
    }
}
