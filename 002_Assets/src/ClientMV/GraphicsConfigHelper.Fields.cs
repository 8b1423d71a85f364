using UnityEngine;

namespace ClientMV {
// GraphicsConfigHelper 의 나머지 절반: 품질마다 자식들을 보일지 (인스펙터에서 정합니다).
public partial class GraphicsConfigHelper {
    [SerializeField] bool showChildrenWhenLowQuality = true;
    [SerializeField] bool showChildrenWhenNormalQuality = true;
    [SerializeField] bool showChildrenWhenHighQuality = true;
}
}
