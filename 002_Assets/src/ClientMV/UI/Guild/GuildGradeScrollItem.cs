/*
 * One member row in the grade list, showing a card portrait, name, level and a grade button. The
 * static fields are shared by every row: MyData is the viewer, and MasterItem/MasterData track the
 * row currently shown as Leader, so only one row displays Leader at a time. Clicking the grade
 * button dispatches MemberGradePopup.Show with this member, the viewer and this row's popup root.
 */
using static ClientMV.Data.DB;
using Melvezo;
using ClientMV.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Guild
{
    public class GuildGradeScrollItem : ScrollItem
    {
        #region internal
        protected override void Awake()
        {
            base.Awake();
            gradeButton.onClick.AddListener(OnClickGradeButton);
        }

        public override void SetData(IScrollItemData data)
        {
            // Non-member data becomes null here and then throws on the next line.
            memberData = data as GuildMemberScrollData;
            // The card view changes only when an image name is set and its card data is found;
            // otherwise cardView is left as it was.
            if (!memberData.CharacterImg.IsNullOrEmpty())
            {
                EvtaRel.Data.CardData cardData = CardDataRepository.GetCardData(memberData.CharacterImg);
                if (cardData != null)
                {
                    cardView.Set(cardData);
                }
            }

            FontManager.CheckDefaultFont(nameText).text = memberData.CharacterName;
            FontManager.CheckDefaultFont(levelText).text = string.Format("Lv.{0}", memberData.Level);
            SwitchGrade(memberData.Grade);
        }

        /// <summary>
        /// Keeps a single Leader on screen. Example: row A is tracked as Leader, then row B gets
        /// Leader. A is redrawn as Member, A's data is set to Member, and MasterItem and MasterData
        /// switch to B. A row that becomes Leader again when it is already tracked stays as it is.
        /// </summary>
        private void SwitchGrade(Grade grade)
        {
            if (grade == Grade.Leader)
            {
                if (MasterItem != null && MasterItem != this)
                {
                    MasterItem.SwitchGrade(Grade.Member);
                    MasterData.Grade = Grade.Member;
                }
                MasterItem = this;
                MasterData = MasterItem.memberData;
            }

            // Enabled only for grades strictly below the viewer's. An Elder viewer can press
            // Member rows, but not Elder rows or their own row. Grades outside the four cases keep
            // the previous label.
            gradeButton.interactable = grade < MyData.Grade;
            switch (grade)
            {
                case Grade.Leader:
                    gradeText.SetTextTranslator("Text/Guild/Grade/Leader");
                    break;
                case Grade.CoLeader:
                    gradeText.SetTextTranslator("Text/Guild/Grade/CoLeader");
                    break;
                case Grade.Elder:
                    gradeText.SetTextTranslator("Text/Guild/Grade/Elder");
                    break;
                case Grade.Member:
                    gradeText.SetTextTranslator("Text/Guild/Grade/Member");
                    break;
            }
        }
        #endregion internal

        #region private
        private void OnClickGradeButton()
        {
            MemberGradePopup.Show msg = new MemberGradePopup.Show();
            msg.MemberData = memberData;
            msg.PopupRoot = popupRoot;
            msg.MyData = MyData;
            msg.Dispatch();
        }
        #endregion

        #region field
        [SceneObject("./CARD_Compact")]
        private CardView cardView;
        [SceneObject("./CharacterName")]
        private Text nameText;
        [SceneObject("./Text_LV")]
        private Text levelText;
        [SceneObject("./GradeButton")]
        private Button gradeButton;
        [SceneObject("./GradeButton/Text")]
        private Text gradeText;
        [SceneObject("./GradePopupRoot")]
        private Transform popupRoot;

        private GuildMemberScrollData memberData;
        public static GuildMemberScrollData MyData;
        public static GuildMemberScrollData MasterData;
        public static GuildGradeScrollItem MasterItem;
        #endregion field
    }
}
