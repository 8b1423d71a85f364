using System.Collections.Generic;

namespace ClientMV.Protocol
{
    // 메일/영수증 행의 templateMsg (JSON): 서버가 보낸 문구 템플릿 키와 그 인자들
    // (예: "SHOP_ITEM_PURCHASED", { "itemName": ... })
    public class MailTemplateMsg
    {
        public string TemplateKey;
        public Dictionary<string, object> TemplateArgs = new Dictionary<string, object>();
    }
}
