namespace ClientMV.UI
{
    /// <summary>
    /// MVScrollRect 의 한 줄(ScrollItem)에 넣는 데이터.
    /// </summary>
    public interface IScrollItemData
    {
    }
}
