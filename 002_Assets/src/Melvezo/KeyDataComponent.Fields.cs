/*
 * Gives each KeyDataComponent its own KeyData record, holding a prefab name, an instance name and
 * a list of key-value pairs.
 */
namespace Melvezo
{
	public partial class KeyDataComponent
	{
		/// <summary>
		/// Starts as an empty record with an empty KeyValues list, so FindKeyValue returns null
		/// rather than throwing before any pairs are added.
		/// </summary>
		public KeyData Data = new KeyData();
	}
}
