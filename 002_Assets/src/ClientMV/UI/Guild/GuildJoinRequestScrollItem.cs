/*
 * Defines the row data for a guild join request and the scroll row that shows it. SetData binds a
 * GuildJoinRequestScrollData to the card image, name, level and greeting. The accept and reject
 * buttons dispatch AcceptJoin or RejectJoin for the bound row. Both messages identify the
 * applicant by character name, not by UserID.
 */
using ClientMV.Localization;
using EvtaRel.Data;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Guild
{
    public class GuildJoinRequestScrollData : IScrollItemData
    {
        public long UserID;
        public int Level;
        public string CharacterName;
        public string CharacterImg;
        public string Introduce;
    }
    
    public class GuildJoinRequestScrollItem : ScrollItem
    {
        [SceneObject("./CARD_Leader")] private CardView cardView;
        [SceneObject("./CharacterName")] private UnityEngine.UI.Text nameText;
        [SceneObject("./Text_LV")] private UnityEngine.UI.Text levelText;
        [SceneObject("./GreetingsText")] private UnityEngine.UI.Text introduceText;
        
        [SceneObject("./ButtonAccept")] private UnityEngine.UI.Button acceptButton;
        [SceneObject("./ButtonReject")] private UnityEngine.UI.Button rejectButton;

        /// <summary>
        /// Set by SetData; the button listeners read it at click time, so a reused row acts on
        /// whichever request it last showed.
        /// </summary>
        private GuildJoinRequestScrollData data;
        
        protected override void Awake()
        {
            base.Awake();
            this.acceptButton.onClick.AddListener(()=>
            {
                new GuildMessage.AcceptJoin
                {
                    UserName = this.data.CharacterName
                }.Dispatch();
            });
            this.rejectButton.onClick.AddListener(()=>
            {
                new GuildMessage.RejectJoin
                {
                    UserName = this.data.CharacterName
                }.Dispatch();
            });
        }

        public override void SetData(IScrollItemData scrollData)
        {
            data = scrollData as GuildJoinRequestScrollData;
            
            // The card view is updated only when an image name is given and the card repository
            // finds a matching card.
            if (!data.CharacterImg.IsNullOrEmpty())
            {
                CardData cardData = ClientMV.Data.DB.CardDataRepository.GetCardData(data.CharacterImg);
                if (cardData != null)
                {
                    this.cardView.Set(cardData, 1, 0);
                }
            }

            FontManager.CheckDefaultFont(nameText).text = data.CharacterName;
            
            // Example: level 7 shows as Lv.7.
            FontManager.CheckDefaultFont(levelText).text = $"Lv.{data.Level}";
            FontManager.CheckDefaultFont(introduceText).text = data.Introduce;
        }
    }
}
