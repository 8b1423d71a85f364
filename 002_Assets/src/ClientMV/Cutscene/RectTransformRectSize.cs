/*
 * Measures a RectTransform's local rect size from its corners, which Unity returns in the order
 * bottom-left, top-left, top-right, bottom-right. The size is computed once in the constructor and
 * does not track later changes.
 */
using UnityEngine;

namespace ClientMV.Cutscene
{
    /// <summary>
    /// RectTransform의 로컬 코너 좌표로부터 사각형의 크기를 구한다.
    /// </summary>
    internal class RectTransformRectSize
    {
        public RectTransformRectSize( RectTransform rectTransform )
        {
            RectSize = GetRectSizeFrom( rectTransform );
        }

        public Vector2 RectSize { get; private set; }

        private Vector2 GetRectSizeFrom( RectTransform rectTransform )
        {
            var corners = new Vector3[ 4 ];
            rectTransform.GetLocalCorners( corners );

            // Uses bottom-left for left and bottom, top-left for top, and bottom-right for right.
            float left = corners[ 0 ].x;
            float right = corners[ 3 ].x;
            float top = corners[ 1 ].y;
            float bottom = corners[ 0 ].y;

            float width = right - left;
            float height = top - bottom;
            return new Vector2( width, height );
        }
    } // end of class: RectTransformRectSize
} // end of namespace: ClientMV.Cutscene
