/*
 * Gives the reverse of a message direction by swapping the two one-way values and returning any
 * other value as given.
 */
namespace Melvezo
{
	public static class MessageDirectionExtMethod
	{
		// ToClient <-> ToServer; None and Both stay.
		public static MessageDirection ToOpposite(this MessageDirection dir)
		{
			switch (dir)
			{
				case MessageDirection.ToClient: return MessageDirection.ToServer;
				case MessageDirection.ToServer: return MessageDirection.ToClient;
				default: return dir;
			}
		}
	}
}
