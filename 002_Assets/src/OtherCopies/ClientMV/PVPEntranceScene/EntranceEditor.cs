/*
 * Inspector buttons, usable only in play mode, that dispatch PVPEntranceStart with null duel
 * parameters so the entrance scene can run without a real match. The normal start first checks
 * that a SoundModule is registered. If none is, it loads the sound scene through
 * DebugMenuLoadSoundScene and dispatches the start from that load's Complete callback. The delayed
 * variant sets DelayedStartDebug and skips the sound check.
 */
using ClientMV.DebugMenu;
using ClientMV.PVPEntranceScene.EntranceMessage;
using Melvezo;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ClientMV.PVPEntranceScene
{
    public class EntranceEditor : MonoBehaviour
    {
        [DisableInEditorMode]
        [Button(ButtonSizes.Large)]
        void StartEntranceScene()
        {
            
            // With no SoundModule yet, the start waits until the sound scene has finished loading.
            if (GameSystem.FindModule<Sound.SoundModule>() == null)
            {
                new DebugMenuLoadSoundScene
                {
                    Complete = delegate ()
                    {
                        new PVPEntranceStart
                        {
                            DuelSceneParameter = null,
                            DuelParameter = null,
                            DelayedStartDebug = false
                        }.Dispatch(null);
                    }
                }.Dispatch(null);

                // Returning here stops a second, immediate dispatch before sound is available.
                return;
            }

            new PVPEntranceStart
            {
                DuelSceneParameter = null,
                DuelParameter = null,
                DelayedStartDebug = false
            }.Dispatch(null);
        }


        [DisableInEditorMode]
        [Button(ButtonSizes.Large)]
        void StartEntranceSceneDelayed()
        {
            new PVPEntranceStart
            {
                DuelSceneParameter = null,
                DuelParameter = null,
                DelayedStartDebug = true
            }.Dispatch(null);
        }
    }
}
