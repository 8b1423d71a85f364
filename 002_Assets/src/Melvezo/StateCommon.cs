namespace Melvezo
{
	/// <summary> FSM의 상태들이 만들어지기 전의 상태 </summary>
	public class BeginState : Singleton<BeginState>
	{
	}

	/// <summary>
	/// These are shared singleton instances, so they carry no per-FSM data.
	/// </summary>
	public class Updating : Singleton<Updating>
	{
	}

	/// <summary> FSM의 상태들이 만들어진 후에 종료되기 직전 상태 </summary>
	public class EndState : Singleton<EndState>
	{
	}

	/// <summary> 초기화 상태 </summary>
	public class Initializing : Singleton<Initializing>
	{
	}
}
