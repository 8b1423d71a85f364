using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 같은 오브젝트의 이미지 메쉬를 오프셋과 스케일로 다시 배치하는 효과의 기반 클래스.
/// 카드 일러스트(캐릭터, 배경)의 위치/크기 조정에 쓰입니다.
/// </summary>
public abstract class ResizableImage : BaseMeshEffect
{
    public abstract Vector2 Offset { get; set; }

    public abstract Vector2 Scale { get; set; }
}
