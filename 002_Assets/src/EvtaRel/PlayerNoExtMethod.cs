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
	}
}
