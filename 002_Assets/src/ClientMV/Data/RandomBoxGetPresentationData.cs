namespace ClientMV.Data
{
	// PresentationData.json 의 RandomBoxGet 항목. 아직 읽는 곳이 없어 값 없이 자리만 둔다.
	public class RandomBoxGetPresentationData
	{
	}
}
