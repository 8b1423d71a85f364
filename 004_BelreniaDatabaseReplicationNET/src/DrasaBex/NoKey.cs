namespace DrasaBex
{
    // 열에 Key 값이 없음을 표시하는 타입-태그입니다.
    public class NoKey { }
}
