/*
 * Drives a parallax tilt on an opened card detail from the device's gyroscope rotation. An Open
 * message collects the card's character wrapper, background RemapImage and FX MaskedImages with
 * their starting offsets, then holds the gyroscope camera. Close drops them and resumes the
 * camera. While open, Update advances the rotation through GyroscopeManager using the ticket
 * issued on enable, turns it into a 2D shift in UpdateByRotate, and lets the damping function pull
 * it back for the next frame.
 */
using System;
using System.Collections.Generic;
using ZenviRen.Data;
using ZenviRen.Data.DB;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ZenviRen.DuelScene {
    internal class GyroscopeDetailCard : MonoBehaviour {
        public class Open : MessageBase {
            public GameObject CardSprite;
            public Open(GameObject cardSprite) {
                this.CardSprite = cardSprite;
            }
        }
        public class Close : MessageBase {
        }

        // [Read Only]
        private float speed; //카드가 트랙킹 하는 회전의 속도
        private float max;  //카드가 isOpen된 동안 담을 수 있는 최대치
        private float hardMax;  //카드가 isOpen된 동안 절대 넘지 않는 회전 각도
        private float overReturnSpd; //최대치를 넘었을 때, 복귀 속도
        private float returnSpd; //최대에서 0.3이내로 되돌아왔을 때 복귀 속도

        private float characterRatio;   //캐릭터 컷 트래킹 비율
        private float backgroundRatio;  //배경 트래킹 비율
        private float characterRotationRatio;   //캐릭터 컷 회전 트래킹 비율
        /// <summary>
        /// Scales the vertical part of the parallax vector before the per-layer ratios apply.
        /// </summary>
        private float xyRatio;

        /// <summary>
        /// Accumulates across frames and across Open and Close, since Close does not reset it.
        /// </summary>
        private Quaternion rotation;
        private bool isOpen;

        //대상 이미지
        private GameObject cardSprite;
        private RemapImage background;
        private GyroRotatableDetailCardImage character;
        private List<MaskedImage> fxList;
        private List<CardViewFx> fxDataList;

        /// <summary>
        /// These starting offsets are captured in Open, and the parallax is added on top of them
        /// each frame. fxOffsets and fxDataList share fxList's indexes.
        /// </summary>
        private Vector2 backgroundOffset;
        private Vector2 characterOffset;
        private List<Vector2> fxOffsets;

        private Func<float, Quaternion, Quaternion> dampFunc;
        private GyroscopeTicket gyroTicket;

        private void Awake() {
            isOpen = false;
            GameSystem.RegisterObject(this);
            rotation = Quaternion.identity;
        }

        private void OnDestroy() {
            GameSystem.UnregisterObject(this);
        }

        private void OnEnable() {
            gyroTicket = GyroscopeManager.IssueTicket();

            // dampFunc doubles as the initialised flag, so the database values are read only on
            // the first enable.
            if (this.dampFunc == null) {
                this.InitValues();
            }
        }

        private void OnDisable() {
            gyroTicket.Discard();   
        }

        private void Update() {
            if (isOpen) {
                float temSpd = speed * Time.deltaTime;

                this.rotation = GyroscopeManager.CalculateRotation(temSpd, this.rotation, gyroTicket);
                // Multiplying by a quaternion built from the negated z component leans the roll
                // back toward zero, so mostly pitch and yaw drive the card.
                this.rotation = this.rotation * new Quaternion(0, 0, -this.rotation.z, 1f);

                // Unity's quaternion equality is approximate, so a practically still rotation
                // skips the offset update.
                if (this.rotation != Quaternion.identity) {
                    this.UpdateByRotate();
                }

                // Damping runs after the offsets are applied, so this frame shows the undamped
                // rotation and the damped one feeds the next CalculateRotation.
                if (this.dampFunc != null) {
                    this.rotation = this.dampFunc(temSpd, this.rotation);
                }
            }
        }

        private void InitValues() {
            GyroscopePresentationData gbgData = DB.PresentationDataRepository.Data.Gyroscope;

            this.speed = gbgData.Speed;
            this.max = gbgData.DetailMax;
            this.hardMax = gbgData.DetailHardMax;
            this.overReturnSpd = gbgData.DetailOverMaxReturnSpeed;
            this.returnSpd = gbgData.DetailReturnSpeed;

            this.characterRatio = gbgData.CharacterRatio;
            this.backgroundRatio = gbgData.DetailBackgroundRatio;
            this.characterRotationRatio = gbgData.CharacterRotationRatio;
            this.xyRatio = gbgData.DetailXYRatio;
            this.dampFunc = GyroscopeManager.GetDampedRotationCalculator(hardMax, max, overReturnSpd, returnSpd);
        }

        //로테이션을 적극 활용
        private void UpdateByRotate() {
            // Flipping x and y mirrors pitch and yaw while keeping roll. fixedVector is -forward
            // scaled so its z is 1; for example, forward (0,0,1) gives (0,0,1). How far that point
            // moves under negativeRot, with y scaled by xyRatio, is the parallax vector.
            Quaternion negativeRot =
                new Quaternion(rotation.x * -1f, rotation.y * -1f, rotation.z, rotation.w);
            var dirtyVector = -this.transform.forward;
            var fixedVector = dirtyVector / -(this.transform.forward).z;

            Vector3 fixedDirection = (negativeRot * fixedVector);
            var original = fixedDirection - fixedVector;
            var newVector = new Vector2(original.x, original.y * xyRatio);
            
            if (character != null) {
                character.Offset = newVector * characterRatio + characterOffset;
                character.LocalRotation = negativeRot;
                // Reads back the rotation just written and builds Euler angles from its quaternion
                // x and y components. Depth meshes use x times 0.1 and y times 1.3 of the ratio,
                // while masked images use only y.
                character.LocalRotation = (character.IsDepthMesh) ? 
                    Quaternion.Euler(-character.LocalRotation.x * characterRotationRatio * 0.1f, -character.LocalRotation.y * characterRotationRatio * 1.3f, 0) 
                    : Quaternion.Euler(0, -character.LocalRotation.y * characterRotationRatio, 0);
            }

            if (fxList != null) {
                for (int i = 0; i < fxList.Count; i++) {
                    MaskedImage fx = fxList[i];
                    if (fx == null)
                        continue;

                    Vector2 fxOffset = fxOffsets[i];
                    // A Displacement of 0 moves an FX layer exactly with the character, and 1
                    // moves it twice as far.
                    float displacement = fxDataList[i].Displacement + 1;

                    fx.Offset = newVector * characterRatio * displacement + fxOffset;
                }
            }

            if (background != null) {
                background.Offset = backgroundOffset + newVector * backgroundRatio;
            }
        }

        [Handler]
        private void OnHandle(Open msg) {
            this.isOpen = true;
            this.cardSprite = msg.CardSprite;

            var cardDetailLayout = cardSprite.GetComponent<CardViewDepthMeshDetailLayout>();
            
            character = new GyroRotatableDetailCardImage(cardDetailLayout);
            this.characterOffset = character.Offset;

            background = Melvezo.TransformExtMethod.FindChildByPath<RemapImage>(cardSprite.transform, "BackGroup/BG");
            this.backgroundOffset = background.Offset;

            fxList = Melvezo.TransformExtMethod.FindChilds<MaskedImage>(Melvezo.TransformExtMethod.FindChildByName(cardSprite.transform, "FxRoot"));
            this.fxDataList = new List<CardViewFx>();
            this.fxOffsets = new List<Vector2>();

            foreach (var fx in fxList) {
                fxOffsets.Add(fx.Offset);
                fxDataList.Add(fx.GetComponent<CardViewFx>());
            }

            // Holds the gyroscope camera while the card tilts. Close sends the matching
            // ResumeCall.
            new GyroscopeCamera.HoldCall().Dispatch(null);
        }

        [Handler]
        private void OnHandle(Close msg) {
            this.isOpen = false;
            background = null;
            character = null;
            fxList = null;
            this.cardSprite = null;

            new GyroscopeCamera.ResumeCall().Dispatch(null);
        }
    }
}
