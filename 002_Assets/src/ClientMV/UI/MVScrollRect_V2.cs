using UnityEngine.UI;

namespace ClientMV.UI
{
    /// <summary>
    /// 상점 화면의 스크롤. 아이템 그룹을 content 아래에 직접 붙여 쓰는 ScrollRect 입니다.
    /// </summary>
    public class MVScrollRect_V2 : ScrollRect
    {
    }
}
