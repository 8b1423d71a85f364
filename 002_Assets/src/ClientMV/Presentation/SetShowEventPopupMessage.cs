using UnityEngine;
namespace ClientMV.Presentation
{
    ///<summary>
    /// BattleUI.cs SetShowEventPopupMessage() 의 presentation구현
    ///</summary>
    public class ShowEventPopupMessage : PresentationMessageBase
    {

    }
}
