using Melvezo;

namespace ClientMV.UI
{
	/// <summary> 열려 있는 스테이지 시작 팝업(StageStartPopup)이 보여 주는 스테이지의 ID 를 묻습니다 </summary>
	public class GetStageIDFromStageStartPopup : QueryBase
	{
		[QueryReply] public int StageID;
	}
}
