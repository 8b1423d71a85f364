using ClientMV.Data;
using ClientMV.Presentation;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// DuelScene 메인 카메라에 부착됩니다.
    /// 자이로스코프 센서를 활용하여 카메라 회전 시 피봇이 카메라 앞에 따라옴으로써
    /// 카메라가 삼인칭 시점을 유지하는 효과를 만듭니다.
    /// </summary>
    partial class GyroscopeCamera : MonoBehaviour
    {
        #region Variables
        #region Inspector
        #endregion

        // 수정해도 되는 값들
        [SerializeField]
        private float speed;
        /// <summary>
        /// Inspector values in this group are overwritten by InitDataValues whenever the
        /// presentation repository is loaded.
        /// </summary>
        [SerializeField]
        private float max;
        [SerializeField]
        private float ratio;
        [SerializeField]
        private float overReturnSpd;
        [SerializeField]
        private float returnSpd;
        [SerializeField]
        private float backgroundRatio;
        #endregion

        #region Datas
        #endregion

        #region MonoFunctions
        /// <summary>
        /// tr 값을 지정하고 등록한 뒤 값들을 초기화합니다.
        /// </summary>
        private void Awake()
        { 
            tr = transform;

            // Registration lets the [Handler] methods below receive dispatched messages. OnDestroy
            // undoes it.
            GameSystem.RegisterObject(this);

            // Captures the current transform as the rest pose, so it must run before any gyro
            // rotation is applied.
            InitValues();
        }

        private void OnDestroy()
        {
            GameSystem.UnregisterObject(this);
        }

        private void OnEnable()
        {
            // Each enable issues a fresh ticket and each disable discards it, so only one ticket
            // is live per enabled period.
            gyroTicket = GyroscopeManager.IssueTicket(GyroscopeUseDomain.BattlefieldGyro);
        }

        private void OnDisable()
        {
            gyroTicket.Discard();
        }
#endregion

        #region PublicFunctions
        #endregion

        #region PrivateFunctions
        /// <summary>
        /// 카메라의 원래 위치와 회전, 타겟과의 거리 등을 기억하고 값들을 초기화합니다.
        /// </summary>
        private void InitValues()
        {
            rotation = Quaternion.identity; //원래의 회전인 단위 쿼터니언으로 초기화
            originalPosition = tr.position;
            originalRotation = tr.rotation;
            // The opponent leader is moved relative to this saved position, not relative to where
            // it is each frame.
            originalOpponentPosition = opponentLeaderTransform.position;
            // DuelSceneMainCamera must be on the same GameObject, because its Target is read right
            // away.
            var cam = GetComponent<DuelSceneMainCamera>();
            camLookAtDistance = (cam.Target - originalPosition).magnitude; //타겟과 거리 저장

            hold = false;
            
            InitDataValues();
            InitDampFunction();
        }

        /// <summary>
        /// 데이터 연동된 값들을 테이블로부터 불러옵니다.
        /// </summary>
        private void InitDataValues()
        {
            // When the repository is absent, the inspector values stay in use and hardMax and
            // oppOffsetRatio stay zero.
            if (DB.PresentationDataRepository == null) return;
            GyroscopePresentationData data = DB.PresentationDataRepository.Data.Gyroscope;
            speed = data.Speed;
            max = data.Max;
            hardMax = data.HardMax;
            ratio = data.Ratio;
            overReturnSpd = data.OverMaxReturnSpeed;
            returnSpd = data.ReturnSpeed;
            backgroundRatio = data.BackgroundRatio;
            oppOffsetRatio = data.OpponentOffsetRatio;
        }

        /// <summary>
        /// 회전값을 원래대로 되돌리는 감쇠 함수를 설정합니다.
        /// </summary>
        private void InitDampFunction()
        {
            dampFunc = GyroscopeManager.GetDampedRotationCalculator(hardMax, max, overReturnSpd, returnSpd);
        }
        
        /// <summary>
        /// 자이로스코프 센서를 이용하여 카메라 회전값을 조절
        /// <br/>
        /// 카메라가 회전하면 카메라 앞에 있는 걸 기준으로 했을 때, 카메라가 뒤로 움직인 것처럼 보이는 현상을
        /// 다시 카메라가 있어야 하는 자리로 가도록 보정합니다.
        /// </summary>
        private void Update()
        {
            if (hold)
            {
                return;
            }

            float amount = speed * Time.deltaTime;

            rotation = GyroscopeManager.CalculateRotation(amount, rotation, gyroTicket);
            // Multiplying by (0, 0, -z, 1) roughly cancels the roll (z) part when w is near 1,
            // which keeps the view level. The result is not renormalized.
            rotation *= new Quaternion(0.0f, 0.0f, -rotation.z, 1.0f);

            //회전 값이 단위 쿼터니언이 아니면 카메라 조정
            if (rotation != Quaternion.identity)
            {
                //카메라의 위치를 조정하고 카메라를 회전
                UpdateByRotate();
            }

            //회전값 보정
            if (dampFunc == null)
            {
                // Retried every frame while the calculator is null.
                InitDampFunction();
            }

            if (dampFunc != null)
            {
                // Damping runs after the transform update. It pulls the stored rotation back
                // toward identity for the next frame.
                rotation = dampFunc(amount, rotation);
            }
        }

        /// <summary>
        /// 카메라를 바라보는 지점으로 옮겨 회전시킨 뒤 다시 뒤로 물려, 타겟을 중심으로 회전하도록 만듭니다.
        /// </summary>
        private void UpdateByRotate()
        {
            // Step forward to the look-at point, rotate, then step back along the new forward. The
            // camera then orbits a point camLookAtDistance × ratio ahead: ratio 1 orbits the
            // target, and ratio 0 turns in place.
            tr.localPosition += tr.forward * camLookAtDistance * ratio;
            // Only X is negated, so pitch is mirrored while yaw follows the device.
            Quaternion mirrored = new Quaternion(rotation.x * -1f, rotation.y, rotation.z, rotation.w);
            // Rotation is set from the saved original each frame rather than accumulated.
            tr.rotation = mirrored * originalRotation;
            // Must run after the new rotation is set, because UpdateBackground reads
            // transform.forward.
            UpdateBackground();
            tr.localPosition -= tr.forward * camLookAtDistance * ratio;
        }

        /// <summary>
        /// 회전량에 맞춰 배경과 상대 리더의 위치를 이동시킵니다.
        /// </summary>
        private void UpdateBackground()
        {
            // Scales the view direction so its z is 1. Forward (0, 0.6, 0.8) gives (0, 0.75, 1). A
            // forward with z of 0 would divide by zero.
            Vector3 direction = -transform.forward / -transform.forward.z;
            // The shift of that point under the rotation. X is flipped and Z is dropped, so only a
            // screen-plane offset remains.
            Vector3 offset = rotation * direction - direction;
            offset = offset.OverrideX(-offset.x);
            offset = offset.OverrideZ(0f);
            // Background positions are assigned outright each frame, so they return to zero offset
            // as the rotation damps to identity.
            bgTransform.localPosition = offset * backgroundRatio;
            layeredBgTransform.localPosition = offset * backgroundRatio;
            opponentLeaderTransform.position = offset * oppOffsetRatio + originalOpponentPosition;
        }

        #endregion

        #region Observer
        #endregion

        #region Handcall
        /// <summary>
        /// Stops Update and releases the gyro ticket. GyroscopeDetailCard sends this while a detail
        /// card is open.
        /// </summary>
        public class HoldCall : PresentationMessageBase
        {
            public HoldCall() : base()
            {}
        }
        
        public class ResumeCall : PresentationMessageBase
        {
            public ResumeCall() : base()
            {}
        }    

        [Handler]
        private void OnHandle(HoldCall call)
        {
            hold = true;
            gyroTicket.Discard();
        }

        [Handler]
        private void OnHandle(ResumeCall call)
        {
            // The old ticket is discarded before a new one is issued, and hold is cleared only
            // after the new ticket exists.
            gyroTicket.Discard();
            gyroTicket = GyroscopeManager.IssueTicket(GyroscopeUseDomain.BattlefieldGyro);
            hold = false;
        }

        /// <summary>
        /// 배틀필드 자이로 감지 활성화 옵션이 바뀌면 감지 여부를 갱신합니다.
        /// </summary>
        [Handler]
        private void OnChangedGraphicsConfig(GraphicsConfigModule.GraphicsConfigChangedBroadcast msg)
        {
            // Only the battlefield gyro option matters here. The change goes through the same Hold
            // and Resume messages as other callers.
            if (msg.ConfigType == GraphicsConfigModule.ConfigType.BattlefieldGyro)
            {
                if (msg.ConfigValue.GetValueBool()) 
                {
                    new GyroscopeCamera.ResumeCall().Dispatch();
                }
                else
                {
                    new GyroscopeCamera.HoldCall().Dispatch();
                }
            }
        }

        #endregion
    }
}
