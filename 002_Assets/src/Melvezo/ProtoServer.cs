/*
 * Starts PersistenceSystem with a default Setting, so KeySeed is 0.
 */
namespace Melvezo
{
	public class ProtoServer
	{
		public static void InitializePersistencySystem()
		{
			var setting = new PersistenceSystem.Setting();
			PersistenceSystem.Initialize(setting);
		}
	}
}
