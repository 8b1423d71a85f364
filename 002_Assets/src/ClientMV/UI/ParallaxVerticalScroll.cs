/*
 * Moves this object vertically at a different rate from a ScrollRect's content, giving a parallax
 * effect. Awake records the starting local y and a centre reference from the object's position
 * inside the content. LateUpdate recomputes local y from the content's anchored y, but only when
 * the scroll's normalized position has changed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class ParallaxVerticalScroll : UIBehaviour
    {
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private float ratio = 1f;
        
        private float verticalNormalizedPosition;
        private float baseY;
        private float centerY;
        
        protected override void Awake()
        {
            base.Awake();
            
            if (scrollRect == null)
            {
                return;
            }

            baseY = transform.localPosition.y;

            var pos = scrollRect.content.InverseTransformPoint(transform.position);
            var posY = pos.y;
            var viewportHeight = scrollRect.viewport.rect.size.y * 0.5f;

            // centerY is non-zero only when the object sits higher in the content than one full
            // viewport height.
            if (posY > scrollRect.viewport.rect.size.y)
            {
                centerY = Mathf.Max(posY - viewportHeight, viewportHeight);
            }
            else
            {
                centerY = 0f;
            }
        }

        private void LateUpdate()
        {
            if (scrollRect == null)
            {
                return;
            }
            // Comparing against the cached normalized position skips all work while the scroll is
            // idle. The cache starts at 0.
            if (verticalNormalizedPosition != scrollRect.verticalNormalizedPosition)
            {
                verticalNormalizedPosition = scrollRect.verticalNormalizedPosition;
                var contentPosY = scrollRect.content.anchoredPosition.y;
                // A ratio of 1 keeps the object at baseY. Example: ratio 0.5, content y 100 and
                // centerY 0 give baseY + 100 * (-0.5) * 0.5 = baseY - 25.
                var offset = baseY + (contentPosY + centerY) * (ratio - 1f) * 0.5f;
                var local = transform.localPosition;
                local.y = offset;
                transform.localPosition = local;
            }
        }
    }
}
