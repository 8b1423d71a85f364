namespace ClientMV.UI.Shop
{
	// 랜덤박스 연출에 넘기는 카드팩 정보: 어느 랜덤박스(상점 아이템 이름)의 카드팩인지.
	public class RandomBoxCardPackData
	{
		public string RandomBoxKey { get; set; }
	}
}
