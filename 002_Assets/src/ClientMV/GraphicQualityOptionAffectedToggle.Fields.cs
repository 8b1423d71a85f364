using UnityEngine;

namespace ClientMV {
// GraphicQualityOptionAffectedToggle 의 나머지 절반: 켜지는 최소 품질 (인스펙터에서 정합니다)과 품질 설정이 바뀌면 알려 주는 핸들러.
public partial class GraphicQualityOptionAffectedToggle {
    [SerializeField] GraphicsConfigModule.QualityOption minimumQuality;

    readonly GraphicsConfigChangeHandler graphicsConfigChangeHandler = new GraphicsConfigChangeHandler(GraphicsConfigModule.ConfigType.Quality);
}
}
