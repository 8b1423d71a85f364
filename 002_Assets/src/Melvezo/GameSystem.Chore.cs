namespace Melvezo
{
	/// <summary>
	/// GameSystem 의 Chore 부분: 메인 스레드의 ChoreScheduler 를 프레임 단계마다 돌립니다.
	/// </summary>
	public static partial class GameSystem
	{
		public static readonly ChoreScheduler ChoreScheduler = new ChoreScheduler();

		public static readonly ChoreInstructionDepot ChoreInstructionDepot = new ChoreInstructionDepot();

		// 메인 스레드에서 쓰는 풀.
		public static readonly Pool Pool = new Pool();

		// 여러 스레드가 함께 쓰는 풀.
		public static readonly SyncPool SyncPool = new SyncPool();

		static partial void FixedUpdateParts()
		{
			ChoreScheduler.FixedUpdate();
		}

		static partial void UpdateParts()
		{
			ChoreScheduler.PreUpdate();
			ChoreScheduler.Update();
		}

		static partial void EndFrameParts()
		{
			ChoreScheduler.EndFrame();
		}

		static partial void OnDisplayingParts()
		{
			ChoreScheduler.OnDisplaying();
		}
	}
}
