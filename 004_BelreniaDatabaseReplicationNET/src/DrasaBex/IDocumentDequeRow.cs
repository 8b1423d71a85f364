namespace DrasaBex
{
    // Deque 테이블의 행. Key가 없습니다.
    public interface IDocumentDequeRow : IDocumentRow
    {
    }
}
