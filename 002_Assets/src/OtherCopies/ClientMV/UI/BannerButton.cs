/*
 * Banner button that, when clicked, sends a named UI click event for its chosen target. It works
 * only while a MainMenuModule is present, and otherwise it logs an error and returns.
 */
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class BannerButton : MonoBehaviour
    {
        public enum TargetScene
        {
            EventPortal,
            SpecialMission
        }
        public TargetScene ClickScene;

        private Button button;
        private void Awake()
        {
            button = gameObject.GetComponent<Button>();
            // With no Button on this object, no click listener is added.
            if(button == null)
            {
                return;
            }
            button.onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            MainMenuModule module = GameSystem.FindModule<MainMenuModule>();
            if (module == null)
            {
                Debug.LogError("메인메뉴가 아닙니다. 배너 버튼이 정상적으로 작동하지 않습니다.");
                return;
            }

            // Each enum value maps to a fixed event name given to MVUIClick.
            switch (ClickScene)
            {
                case TargetScene.EventPortal:
                    new MVUIInputModule.MVUIClick().Dispatch("EventMode/Show");
                    break;
                case TargetScene.SpecialMission:
                    new MVUIInputModule.MVUIClick().Dispatch("GoSpecialMission");
                    break;
            }
        }
    }
}
