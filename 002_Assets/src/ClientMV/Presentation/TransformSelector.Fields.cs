/*
 * Declares the serialized inspector state of TransformSelector: three switches for which transform
 * parts may change, the list of per-direction statuses, and a test direction. Each nested Status
 * names the directions it applies to and carries its own change flags and target vectors.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ClientMV.Presentation
{
  /// <summary>
  /// TransformSelector 의 인스펙터 항목: 방향별 상태 목록과, 새 상태가 바꿀 값들
  /// </summary>
  partial class TransformSelector
  {
    /// <summary> 방향 하나가 차지하는 각도 </summary>
    const int UNIT_ANGLE = 45;

    [SerializeField, PropertyOrder(0)]
    bool ChangePosition = true;
    [SerializeField, PropertyOrder(0)]
    bool ChangeRotation = true;
    [SerializeField, PropertyOrder(0)]
    bool ChangeScale = true;

    /// <summary>
    /// One Status can list several directions in applyTargets, so one entry may serve more than one
    /// direction.
    /// </summary>
    [SerializeField, PropertyOrder(2)]
    List<Status> statusList = new List<Status>();

    [SerializeField, PropertyOrder(3)]
    TargetDirection testDirection = TargetDirection.Up;

    partial class Status
    {
      [SerializeField]
      List<TargetDirection> applyTargets;

      [SerializeField]
      bool changePosition;
      [SerializeField]
      bool changeRotation;
      [SerializeField]
      bool changeScale;

      /// <summary>
      /// ShowIf hides each vector in the inspector unless its matching change flag is set, but the
      /// vector is still serialized.
      /// </summary>
      [SerializeField, ShowIf("changePosition")]
      Vector3 position;
      [SerializeField, ShowIf("changeRotation")]
      Vector3 rotation;
      [SerializeField, ShowIf("changeScale")]
      Vector3 scale;
    }
  }
}
