namespace Melvezo
{
	/// <summary>
	/// GameSystem 의 Cord 부분: 메인 스레드의 MessageBridge(다른 Cord 와 주고받는 큐), ChannelMaster, 실행 중인 Cord 목록.
	/// Cord 의 확장 메서드는 cord 가 null 이면 여기 것을 씁니다.
	/// </summary>
	public static partial class GameSystem
	{
		public static readonly CordPack CordPack = new CordPack();

		// 채널로 보내는 패킷의 풀. 여러 스레드가 함께 씁니다.
		public static readonly PacketPool PacketPool = new PacketPool();

		public static MessageBridge Bridge { get; private set; }

		public static MessageBridgeQueue Queue { get; private set; }

		public static ChannelMaster ChannelMaster { get; private set; }

		private static void InitializeCord()
		{
			CordPack.Initialize();

			Bridge = new MessageBridge();
			Bridge.Initialize(null);
			Queue = Bridge.Queue;

			ChannelMaster = new ChannelMaster();
			ChannelMaster.Initialize();
		}

		private static void UpdateCord()
		{
			Bridge.Update();
			ChannelMaster.Update();
		}

		private static void CleanupCord()
		{
			CordPack.Cleanup();
			ChannelMaster.Cleanup();
			Bridge.Cleanup();
		}
	}
}
