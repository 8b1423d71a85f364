/*
 * Lets the player choose low, normal or high graphics quality, and shows the duel section only
 * when the popup is opened during a duel. Initialize syncs the toggles to the current quality and
 * can lock them. Each toggle's listener is added once in Awake and saves and applies its option
 * when that toggle turns on.
 */
using UnityEngine;
using UnityEngine.UI;
using Melvezo;
using ClientMV.Sound;

namespace ClientMV.UI.Modal
{
    /// <summary>
    /// 옵션 팝업 (ModalModule.OpenOptionMenu). 그래픽 품질을 고르고, 듀얼 중에만 듀얼 항목을 보입니다.
    /// </summary>
    public class OptionPopup : BasePopup
    {
        [SceneObject("./Button_Close")]
        Button closeButton;
        [SceneObject("./Quality/Toggle_Low")]
        Toggle lowQualityToggle;
        [SceneObject("./Quality/Toggle_Normal")]
        Toggle normalQualityToggle;
        [SceneObject("./Quality/Toggle_High")]
        Toggle highQualityToggle;
        [SceneObject("./DuelGroup")]
        GameObject duelGroup;

        protected override void Awake()
        {
            base.Awake();
            closeButton.onClick.AddListener(() => { Close(); SoundModule.PlayUISound(UISound.Cancel, closeButton.gameObject); });
            AddQualityListener(lowQualityToggle, GraphicsConfigModule.QualityOption.LowQuality);
            AddQualityListener(normalQualityToggle, GraphicsConfigModule.QualityOption.NormalQuality);
            AddQualityListener(highQualityToggle, GraphicsConfigModule.QualityOption.HighQuality);
        }

        public void Initialize(bool isDuel, bool blockQualityOptionControl)
        {
            duelGroup.SetActive(isDuel);

            var quality = GraphicsConfig.GetConfigValue(GraphicsConfigModule.ConfigType.Quality).GetValueQualityOption();
            // Changing isOn fires the listeners, but they return early because each option equals
            // the current quality, so syncing saves nothing.
            lowQualityToggle.isOn = quality == GraphicsConfigModule.QualityOption.LowQuality;
            normalQualityToggle.isOn = quality == GraphicsConfigModule.QualityOption.NormalQuality;
            highQualityToggle.isOn = quality == GraphicsConfigModule.QualityOption.HighQuality;

            // 메모리가 적은 기기에서는 품질 옵션을 바꿀 수 없습니다 (GraphicsConfigModule 이 막음)
            lowQualityToggle.interactable = !blockQualityOptionControl;
            normalQualityToggle.interactable = !blockQualityOptionControl;
            highQualityToggle.interactable = !blockQualityOptionControl;

            Open();
        }

        void AddQualityListener(Toggle toggle, GraphicsConfigModule.QualityOption option)
        {
            toggle.onValueChanged.AddListener(isOn =>
            {
                // Only a toggle turning on acts. Turning off, or picking the quality already in
                // effect, does nothing, so one change is saved once.
                if (isOn == false || GraphicsConfig.GetConfigValue(GraphicsConfigModule.ConfigType.Quality).GetValueQualityOption() == option)
                    return;

                SoundModule.PlayUISound(UISound.Click, toggle.gameObject);
                // Saved as the enum's integer under this key, while the live config receives the
                // option's name.
                PlayerPrefs.SetInt("GraphicQualityOption", (int)option);
                GraphicsConfig.SetConfigValue(GraphicsConfigModule.ConfigType.Quality, option.ToString());
            });
        }
    }
}
