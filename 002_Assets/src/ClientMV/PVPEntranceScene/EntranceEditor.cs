/*
 * Adds inspector buttons for starting the PVP entrance scene by hand while the game is playing.
 * Both buttons dispatch a PVPEntranceStart message with null duel and scene parameters. The plain
 * button first loads the sound scene when no SoundModule is registered. The delayed button sets
 * DelayedStartDebug and skips that check.
 */
using ClientMV.DebugMenu;
using ClientMV.Sound;
using Melvezo;
using SELRINOR.Network;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ClientMV.PVPEntranceScene
{
    public class EntranceEditor : MonoBehaviour
    {
        [Sirenix.OdinInspector.DisableInPlayMode]
        public string MyLeaderName = "SpiderManPeterParker";

        [Sirenix.OdinInspector.DisableInPlayMode]
        public string OpponentLeaderName = "VenomEdwardBrock";

        [Sirenix.OdinInspector.DisableInEditorMode]
        [Sirenix.OdinInspector.Button(ButtonSizes.Large)]
        void StartEntranceScene()
        {
            // Without a SoundModule, the message is dispatched from the sound scene's completion
            // callback. The early return stops it from also being sent straight away.
            if (GameSystem.FindModule<SoundModule>() == null)
            {
                Chore.Execute(DebugMenuController.LoadSoundScene(() =>
                {
                    new EntranceMessage.PVPEntranceStart
                    {
                        DuelSceneParameter = null,
                        DuelParameter = null,
                        DelayedStartDebug = false
                    }.Dispatch();
                }));
                return;
            }

            new EntranceMessage.PVPEntranceStart
            {
                DuelSceneParameter = null,
                DuelParameter = null,
                DelayedStartDebug = false

            }.Dispatch();
        }

        [Sirenix.OdinInspector.DisableInEditorMode]
        [Sirenix.OdinInspector.Button(ButtonSizes.Large)]
        void StartEntranceSceneDelayed()
        {
            // This button does not check for a SoundModule; it only differs from the plain button
            // in the DelayedStartDebug flag.
            new EntranceMessage.PVPEntranceStart
            {
                DuelSceneParameter = null,
                DuelParameter = null,
                DelayedStartDebug = true
            }.Dispatch();

            return;
        }
    }
}
