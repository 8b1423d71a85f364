/*
 * Declares and implements CreateKeyArtDataRepository in one file; it assigns a new
 * KeyArtDataRepository to the property.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static KeyArtDataRepository KeyArtDataRepository { get; private set; }

		static partial void CreateKeyArtDataRepository();

		static partial void CreateKeyArtDataRepository()
		{
			KeyArtDataRepository = new KeyArtDataRepository();
		}
	}
}
