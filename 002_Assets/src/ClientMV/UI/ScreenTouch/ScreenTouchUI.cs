/*
 * Plays touch effects on a canvas. A pool of copies of the down effect serves presses. Its spawn
 * callback activates and plays a copy, and its despawn callback stops and hides it. A stopped copy
 * counts as finished, and Update calls UpdateForDespawn on the pool every frame. A single drag
 * effect follows the pointer. Init must run before SetDown, since it creates the pool. Screen
 * positions are converted to canvas coordinates centred on the canvas and clamped so the effect
 * stays inside it.
 */
using Melvezo;
using UnityEngine;

namespace ClientMV.UI.ScreenTouch
{
    public class ScreenTouchUI : MVUIPartBehaviour
    {
        [SceneObject("./Fx_UI_ScreenTouch")]
        private ParticleSystem downEffect;
        [SceneObject("./Fx_UI_ScreenTouch_Drag")]
        private ParticleSystem dragEffect;
        private Common.ComponentPool<ParticleSystem> downPool;

        public void Init()
        {
            this.downPool = new Common.ComponentPool<ParticleSystem>(this.downEffect, this.transform, 10, delegate(ParticleSystem instance)
            {
                instance.SetActive(true);
                instance.Play();
            }, delegate(ParticleSystem instance)
            {
                instance.Stop();
                instance.SetActive(false);
            }, (ParticleSystem instance) => !instance.isPlaying);

            // The two scene objects are templates, and only pooled copies or the reactivated drag
            // effect are shown.
            downEffect.SetActive(false);
            dragEffect.SetActive(false);
        }

        public void SetDown(Vector2 position)
        {
            var instance = this.downPool.Spawn();
            instance.transform.localPosition = this.GetAdjustedScreenPosition(instance.gameObject, position);

            // A new press hides the drag effect and moves it to the press point, so the next drag
            // starts from there.
            dragEffect.SetActive(false);
            dragEffect.transform.localPosition = this.GetAdjustedScreenPosition(dragEffect.gameObject, position);
        }

        public void SetDrag(Vector2 position)
        {
            dragEffect.SetActive(true);
            dragEffect.transform.localPosition = this.GetAdjustedScreenPosition(dragEffect.gameObject, position);
        }

        [UnityHandler]
        private void Update()
        {
            this.downPool?.UpdateForDespawn();
        }

        private Vector3 GetAdjustedScreenPosition(GameObject target, Vector3 position)
        {
            var targetObject = target.GetComponent<RectTransform>();
            // The part of the effect's size on the pivot side is the margin that keeps it inside
            // the canvas.
            var objectSize = Vector3.Scale(targetObject.rect.size, targetObject.pivot);
            // The first Canvas found under the root gives the canvas size.
            var canvas = this.transform.root.GetComponentInChildren<Canvas>();
            var canvasRectTransform = canvas.GetComponent<RectTransform>();
            var canvasSize = canvasRectTransform.rect;
            // The width ratio is used for both axes. With a canvas 1280 by 720 on a
            // 2560-pixel-wide screen, the ratio is 0.5, and a touch at (2000, 700) becomes (1000,
            // 350). After clamping and subtracting half the canvas, it ends up at (360, -10).
            float ratio = canvasSize.width / Screen.width;
            var adjustedPosition = position * ratio;
            float x = Mathf.Clamp(adjustedPosition.x, objectSize.x, canvasSize.width - objectSize.x) - canvasSize.width * 0.5f;
            float y = Mathf.Clamp(adjustedPosition.y, objectSize.y, canvasSize.height - objectSize.y) - canvasSize.height * 0.5f;
            return new Vector3(x, y);

        }
    }
}
