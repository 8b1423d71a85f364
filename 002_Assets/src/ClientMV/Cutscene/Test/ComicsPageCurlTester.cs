using UnityEngine;

namespace ClientMV.Cutscene.Test
{
    /// <summary>
    /// 컷씬 변수 조정용 테스트 컴포넌트
    /// </summary>
    public class ComicsPageCurlTester : MonoBehaviour
    {
        /// <summary>
        /// Range limits only Inspector editing; code can still assign values outside 0 to 1.
        /// </summary>
        [Range( 0f, 1f )]
        public float Progress = 0f;

        public ComicsPageCurlProperties GlobalProperties;
    }
}
