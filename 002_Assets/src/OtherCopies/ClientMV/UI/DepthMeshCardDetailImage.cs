using EvtaRel;
using EvtaRel.Data;
using IxmeZa;
using static ClientMV.Data.DB;
using ClientMV.Networking;
using Melvezo;
using ClientMV.Presentation;
using IxmeZa.Mobile;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using ClientMV.UI.CardInspection;
using DG.Tweening;
using IxmeZa.EditorOnly;

namespace ClientMV.UI 
{
    /// <summary>
    /// 카드 깊이 테스트를 위한 클래스.
    /// </summary>
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public partial class DepthMeshCardDetailImage : MonoBehaviour
    {
        public CanvasDepthMapMeshCharacter DepthMapMesh
        {
            get
            {
                return depthMapMesh;
            }
        }

        public CardFXImageForDepthMeshSetter FxSetter
        {
            get
            {
                return fxSetter;
            }
        }

        public float DepthBias
        {
            get { return depthMapMesh.DepthBias; }
            set { depthMapMesh.DepthBias = value; }
        }

        public Vector3 CharacterOffset
        {
            get { return depthMapMesh.RectTransform.localPosition; }
            set { depthMapMesh.RectTransform.localPosition = value; }
        }

        public Vector3 CharacterScale
        {
            get { return depthMapMesh.RectTransform.transform.localScale; }
            set { depthMapMesh.RectTransform.transform.localScale = value; }
        }

        /// <summary>
        /// 블럭병기 RotationController의 Pivot과 du 로직 진입 이후 추가되었습니다.
        /// 자동 pivot 생성방식보다 배경 FX가 TargetGraphic의 상태를 공유할 수 있게 하기 위한 목적으로
        /// 추가되었습니다.
        /// </summary>
        public RectTransform RotationPivot => rotationPivot != null ? rotationPivot : GetComponent<RectTransform>();

        /// <summary>
        /// pivot의 방향을 결정.
        /// 이벤트 pivot 부분만 뒤로 빼버리게되면 배경FX가 남게되어 hitting target이 있는 FX 배경까지 두번째 pivot에 추가해야해서
        /// rotationPivot에 pivot과 FX배경을 둘다 넣으면서 pivot의 방향을 앞으로 빼기위해 추가
        /// </summary>
        [ShowInInspector]
        public float RotationPivotDepth
        {
            get
            {
                return rotationPivotDepth;
            }
            set
            {
                rotationPivotDepth = value;
                UpdateRotationPivot();
            }
        }

        /// <summary>
        /// Thanks to ExecuteInEditMode this also runs in the editor. References not set in the
        /// inspector are taken from children.
        /// </summary>
        private void Awake()
        {
            if (depthMapMesh == null)
            {
                depthMapMesh = GetComponentInChildren<CanvasDepthMapMeshCharacter>();
            }

            if (fxSetter == null)
            {
                fxSetter = GetComponentInChildren<CardFXImageForDepthMeshSetter>();
            }
            UpdateRotationPivot();
        }

        private void UpdateRotationPivot()
        {
            if (rotationPivot != null)
            {
                // Rotation is cleared first so the depth offsets below run along the parent's z
                // axis.
                rotationPivot.localRotation = Quaternion.identity;
                // The pivot moves to z = depth and each direct child to -depth, so the children
                // keep their place while the rotation centre moves. With a depth of 50 the pivot
                // sits at z 50, the children at local z -50, and their net z is 0.
                rotationPivot.localPosition = rotationPivot.localPosition.OverrideZ(rotationPivotDepth);
                for(int i = 0 ; i < rotationPivot.transform.childCount ; ++i)
                {
                    Transform child = rotationPivot.GetChild(i);
                    child.localPosition = child.localPosition.OverrideZ(-rotationPivotDepth);
                }
            }
        }
        
        [Button("테스트")]
        public void SetCardImage(string cardName, bool showFX, bool setViewData = true)
        {
            depthMapMesh.Generate(cardName);

            if (fxSetter != null)
            {
                fxSetter.HideAll();
                if(showFX)
                {
                    fxSetter.SetFX(cardName);
                }
            }

            // Every new card starts facing front, whatever rotation the previous card was left at.
            RotationPivot.localRotation = Quaternion.identity;

            if (setViewData)
            {
                var viewData = CardDataRepository.FindCardViewData(cardName, CardViewType.DepthMeshDetail);
                SetViewData(viewData);
            }
        }

        public void SetCardImage(string cardName, float depthBias, bool showFX, bool setViewData = true)
        {
            depthMapMesh.Generate(cardName);
            depthMapMesh.DepthBias = depthBias;
          
            if (fxSetter != null)
            {
                fxSetter.HideAll();
                if (showFX)
                {
                    fxSetter.SetFX(cardName);
                }
            }

            RotationPivot.localRotation = Quaternion.identity;

            if (setViewData)
            {
                var viewData = CardDataRepository.FindCardViewData(cardName, CardViewType.DepthMeshDetail);
                SetViewData(viewData);
            }
        }


        private void SetViewData(CardViewData viewData)
        {
            // Only x and y come from the view data. The mesh keeps its current z position and z
            // scale.
            CharacterOffset = new Vector3(viewData.CharacterOffset.x, viewData.CharacterOffset.y, depthMapMesh.RectTransform.localPosition.z);
            CharacterScale = new Vector3(viewData.CharacterScale.x, viewData.CharacterScale.y, depthMapMesh.RectTransform.localScale.z);
        }

        /// <summary>
        /// 라이브 UI에서의 쿼드와 카메라간 거리 유효성 검사.
        /// </summary>
        private void ValidateCameraSpace()
        {
            if (CameraEx.main != null)
            {
                float checkCamDist = (transform.position - CameraEx.main.transform.position).magnitude;
                // 테스트 하는 방법1.  ClientMV/TestPrefeb/CameraSpaceTest  카메라 설정( EyeProjectionAdapter ) 후, DepthBias 수치를 변경해가면서 2.5d카드 이미지 출력이 되는 수치인지 확인.
                // 테스트 하는 방법2. 출력이 되지 않는 수치여도, Far값 변경해보기.

                int checkCamNear = 200;

                // With a distance of 1000, a DepthBias of 400 and the fixed 200 margin, the sum is
                // 1400. The warning fires when Far is 1400 or less.
                if(checkCamDist + DepthBias * 0.5f + checkCamNear >= CameraEx.main.farClipPlane) // 쿼드가 Far를 넘어서는 순간 쿼드가 보이지 않는 형상 발생.
                {
                    Debug.LogWarning("카메라의 Far가 충분히 크지 않아 2.5D 카드이미지가 제대로 보이지 않을 수 있습니다. Far 값을 확인해주세요");
                }
            }
        }
    }
} // end of namespace ClientMV.UI
