namespace DrasaBex
{
    // 도큐먼트에 속한 행. 클라이언트 테이블 액세서가 다루는 행은 모두 이 인터페이스를 구현합니다.
    public interface IDocumentRow : IRow
    {
    }
}
