using System;

namespace DrasaBex
{
    // 서버 코드 전용을 의미하는, 아무 의미 없는 C# 어트리뷰트입니다.
    //
    // 도큐먼트 클래스, 테이블 클래스, 부대 클래스의 C# 클래스 선언문에 부여되어, 이것들이 Cpp 코드로 변환되는 것을 방지하기 위해 사용됩니다.
    public class NoClientAttribute : Attribute { }
}
