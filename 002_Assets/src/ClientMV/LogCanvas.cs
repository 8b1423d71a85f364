using Melvezo;
using UnityEngine;

namespace ClientMV
{
    /// <summary>
    /// LogCanvas의 갱신/꺼짐을 설정 합니다.
    /// </summary>
    public class ToggleLogCanvasMessage : MessageBase
    {
        
    }
}
