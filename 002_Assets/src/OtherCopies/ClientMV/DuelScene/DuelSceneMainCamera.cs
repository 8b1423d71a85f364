/*
 * Places a camera on an orbit around Target from distance, azimuth, elevation and tilt. It also
 * widens the field of view for screens taller than a 1920:1080 ratio. The setters only clamp and
 * store values; UpdateValues must be called to move and turn the camera and to recompute its FOV.
 * When syncFovInChildrenCamera is on, SyncFov copies the camera's current field of view to every
 * Camera under this object. With ExecuteInEditMode, the FOV is also recomputed every frame in the
 * editor outside Play mode.
 */
using IxmeZa;
using UnityEngine;

namespace ClientMV.DuelScene
{
    [ExecuteInEditMode]
    public partial class DuelSceneMainCamera : MonoBehaviour
    {
        /// <summary>
        /// Lazily fetched; CalcFOV and SyncFov read the cameraComponent field directly, which Start
        /// fills.
        /// </summary>
        Camera CameraComponent
        {
            get
            {
                if (cameraComponent == null)
                {
                    cameraComponent = gameObject.GetComponent<Camera>();
                }
                return cameraComponent;
            }
            set
            {
                cameraComponent = value;
            }
        }

        public float Distance
        {
            get
            {
                return _distance;
            }
            set
            {
                _distance = Mathf.Clamp(value, 5f, 25f);
            }
        }

        public float Azimuth
        {
            get
            {
                return _azimuth;
            }
            set
            {
                // Wraps instead of clamping: 370 becomes 10 and -30 becomes 330.
                _azimuth = Mathf.Repeat(value, 360f);
            }
        }

        public float Elevation
        {
            get
            {
                return _elevation;
            }
            set
            {
                // Stays off both 0 and 90: at 0 the cosine that CalcRotation divides by is zero,
                // and at 90 the computed up vector collapses to zero.
                _elevation = Mathf.Clamp(value, 0.1f, 89.9f);
            }
        }

        public float Tilt
        {
            get
            {
                return _tilt;
            }
            set
            {
                _tilt = Mathf.Clamp(value, -1f, 1f);
            }
        }

        public float FOV
        {
            get
            {
                return _fov;
            }
            set
            {
                _fov = Mathf.Clamp(value, 1f, 179f);
                // Children receive cameraComponent.fieldOfView, not _fov, so they get the new
                // value only after CalcFOV has applied it.
                SyncFov();
            }
        }

        public Vector3 Target
        {
            get
            {
                return _target;
            }
            set
            {
                _target = value;
            }
        }

        public bool SyncFovInChildrenCamera
        {
            get => syncFovInChildrenCamera;
            set
            {
                // Only a change from off to on triggers a sync; setting it on while already on, or
                // turning it off, copies nothing.
                var isContains = syncFovInChildrenCamera;
                syncFovInChildrenCamera = value;

                if (isContains)
                    return;

                SyncFov();
            }
        }

        #region PUBLIC METHODS

        public void OnInitButtonPressed()
        {
            // Only stores the initial values; the transform changes on the next UpdateValues.
            Target = initTarget;
            Distance = initDistance;
            Azimuth = initAzimuth;
            Elevation = initElevation;
            Tilt = initTilt;
            FOV = initFOV;
        }

        #region UPDATE

        public void UpdateValues(bool isUseCamAspect = false)
        {
            CalcPosition();
            CalcRotation();
            CalcFOV(isUseCamAspect);
        }

        void CalcPosition()
        {
            float x;
            float y;
            // Spherical to Cartesian: distance 10, elevation 30 and azimuth 0 give height 5 and
            // planar distance about 8.66, so the camera sits at Target plus (8.66, 5, 0); the
            // local y holds the z coordinate.
            var diagonalDist = Distance * Mathf.Sin(Elevation * Mathf.Deg2Rad);
            var planarDist = Distance * Mathf.Cos(Elevation * Mathf.Deg2Rad);
            x = planarDist * Mathf.Cos(Azimuth * Mathf.Deg2Rad);
            y = planarDist * Mathf.Sin(Azimuth * Mathf.Deg2Rad);
            var dist = new Vector3(x, diagonalDist, y);
            var pos = Vector3.zero + dist;
            transform.position = pos + Target;
        }

        void CalcRotation()
        {
            var linePosToCenter = transform.position - Target;
            var angleBetweenUpAndLinePos = Vector3.Angle(linePosToCenter, Vector3.up);
            // upPos lies on the vertical line through Target at height |line| / cos(angle), which
            // makes upPos minus line perpendicular to the line of sight: a level up vector for
            // LookAt.
            var upPos = Vector3.up * (linePosToCenter.magnitude / (Mathf.Cos(angleBetweenUpAndLinePos * Mathf.Deg2Rad)));
            var newUpPos = upPos - linePosToCenter;
            newUpPos = newUpPos.normalized;
            // Adding up to one unit of world left after normalising rolls the camera; Tilt 0 keeps
            // the horizon level.
            newUpPos += Vector3.left * Tilt;
            transform.LookAt(Target, newUpPos);
        }

        void CalcFOV(bool isUseCamAspect = false)
        {
            var standardAspect = 1920f / 1080f;
            // Both branches yield height over width; the main camera's aspect is width over
            // height, so it is inverted.
            var aspect = isUseCamAspect && CameraEx.main != null
                ? 1f / CameraEx.main.aspect
                : (float)Screen.height / (float)Screen.width;

            // Only views taller than 16:9 widen: 1080 by 2400 gives 2.22, so a FOV of 40 becomes
            // 50, while wider views keep _fov.
            if (aspect > standardAspect)
            {
                cameraComponent.fieldOfView = aspect / standardAspect * _fov;
            }
            else
            {
                cameraComponent.fieldOfView = _fov;
            }
        }

        void SyncFov()
        {
            if (!syncFovInChildrenCamera)
                return;

            if (cameraComponent == null)
                cameraComponent = GetComponent<Camera>();

            // Cached on first use, so cameras added later are not picked up; the array also
            // includes this object's own Camera.
            if (childrenCameras == null)
                childrenCameras = GetComponentsInChildren<Camera>(true);

            if (childrenCameras == null || childrenCameras.Length == 0)
                return;

            foreach (var child in childrenCameras)
            {
                child.fieldOfView = cameraComponent.fieldOfView;
            }
        }
        #endregion UPDATE

        #endregion PUBLIC METHODS

        #region Unity Life Cycle
        private void Start()
        {
            // Start computes the FOV from the screen size, not from the main camera's aspect.
            cameraComponent = GetComponent<Camera>();
            CalcFOV();
            SyncFov();
        }

        private void Update()
        {
            // In edit mode the FOV follows the screen size every frame; during play it changes
            // only through UpdateValues, while children keep being synced.
            if (Application.isEditor && !Application.isPlaying)
            {
                CalcFOV();
                SyncFov();
            }
            else
            {
                SyncFov();
            }
        }
        #endregion Unity Life Cycle
    }
}
