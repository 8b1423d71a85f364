/*
 * Plays this object's timeline on the scene camera. Awake gets or adds the director helper. Play
 * binds the object named "GameCamera" at binding 0, then resets and starts the helper. The
 * inspector button works only in play mode.
 */
using ClientMV.Presentation;
using Melvezo;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public partial class CameraMove : MonoBehaviour
    {
        void Awake()
        {
            helper = this.GetOrAddComponent<PlayableDirectorHelper>();
        }

        void Play()
        {
            GameObject gameCamera = GameObject.Find("GameCamera");
            helper.SetGenericBinding(0, gameCamera);

            helper.Reset();
            helper.Play();
        }

        [DisableInEditorMode]
        [Button(ButtonSizes.Medium)]
        private void PlayDebug()
        {
            Play();
        }
    }
}
