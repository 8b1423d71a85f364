using Melvezo;
using UnityEngine;

namespace ClientMV
{
    /// <summary>
    /// Server엔드 포인트를 출력하는 텍스트를 설정
    /// </summary>
    public class SetDebugInfoServerEndpointTextMessage : MessageBase
    {
        /// <summary>
        /// 출력할 텍스트를 넣어주세요.
        /// </summary>
        public string Text;
    }
    
    /// <summary>
    /// 디버그 정보 텍스트를 끄고 켬
    /// </summary>
    public class ToggleDebugInfoTextMessage : MessageBase
    {
        
    }
    
    /// <summary>
    /// 저작권 관련 정보를 설정
    /// </summary>
    public class SetDebugInfoCopyrightMessage : MessageBase
    {
        /// <summary>
        /// 저작권 정보를 출력할 지 여부
        /// </summary>
        public bool Display;
        /// <summary>
        /// The block fields are passed as the sender sets them, and this message does not check
        /// their range or whether Display is false.
        /// </summary>
        public Color BlockColor;
        public int BlockHeight;
        public int GradientSize;
    }
}
