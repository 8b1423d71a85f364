namespace DrasaBex
{
    // Key가 있는 Plural 테이블의 행. K는 Key의 타입이며, Key_INTERNAL은 K를 문자열로 나타낸 값입니다.
    public interface IDocumentRow<K> : IDocumentRow
    {
    }
}
