/*
 * On Awake, wires the child button named Button_Exit to ask the DuelSceneMainModule to exit the
 * duel with false.
 */
using Melvezo;
using ClientMV.DuelScene;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class QuickExitButton : MonoBehaviour
    {
        void Awake()
        {
            gameObject.FindChildByName<Button>("Button_Exit").onClick.AddListener(OnClickButton);
        }

        void OnClickButton()
        {
            GameSystem.FindModule<DuelSceneMainModule>().ExitDuel(false);
        }
    }
}
