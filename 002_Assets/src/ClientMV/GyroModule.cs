using Melvezo;

namespace ClientMV
{
	/// <summary>
	/// 등록되어 있는 동안 자이로스코프를 켜 둡니다(GyroscopeManager.Enable/Disable). CardGetModule 이 카드 획득 연출 동안 등록하고 해제합니다.
	/// </summary>
	public class GyroModule : Module
	{
		public override void OnRegistered()
		{
			GyroscopeManager.Enable();
		}

		public override void OnUnregistering()
		{
			GyroscopeManager.Disable();
		}
	}
}
