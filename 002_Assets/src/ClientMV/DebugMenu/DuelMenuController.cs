/*
 * Debug module that, on registration, creates the duel option menu prefab under the scene's UI
 * layers root and names the instance. It then wires the menu's "OpenMenuPanel" button to dispatch
 * an OpenOptionMenu message flagged as a duel and to play a click sound. The root and
 * duelSceneMain fields are supplied through their attributes rather than assigned here.
 */
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using IxmeZa;
using ClientMV.Sound;
using static ClientMV.UI.Modal.ModalModule;
using ClientMV.DuelScene;

namespace ClientMV.DebugMenu
{
    public class DuelMenuController : Module
    {
        [SceneObject("Root/UILayers")]
        Transform root;

        [Injection]
        DuelSceneMainModule duelSceneMain;

        Button open;
        GameObject duelMenu;


        public override void OnRegistered()
        {
            var prefab = BundleResources.Load<GameObject>("Prefabs/UI/DuelOptionMenu");

            duelMenu = Object.Instantiate(prefab, root);
            duelMenu.name = "DuelOptionMenu";

            open = duelMenu.FindChildByName<Button>("OpenMenuPanel");

            open.onClick.AddListener(Btn_Open);
        }

        public override void OnUnregistering()
        {
        }

        void Btn_Open()
        {
            var message = new OpenOptionMenu();
            message.IsDuel = true;

            message.Dispatch(null);

            SoundModule.PlayUISound(UISound.Click, open.gameObject);
        }
    }
}
