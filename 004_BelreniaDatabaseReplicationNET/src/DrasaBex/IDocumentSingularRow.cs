namespace DrasaBex
{
    // 도큐먼트에 한 행만 있는 Singular 테이블의 행.
    public interface IDocumentSingularRow : IDocumentRow
    {
    }
}
