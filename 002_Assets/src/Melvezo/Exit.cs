namespace Melvezo
{
	/// <summary>
	/// Chore 를 끝내며 하는 일들. yield return Exit.ReplyResult(req, true); 처럼 씁니다.
	/// </summary>
	public static class Exit
	{
		/// <summary>
		/// 요청의 Success 를 정해 응답하고, 그 Chore 를 끝냅니다.
		/// </summary>
		public static ChoreInstruction ReplyResult(SuccessRequestBase req, bool success)
		{
			req.Success = success;
			req.Reply();
			return ChoreInstructionDepot.Exit;
		}
	}
}
