using UnityEngine;

namespace ClientMV.Cutscene
{
    /// <summary>
    /// 캐릭터 박스 하나의 자리: 템플릿 프리팹(CharacterBoxTemplate)의 RectTransform 에서 읽은 크기와 위치,
    /// 박스가 화면 밖으로 사라지는 방향(템플릿의 소실점 쪽), 배경 종류.
    /// </summary>
    public class CharacterBoxTemplateData
    {
        public Vector2 Size { get; private set; }
        public Vector2 LocalPosition { get; private set; }
        public Vector2 RectCenter { get; private set; }
        public Vector2 VanishingDirection { get; private set; }
        public bool IsLargeType { get; private set; }
        public CharacterBoxBackgroundType BackgroundType { get; set; }

        public CharacterBoxTemplateData(CharacterBoxTemplate template)
        {
            var rectTransform = template.GetComponent<RectTransform>();
            Size = rectTransform.sizeDelta;
            LocalPosition = rectTransform.localPosition;
            RectCenter = rectTransform.rect.center;
            IsLargeType = template.IsLargeType;

            // 소실점이 없으면 박스 중심에서 바깥쪽(박스가 놓인 쪽)으로 사라집니다.
            Vector2 toVanishPoint = template.VanishPoint != null
                ? (Vector2)template.VanishPoint.localPosition - RectCenter
                : LocalPosition + RectCenter;
            VanishingDirection = toVanishPoint.sqrMagnitude > 0f ? toVanishPoint.normalized : Vector2.left;
        }
    }
}
