namespace Melvezo
{
	/// <summary>
	/// 엔티티를 정리(Cleanup)하는 ExitableInstrution. 그 엔티티가 돌리던 Chore 를 정리 중에 취소할 수 있습니다.
	/// </summary>
	public class ExitableCleanupEntity : ExitableInstrution
	{
		public EntityBase Entity;

		public override void Execute()
		{
			EntityBase entity = Entity;
			Entity = null;
			if (entity != null)
			{
				entity.Cleanup();
			}
		}
	}
}
