
/*
 * Declares the three difficulty levels, from Normal through Hard to Elite.
 */
namespace ClientMV.UI.OriginalStory
{
	public enum Difficulty
	{
		Normal,
		Hard,
		Elite,
	}
}
