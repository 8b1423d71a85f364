/*
 * Lists the three progress states a stage value can hold.
 */
namespace ClientMV.Data
{
	public enum StageState
    {
		Cleared,
		NotCleared,
		ToClear,
	}
}
