namespace Melvezo
{
	/// <summary>
	/// Logger 채널. Logger.LogError(LogChannel.General, ...) 처럼 로그 앞에 [General] 로 붙는다.
	/// </summary>
	public enum LogChannel
	{
		General,
	}
}
