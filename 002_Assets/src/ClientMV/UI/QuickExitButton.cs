/*
 * Wires the child Button_Exit so that clicking it makes the duel scene main module exit the duel,
 * passing false.
 */
using UnityEngine;
using UnityEngine.UI;
using Melvezo;
using ClientMV.DuelScene;

namespace ClientMV.UI
{
    public class QuickExitButton : MonoBehaviour
    {        
        private void Awake()
        {
            var button = gameObject.FindChildByName<Button>("Button_Exit");
            button.onClick.AddListener(OnClickButton);
        }

        private void OnClickButton()
        {
            var duelSceneMainModule = GameSystem.FindModule<DuelSceneMainModule>();
            duelSceneMainModule.ExitDuel(false);
        }
    }
}
