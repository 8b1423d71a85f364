/*
 * Drives a specular highlight on a UI card's Image material, using device tilt when the gyroscope
 * is enabled and scene transforms otherwise. OnEnable reads gyroscope tuning from
 * PresentationDataRepository, resets the accumulated rotation and builds a damping function.
 * Update then advances that rotation each frame and pushes camera and light positions to the
 * material through UpdateByRotation. UpdateCaches fills in the transform, light, Image and camera
 * references lazily and runs every frame, so references that only appear later are still picked
 * up.
 */
using static ClientMV.Data.DB;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace ClientMV.Presentation
{
  /// <summary>
  /// 카드 배경에 반사광 효과를 적용합니다.
  /// </summary>
  [RequireComponent(typeof(Image))]
  [AddComponentMenu("Presentation/UI Card BG Specular Reflection Supports")]
  public partial class UICardBGSpecularReflectionSupports : MonoBehaviour
  {
    #region Messages

    [UnityHandler]
    private void OnEnable()
    {
      var setting = PresentationDataRepository.Data.Gyroscope;

      speed    = setting.Speed;
      var detailMax           = setting.DetailMax;
      var detailExtremeMax    = setting.DetailHardMax;
      var detailExtremeSpeed  = setting.DetailOverMaxReturnSpeed;
      var detailBaseSpeed     = setting.DetailReturnSpeed;

      rotation = Quaternion.identity;
      dampFunc = GyroscopeManager.GetDampedRotationCalculator(detailExtremeMax,
                                                              detailMax,
                                                              detailExtremeSpeed,
                                                              detailBaseSpeed);
      UpdateCaches();

      UpdateByRotation();

      return;
    }

    private void UpdateCaches()
    {
      if (myTransform == null)
        myTransform = this.transform;

      if (lightTransform == null)
      {
        // The light is looked up by the scene path "Root/Light". If it is absent, UpdateByRotation
        // falls back to a fixed light position.
        var lightGo = GameObject.Find("Root/Light");

        if (lightGo != null)
          lightTransform = lightGo.transform;
      }

      if (target == null)
      {
        target = GetComponent<Image>();

        if (target == null)
          Debug.LogError("Require Image component.");
      }

      if (target == null)
        return;

      if (camTransform == null)
      {
        var camera = target.canvas != null ? target.canvas.worldCamera : null;

        if (camera != null)
          camTransform = camera.transform;
      }

      return;
    }

    [UnityHandler]
    private void Update()
    {
      UpdateCaches();

      if (target == null)
        return;

      // speed scales time for both the gyroscope integration and the damping step.
      var deltaTime = Time.deltaTime * speed;

      if (GyroscopeManager.Enabled)
      {
        rotation = GyroscopeManager.CalculateRotation(deltaTime, rotation);

        // Before use, the freshly integrated rotation is multiplied by a quaternion built from its
        // own negated z component.
        rotation *= new Quaternion(0, 0, -rotation.z, 1);

        UpdateByRotation();

        // Damping runs after UpdateByRotation, so the material sees the undamped rotation this
        // frame, while the damped value is what the next frame integrates from.
        if (dampFunc != null)
        {
          rotation = dampFunc(deltaTime, rotation);
        }
      }
      else
      {
        // Without a gyroscope the rotation stays at identity. The material is then refreshed only
        // when this transform, the light or the camera reports hasChanged.
        if (myTransform.hasChanged ||
            (lightTransform != null && lightTransform.hasChanged) ||
            (camTransform != null && camTransform.hasChanged))
        {
          UpdateByRotation();
        }
      }
    }
    
    #endregion

    #region Methods

    private void UpdateByRotation()
    {
      if(target == null || target.canvas == null) {
        return;
      }

      var mat = target.material;
      var camTrans = this.camTransform;
      var lightTrans = this.lightTransform;

      if (target.canvas.worldCamera != null && target.canvas.worldCamera.orthographic)
      {
        // For an orthographic world camera, the object-to-world matrix is also scaled uniformly by
        // the camera's orthographicSize.
        var objToUICameraMatrix = myTransform.localToWorldMatrix * Matrix4x4.Scale(Vector3.one * target.canvas.worldCamera.orthographicSize);

        mat.SetMatrix("_UIObjectToWorld", objToUICameraMatrix);
      }
      else
      {
        mat.SetMatrix("_UIObjectToWorld", myTransform.localToWorldMatrix);
      }

      // 디바이스 회전을 반영한 카메라, 광원 방향의 컬러 중심점
      var pos = myTransform.position;

      // When there is no camera, the offset is taken from the fixed point (0, 0, -1).
      var camPos2 = (
        camTrans != null
          ? camTrans.position
          : new Vector3(0, 0, -1)) - pos;

      mat.SetVector("_CameraPosition", rotation * (pos + camPos2 * eyeDistance));

      var lightDef = new Vector3(130, -30, -30);
      var lightPos2 = lightTrans != null ? lightTrans.position : lightDef;
      var lightDir = (lightPos2 - pos).normalized;

      // The light point is rotated by the inverse of the rotation applied to the camera point, so
      // tilting moves the two points in opposite directions.
      mat.SetVector("_LightPosition", Quaternion.Inverse(rotation) * (pos + lightDir * lightDistance));

      return;
    }

    #endregion
  }
}
