namespace ClientMV.DuelScene
{
	/// <summary>
	/// Leader の名前: 表示しているリーダーカードの名前
	/// </summary>
	public partial class Leader
	{
		public string Name
		{
			get { return Card == null ? null : Card.Name; }
		}
	}
}
