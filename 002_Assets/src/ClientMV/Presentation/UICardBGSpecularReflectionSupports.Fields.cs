using System;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Presentation
{
  /// <summary>
  /// UICardBGSpecularReflectionSupports 의 인스펙터 항목(카메라/광원까지의 거리)과, 캐시한 트랜스폼, 자이로 회전 상태
  /// </summary>
  public partial class UICardBGSpecularReflectionSupports
  {
    [SerializeField]
    private float eyeDistance = 1f;
    [SerializeField]
    private float lightDistance = 1f;

    private Image target;
    private Transform myTransform;
    private Transform lightTransform;
    private Transform camTransform;

    /// <summary>
    /// speed scales Time.deltaTime before the gyro and damping calls. rotation is reset to identity
    /// on each OnEnable.
    /// </summary>
    private float speed;
    private Quaternion rotation;
    private Func<float, Quaternion, Quaternion> dampFunc;
  }
}
