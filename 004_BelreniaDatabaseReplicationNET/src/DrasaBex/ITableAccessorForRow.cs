namespace DrasaBex
{
    // 행이 자신을 담은 테이블에 변경/삭제를 알리는 통로. 행은 이것을 ITableAccessorForRow<Row>로 바꿔 씁니다.
    public interface ITableAccessorForRow
    {
    }
}
