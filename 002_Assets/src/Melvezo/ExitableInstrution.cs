namespace Melvezo
{
	/// <summary>
	/// Chore 가 스택에서 내려온 상태로 실행하는 명령. 실행 중에 그 Chore 를 취소(Cancel)해도 됩니다.
	/// </summary>
	public abstract class ExitableInstrution : ChoreInstruction
	{
		protected ExitableInstrution()
			: base(ChoreInstructionType.Exitable)
		{
		}

		public abstract void Execute();
	}
}
