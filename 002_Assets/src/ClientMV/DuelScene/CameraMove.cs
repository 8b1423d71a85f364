/*
 * Plays the director timeline on this object, with its first track bound to the scene object named
 * "GameCamera", which is looked up by name at play time.
 */
using UnityEngine;
using Melvezo;
using ClientMV.Presentation;
using Sirenix.OdinInspector;

namespace ClientMV.DuelScene
{
    //ゲームカメラの移動演出
    public class CameraMove : MonoBehaviour
    {
        PlayableDirectorHelper helper;

        void Awake()
        {
            helper = this.GetOrAddComponent<PlayableDirectorHelper>();
        }

        void Play()
        {
            var cameraObject = GameObject.Find("GameCamera");
            helper.SetGenericBinding(0, cameraObject);
            helper.Reset();
            helper.Play();
        }

        /// <summary>
        /// Odin draws an inspector button for this that is usable only in play mode.
        /// </summary>
        [DisableInEditorMode]
        [Button(ButtonSizes.Medium)]
        void PlayDebug()
        {
            Play();
        }
    }
}
