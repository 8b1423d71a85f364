/*
 * Snaps an angle to the nearest of a fixed set of directions and applies the first matching Status
 * to this object's local position, rotation and scale. The static Apply finds the component
 * anywhere under a given object and forwards the angle to it. The instance Apply converts the
 * angle to a TargetDirection and then walks statusList in order. AddStatus and ApplyTestAngle are
 * Odin inspector buttons for building and previewing entries.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ClientMV.Presentation
{
  /// <summary>
  /// 각도에 따라 트랜스폼을 조절해줍니디
  /// </summary>
  /// <remarks>
  /// 각 방향별로 조절할 트랜스폼을 설정해줄 수 있습니다.
  /// </remarks>
  partial class TransformSelector : MonoBehaviour
  {
    #region PublicMethod

    /// <summary>
    /// 방향을 계산해서 변경합니다.
    /// </summary>
    /// <param name="angle"> 방향을 결정할 각도</param>
    public void Apply(float angle)
    {
      TargetDirection dir = GetDirection(angle);
      Apply(dir);
    }

    public static void Apply(GameObject obj, float angle)
    {
      TransformSelector selector = obj.GetComponentInChildren<TransformSelector>();

      if(selector != null)
      {
        selector.Apply(angle);
      }
    }
    #endregion PublicMethod

    #region PrivateMethod

    /// <summary>
    /// The angle is taken modulo 360 and truncated to whole degrees, and the method returns
    /// whichever neighbouring multiple of UNIT_ANGLE is nearer; an exact tie goes to the upper one.
    /// With a UNIT_ANGLE of 90, an angle of 50 gives directionValue 0; 50 - 0 is not less than 90 -
    /// 50, so direction 1 is returned.
    /// </summary>
    TargetDirection GetDirection(float angle_)
    {
      int angle = (int)(angle_ % 360);
      int directionValue = angle / UNIT_ANGLE;

      int minAngle = UNIT_ANGLE * directionValue;
      int maxAngle = UNIT_ANGLE * (directionValue + 1);

      return ((angle - minAngle < maxAngle - angle) ? (TargetDirection)directionValue : (TargetDirection)(directionValue + 1));
    }

    void Apply(TargetDirection direction)
    {
      // Only the first Status whose targets include the direction is applied, so later entries
      // that also list it are ignored. If no entry matches, the transform is left unchanged.
      foreach (Status status in statusList)
      {
        if (status.Contains(direction))
        {
          status.Apply(transform);
          break;
        }
      }
    }
    #endregion

    #region ButtonEvents

    [Button(ButtonSizes.Medium), PropertyOrder(1)]
    void AddStatus()
    {
      // A new entry copies the component's current change flags and starts with zero position and
      // rotation, unit scale, and Up as its only target.
      Status newStatus = new Status(ChangePosition, ChangeRotation, ChangeScale);
      statusList.Add(newStatus);
    }

    [Button(ButtonSizes.Medium), PropertyOrder(3)]
    void ApplyTestAngle()
    {
      Apply(testDirection);

      ParticleSystem p = GetComponent<ParticleSystem>();
      if (p != null)
      {
        // Simulating to time zero before Play restarts an attached particle system, so the preview
        // shows the effect from its beginning.
        p.Simulate(0);
        p.Play();
      }
    }

    #endregion 

    #region InnerClasses
    /// <summary>
    /// 수치 변경이 적용될 상태입니다.
    /// </summary>
    [Serializable]
    partial class Status
    {
      public Status(bool changePosition, bool changeRotation, bool changeScale)
      {
        position = Vector3.zero;
        rotation = Vector3.zero;
        scale = Vector3.one;

        applyTargets = new List<TargetDirection>();

        this.changePosition = changePosition;
        this.changeRotation = changeRotation;
        this.changeScale = changeScale;
        applyTargets.Add(TargetDirection.Up);
      }

      /// <summary>
      /// 매개변수로 주어진 방향이 이 상태의 적용 대상인지를 반환합니다.
      /// </summary>
      public bool Contains(TargetDirection direction)
      {
        return applyTargets.Contains(direction);
      }

      /// <summary>
      /// 이 상태를 해당 트랜스폼에 적용합니다.
      /// </summary>
      public void Apply(Transform transform)
      {
        // Each flag gates one property, so a disabled property keeps whatever value the transform
        // already had.
        if (changePosition)
          transform.localPosition = position;

        if (changeRotation)
          transform.localEulerAngles = rotation;

        if (changeScale)
          transform.localScale = scale;
      }
    }
    #endregion
  }
}
