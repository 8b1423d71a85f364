using System.Collections.Generic;

namespace ClientMV.Data
{
	public static partial class DB
	{
		// PVP 턴 제한 시간(초) 표: 시간 초과 횟수마다 한 칸 (EndEveryTurnTriggerPhase 가 TurnTimeout 횟수로 고릅니다)
		public static List<int> TurnTime { get; private set; }

		static partial void CreateTurnTime()
		{
			TurnTime = IxmeZa.BundleResources.LoadEncodedJson<List<int>>("Data/TurnTime")
				?? new List<int>();
		}
	}
}
