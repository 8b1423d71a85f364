namespace EvtaRel
{
	public static class PlayerNoExtMethod
	{
		/// <summary>
		/// 상대 플레이어. Player1/Player2 가 아니면 그대로.
		/// </summary>
		public static PlayerNo GetOppositePlayerNo(this PlayerNo playerNo)
		{
			switch (playerNo)
			{
				case PlayerNo.Player1:
					return PlayerNo.Player2;
				case PlayerNo.Player2:
					return PlayerNo.Player1;
			}
			return playerNo;
		}

		/// <summary>
		/// 듀얼하는 두 플레이어 중 하나인지
		/// </summary>
		public static bool IsPlayer(this PlayerNo playerNo)
		{
			return playerNo == PlayerNo.Player1 || playerNo == PlayerNo.Player2;
		}
	}
}
