using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Cutscene
{
    /// <summary>
    /// ComicsCut 의 나머지 절반: Awake 에서 채우는 컷의 RectTransform 과 페이드용 검은 이미지.
    /// </summary>
    public partial class ComicsCut
    {
        private RectTransform rectTransform;
        private Image image;
    }
}
