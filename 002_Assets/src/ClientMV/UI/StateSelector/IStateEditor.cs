namespace ClientMV.UI.StateSelector
{
    /// <summary>
    /// 에디터(인스펙터)에서 상태 목록을 편집할 수 있는 상태 선택기 표시
    /// </summary>
    public interface IStateEditor
    {
    }
}
