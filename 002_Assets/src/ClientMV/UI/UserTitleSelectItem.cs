/*
 * One row of the title selection list: it shows a title's translated name, or a no-title label
 * when the title is null, and it reports clicks through a callback.
 */
using Melvezo;
using System;
using EvtaRel;
using ClientMV.UI.StateSelector;
using ClientMV.Sound;
using ClientMV.Localization;

namespace ClientMV.UI
{
    using static ClientMV.Data.DB;
    // MyInfoPopup에서 사용하는 칭호 선택 팝업에 해당하는 아이템
    public class UserTitleSelectItem : MVUIPartBehaviour
    {
        [SceneObject("./")]
        private StateSelector_V3 selector;

        [SceneObject("./")]
        private UnityEngine.UI.Button button;

        [SceneObject("./Text")]
        private UnityEngine.UI.Text titleText;
        
        private Action onSelect;

        protected override void Awake()
        {
            base.Awake();

            // The listener reads the field at click time, so the callback from the latest SetData
            // call is the one invoked.
            button.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, button.gameObject);
                onSelect?.Invoke();
            });
        }

        public void SetData(TitleName titleName, bool isSelect, Action onSelect)
        {
            // The selected row is disabled so the current choice cannot be picked again, and its
            // selector state is switched to "Selected".
            button.interactable = !isSelect;
            this.onSelect = onSelect;

            selector.Set(isSelect ? "Selected" : "Default");

            // A null title stands for the option of wearing no title.
            if (titleName == null)
            {
                var comp = FontManager.CheckDefaultFont(titleText);
                comp.text = LocalizationDataRepository.TranslateText("Text/Title/NoTitle");
            }
            else
            {
                var titleData = TitleDataRepository.Get(titleName);
                var text = LocalizationDataRepository.TranslateText(titleData.DisplayNameKey);

                var comp = FontManager.CheckDefaultFont(titleText);
                comp.text = text;
            }
        }
    }
}
