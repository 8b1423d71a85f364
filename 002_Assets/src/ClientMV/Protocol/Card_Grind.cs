/*
 * Defines the request and response JSON messages for the Card_Grind call: Arg carries a card name
 * and Ret carries a document patch for the user. Each constructor stores its argument first and
 * then asserts that it is not null.
 */
using Newtonsoft.Json;
using DrasaBex;
using EvtaRel;

//Card_Grind라는 이름으로, json 메시지에 대한 정의.
namespace ClientMV.Protocol
{
    public class Card_Grind
    {
        public class Arg : IJsonMessage
        {
            public EvtaRel.CardName cardName;
            public Arg(EvtaRel.CardName cardName)
            {
                this.cardName = cardName;
                Assert.IsNotNull(cardName, "must not be null: cardName CardName");
            }
        }
		public class Ret : IJsonMessage
        {
            public DocumentPatch userPatch;
            public Ret(DocumentPatch userPatch) 
            {
                this.userPatch = userPatch;
                Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
            }
        }
    }    
}
