using UnityEngine;

namespace ClientMV.Data
{
    /// <summary>
    /// 하드코딩 된 숫자들
    /// </summary>
    public static class MagicNumbers
    {
        /// <summary>
        /// CardGesture를 할 때 필요한 Card Image의 Height.
        /// 아트팀에 전달받은 기존 사이즈. 이는 Soft Masking을 하기 전 Image의 크기 이다.
        /// </summary>
        public static readonly float OLD_CARDIMAGE_HEIGHT = 711f;

        /// <summary>
        /// CardGesture를 하기 위해 Mesh Image를 변환 할 때 필요한 Card Image의 Height.
        /// </summary>
        public static readonly float CARDIMAGE_HEIGHT = 1024f;
        /// <summary>
        /// 711 / 1024 = 0.694..., so multiplying a 1024-high mesh size by this gives the 711-high
        /// size before soft masking.
        /// </summary>
        public static readonly float OLDTOCARD_RATIO = OLD_CARDIMAGE_HEIGHT / CARDIMAGE_HEIGHT;
    }
}
