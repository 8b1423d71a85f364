using ClientMV.UI;
using Melvezo;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// DuelSceneMainModule 의 리본 메시지: 연출(ShowRibbonMessage)이나 대사에서 리본을 띄운다.
    /// </summary>
    public partial class DuelSceneMainModule
    {
        public void ShowRibbonMessage(string text, RibbonMessage.Type type)
        {
            RibbonMessage.Show(text, type);
        }

        [Handler]
        void OnHandle(ClientMV.DuelScene.ShowRibbonMessage msg)
        {
            ShowRibbonMessage(msg.Text, msg.Type);
        }
    }
}
