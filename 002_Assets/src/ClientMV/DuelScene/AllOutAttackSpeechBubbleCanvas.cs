/*
 * Provides the canvas that speech bubbles are parented to. It is placed on the main camera when
 * one exists and otherwise parented under a fallback transform, and it is destroyed through
 * whichever route created it.
 */
using ClientMV.Presentation;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class AllOutAttackSpeechBubbleCanvas
    {
        public AllOutAttackSpeechBubbleCanvas(Transform defaultSpawnTarget)
        {
            // Without a main camera, a plain canvas object is made under defaultSpawnTarget and a
            // warning is logged.
            if (Camera.main == null)
            {
                container = new GameObject("SpeechBubbleCanvas", typeof(RectTransform), typeof(Canvas));
                container.transform.SetParent(defaultSpawnTarget, false);

                Debug.LogWarning("AllOutAttackSpeechBubbleCanvas가 참조할 메인카메라가 없습니다.");
            }
            else
            {
                imageContainerOnCamera = new ImageContainerOnCamera("SpeechBubbleCanvas", Camera.main, 2000, new Vector2(720f, 1280f));
                container = imageContainerOnCamera.ImageContainerGameObject;
            }

            // GetOrAddComponent works whether or not the container already carries these
            // components.
            CanvasComponent = container.GetOrAddComponent<Canvas>();
            RectTransform = container.GetOrAddComponent<RectTransform>();

            // planeDistance only has an effect when the canvas renders in screen-space camera
            // mode.
            CanvasComponent.planeDistance = 1f;
        }

        public Canvas CanvasComponent { get; private set; }
        public RectTransform RectTransform { get; private set; }

        GameObject container;
        ImageContainerOnCamera imageContainerOnCamera;

        public void DestroySelf()
        {
            if (imageContainerOnCamera != null)
            {
                imageContainerOnCamera.DestroySelf();
            }
            else if (container != null)
            {
                MonoBehaviour.Destroy(container);
            }
        }
    }
}
