/*
 * Places a Unity camera on an orbit around a target point, using distance, azimuth, elevation and
 * tilt, and widens its field of view on very tall screens. Each property setter clamps or wraps
 * its value into range. UpdateValues then sets the position, aims the camera and sets the field of
 * view, in that order, because aiming reads the position just written. When syncing is on, child
 * cameras copy the field of view at start and every frame, in edit mode too.
 */
using UnityEngine;

namespace ClientMV.DuelScene
{
    [ExecuteInEditMode]
    public class DuelSceneMainCamera : MonoBehaviour
    {
        private Camera cameraComponent;
        private Camera[] childrenCameras;

        /// <summary>
        /// These serialized fields are hidden from the inspector and meant to be set through the
        /// properties below; writing a field directly skips that property's range.
        /// </summary>
        [HideInInspector] [SerializeField] private float _distance;
        [HideInInspector] [SerializeField] private float _azimuth;
        [HideInInspector] [SerializeField] private float _elevation;
        [HideInInspector] [SerializeField] private float _tilt;
        [HideInInspector] [SerializeField] private float _fov;
        [HideInInspector] [SerializeField] private Vector3 _target;
            
        private readonly Vector3 initTarget = new Vector3(-0.2f, 0f, -2.15f);
        private readonly float initDistance = 12.7f;
        private readonly float initAzimuth = 293f;
        private readonly float initElevation = 48.4f;
        private readonly float initTilt = -0.175f;
        private readonly float initFOV = 60.0f;
        [SerializeField]
        private bool syncFovInChildrenCamera = true;

        private Camera CameraComponent
        {
            get
            {
                if (cameraComponent == null)
                {
                    cameraComponent = this.gameObject.GetComponent<Camera>();
                }
                return cameraComponent;
            }
            set { cameraComponent = value; }
        }

        public float Distance
        {
            get { return _distance; }
            set
            {
                _distance = Mathf.Clamp(value, 5, 25);
            }
        }

        public float Azimuth
        {
            get { return _azimuth; }
            set
            {
                // Repeat wraps instead of clamping, so 370 becomes 10 and -10 becomes 350.
                _azimuth = Mathf.Repeat(value, 360f);
            }
        }

        public float Elevation
        {
            get { return _elevation; }
            set 
            { 
                    // The lower bound keeps CalcRotation from dividing by the cosine of a 90
                    // degree angle from vertical.
                    _elevation = Mathf.Clamp(value, 0.1f, 89.9f);
            }
        }

        public float Tilt
        {
            get { return _tilt; }
            set 
            { 
                    _tilt = Mathf.Clamp(value, -1f, 1f);
            }
        }

        public float FOV
        {
            get { return _fov; }
            set
            {
                    _fov = Mathf.Clamp(value, 1, 179f);

                    // SyncFov copies the camera's current fieldOfView, not _fov, so children get
                    // the value from the last CalcFOV run.
                    SyncFov();
            }
        }

        public Vector3 Target
        {
            get { return _target; }
            set
            {
                _target = value;
            }
        }

        public bool SyncFovInChildrenCamera
        {
            get { return syncFovInChildrenCamera; }
            set
            {
                var wasSyncingFov = syncFovInChildrenCamera;
                syncFovInChildrenCamera = value;
                // Children are resynced only when syncing was off before; if the new value is also
                // off, SyncFov returns at once.
                if(!wasSyncingFov)
                {
                    SyncFov();
                }
            }
        }

        public void OnInitButtonPressed()
        {
            Target = initTarget;
            Distance = initDistance;
            Azimuth = initAzimuth;   
            Elevation = initElevation; 
            Tilt = initTilt;
            FOV = initFOV;
        }

        public void UpdateValues(bool isUseCamAspect = false)
        {
            CalcPosition();
            CalcRotation();
            CalcFOV(isUseCamAspect);
        }

        private void CalcPosition()
        {
            var AzimuthToRad = Azimuth * Mathf.Deg2Rad;
            var ElevationToRad = Elevation * Mathf.Deg2Rad;
            var x = 0f;
            var y = Distance * Mathf.Sin(ElevationToRad);
            var h = Distance * Mathf.Cos(ElevationToRad);
            var z = 0f; 

            x = h * Mathf.Cos(AzimuthToRad);
            // Spherical to Cartesian: Distance 10 and elevation 30 give y = 5 and h ≈ 8.66;
            // azimuth 0 then puts all of h on x.
            z = h * Mathf.Sin(AzimuthToRad);

            Vector3 pos = new Vector3(x, y, z) + Target;

            transform.position = pos;
        }
        
        private void CalcRotation()
        {
            var toTarget = transform.position - Target;
            var eAngle = Vector3.Angle(toTarget, Vector3.up);
            // The point on the vertical through the target whose offset from the camera is
            // perpendicular to the view line, since the dot product L·(L/cosθ)·cosθ − L² is zero;
            // that offset becomes the up direction.
            var upTargetPos = Vector3.up * (toTarget.magnitude / Mathf.Cos(eAngle * Mathf.Deg2Rad));
            var toUpTargetPos = (upTargetPos - toTarget).normalized;

            // Tilt is added after normalizing, so a tilt of 1 on a level up vector leans it up to
            // 45 degrees.
            toUpTargetPos += Vector3.left * Tilt;

            transform.LookAt(Target, toUpTargetPos);
        }
        
        private void CalcFOV(bool isUseCamAspect = false)
        {
            var aspectDefault = 16f / 9f;
            // Both branches give height divided by width.
            var currentAspect = (isUseCamAspect && Camera.main != null) ? (1f / Camera.main.aspect) : ((float)Screen.height / (float)Screen.width);

            // With height 2400 and width 1080 the ratio is about 2.22, over 16/9 ≈ 1.78, so a _fov
            // of 60 becomes 75.
            if (currentAspect > aspectDefault)
            {
                // This reads the cached field, not the lazy property, so Start or SyncFov must
                // have set it first.
                cameraComponent.fieldOfView = (currentAspect / aspectDefault) * _fov;
            }
            else
            {
                cameraComponent.fieldOfView = _fov;
            }
        }

        private void SyncFov()
        {
            if(!syncFovInChildrenCamera)
            {
                return;
            }
            
            if(cameraComponent == null)
            {
                cameraComponent = GetComponent<Camera>();
            }

            if(childrenCameras == null)
            {
                // The array is filled only once, so cameras added later are not reached. It
                // includes inactive children and this object's own camera.
                childrenCameras = GetComponentsInChildren<Camera>(true);
            }
            
            if(childrenCameras == null || childrenCameras.Length == 0)
            {
                return;
            }

            foreach(var cam in childrenCameras)
            {
                cam.fieldOfView = cameraComponent.fieldOfView;
            }
        }

        private void Start()
        {
            cameraComponent = GetComponent<Camera>();
            
            CalcFOV();
            SyncFov();
        }

        private void Update()
        {
            if(Application.isEditor && !Application.isPlaying)
            {
                // 에디터 모드일경우 실시간 확인
                CalcFOV();
                SyncFov();
            }
            else
            {
                // In play mode the field of view is recomputed only through UpdateValues, but
                // children are still synced every frame.
                SyncFov();
            }
        }

    }
}
