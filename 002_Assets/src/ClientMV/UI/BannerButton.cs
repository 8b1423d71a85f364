/*
 * Turns a click on a main-menu banner into one of three navigation requests, chosen by the
 * TargetScene value set in the inspector. Awake hooks OnClick to the Button on the same object,
 * and OnClick only acts while a MainMenuModule can be found; otherwise it logs an error and
 * returns.
 */
using Melvezo;
using static MVUIInputModule;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    /// <summary>
    /// Invokes various actions from main-menu banner clicks
    /// </summary>
    public class BannerButton : MonoBehaviour
    {
        public enum TargetScene
        {
            EventPortal,
            SpecialMission,
            Shop,
        }

        [SerializeField]
        private TargetScene ClickScene;

        private Button button;

        private void Awake()
        {
            button = gameObject.GetComponent<Button>();

            // Without a Button on this object nothing is hooked up and the banner does nothing.
            if(button == null)
            {
                return;
            }

            button.onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            if(GameSystem.FindModule<MainMenuModule>() == null)
            {
                Debug.LogError("메인메뉴가 아닙니다. 배너 버튼이 정상적으로 작동하지 않습니다.");
                return;
            }
            
            switch(ClickScene)
            {
                case TargetScene.EventPortal:
                    new MVUIClick().Dispatch("EventMode/Show");
                    break;
                case TargetScene.SpecialMission:
                    new MVUIClick().Dispatch("GoSpecialMission");
                    break;
                case TargetScene.Shop:
                    // Skips the dispatch when the state is already Shop, so a repeated click does
                    // not request the switch again.
                    if(GameSystem.FindModule<MVStateModule>().CurrentState != MVStateModule.State.Shop)
                    {
                        new MVStateModule.SwitchToShop().Dispatch();
                    }
                    break;
            }
        }
    }
}
