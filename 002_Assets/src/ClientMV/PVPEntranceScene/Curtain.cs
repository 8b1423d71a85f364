/*
 * Switches cameras during the PVP entrance sequence and plays named particle effects, driven by
 * graph start messages. Initialize must run before SwitchCamera, because Initialize looks up the
 * duel scene camera. SwitchCamera later hands that camera to the curtain canvas.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Melvezo;

namespace ClientMV.PVPEntranceScene
{
    [Obsolete]
    public class Curtain : Melvezo.Module
    {
        [Melvezo.SceneObject("EntranceRoot/Curtain")]
        Canvas CurtainCanvas;

        [Melvezo.SceneObject("EntranceRoot/EntranceCamera")]
        GameObject entranceSceneCamera;
        GameObject duelSceneCamera;

        public Curtain()
        {
        }

        public override void OnRegistered()
        {
            base.OnRegistered();

            entranceSceneCamera.SetActive(false);
        }

        public void Initialize()
        {
            duelSceneCamera = GameObjectEx.Find("GameCamera");
            duelSceneCamera.SetActive(false);

            // Turning the camera off and then on makes its components' disable and enable
            // callbacks run, even if it was already active.
            entranceSceneCamera.SetActive(false);
            entranceSceneCamera.SetActive(true);
        }

        [Melvezo.Handler("SwitchCamera")]
        void SwitchCamera(OnGraphStartMessage msg)
        {
            // The curtain canvas renders through the duel camera from now on, and the entrance
            // camera is turned off.
            CurtainCanvas.worldCamera = duelSceneCamera.GetComponent<Camera>();
            entranceSceneCamera.SetActive(false);
            duelSceneCamera.SetActive(false);
            duelSceneCamera.SetActive(true);
        }

        [Melvezo.Handler("PlayEffect")]
        void PlayEffect(OnGraphStartMessage msg)
        {
            string particleName = msg.Dictionary["ParticleName"];
            // If no ParticleSystem matches the name from the message, this is only logged.
            var particle = Melvezo.GameObjectEx.Find<ParticleSystem>(particleName);
            if (particle != null)
            {
                particle.Play();
            }
            else
            {
                Debug.Log($"{particleName}를 찾을 수 없습니다.");
            }
        }
    }
}
