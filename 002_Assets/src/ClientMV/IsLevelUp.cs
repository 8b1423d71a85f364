using Melvezo;

namespace ClientMV
{
	/// <summary>
	/// 레벨업 팝업을 마지막으로 보여 준 뒤에 유저 레벨이 올랐는지 (UserLevelDataModule 이 답합니다)
	/// </summary>
	public class IsLevelUp : QueryBase
	{
	}
}
