namespace Melvezo
{
	/// <summary>
	/// 성공 여부를 알리는 메시지.
	/// </summary>
	public abstract class SuccessMessageBase : MessageBase
	{
		public bool Success;
	}
}
