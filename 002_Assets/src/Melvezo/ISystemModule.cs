namespace Melvezo
{
	/// <summary>
	/// 프레임워크가 스스로 설치하는 모듈 (Cord 가 시작할 때 설치하는 CordManageModule, DPCModule).
	/// </summary>
	public interface ISystemModule : IModule
	{
	}
}
