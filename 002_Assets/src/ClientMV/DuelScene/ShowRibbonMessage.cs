using ClientMV.Presentation;
using ClientMV.UI;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 듀얼 씬에 리본 메시지(text)를 type 의 리본으로 띄운다. DuelSceneMainModule 이 받는다.
    /// </summary>
    public class ShowRibbonMessage : PresentationMessageBase
    {
        public readonly string Text;
        public readonly RibbonMessage.Type Type;

        public ShowRibbonMessage(string text, RibbonMessage.Type type)
        {
            Text = text;
            Type = type;
        }
    }
}
