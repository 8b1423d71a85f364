/*
 * Reads a group cut-in type as its number of cuts and locates where its cuts begin in a flat,
 * shared index space.
 */
namespace ClientMV.DuelScene
{
    public static class AllOutAttackGroupCutInTypeExt
    {
        #region Public Methods

        public static int NumCuts(this AllOutAttackGroupCutInType groupCutInType)
        {
            return (int)groupCutInType;
        }

        public static int CutBaseIndex(this AllOutAttackGroupCutInType groupCutInType)
        {
            // Gives the triangular number n(n-1)/2, so the types occupy consecutive ranges: type 1
            // uses index 0, type 2 uses 1 to 2, and type 3 starts at 3.
            return groupCutInType.NumCuts() * (groupCutInType.NumCuts() - 1) / 2;
        }
        #endregion Public Methods
    }
}
