/*
 * While a card detail is open, this turns gyroscope input into parallax. Each frame it advances a
 * rotation through GyroscopeManager using this component's ticket and counters its roll. It then
 * shifts the card's character, effect layers and background away from the offsets they had at
 * Open, and damps the rotation for the next frame. The Open message caches those parts and their
 * starting offsets and dispatches a camera hold; Close drops the references and resumes the
 * camera. A ticket is issued on every enable and discarded on disable, while tuning values load on
 * the first enable only.
 */
using Melvezo;
using static ClientMV.Data.DB;
using UnityEngine;

namespace ClientMV.DuelScene
{
    partial class GyroscopeDetailCard : MonoBehaviour
    {
        public partial class Open : MessageBase
        {
            public Open(GameObject cardSprite)
            {
                CardSprite = cardSprite;
            }
        }

        public class Close : MessageBase { }

        void Awake()
        {
            isOpen = false;
            GameSystem.RegisterObject(this);
            rotation = Quaternion.identity;
        }

        void OnDestroy()
        {
            GameSystem.UnregisterObject(this);
        }

        void OnEnable()
        {
            // A fresh ticket is taken on every enable and paired with the Discard in OnDisable.
            gyroTicket = GyroscopeManager.IssueTicket();
            // dampFunc is only assigned by InitValues, so configuration is read on the first
            // enable and reused on later ones.
            if (dampFunc is null)
                InitValues();
        }

        void OnDisable()
        {
            gyroTicket.Discard();
        }

        void Update()
        {
            if (isOpen)
            {
                // The same scaled step drives both the gyroscope update and the damping below.
                float deltaTime = speed * Time.deltaTime;
                rotation = GyroscopeManager.CalculateRotation(deltaTime, rotation, gyroTicket);
                // Right-multiplying by a quaternion built from the negated z part counters roll
                // about the view axis, so the offsets come mostly from x and y tilt.
                var zeroRot = new Quaternion(0, 0, -rotation.z, 1);
                rotation *= zeroRot;
                // An identity rotation would produce zero displacement, so the layers simply keep
                // their current offsets.
                if (rotation != Quaternion.identity)
                    UpdateByRotate();

                // Damping runs after the layers are moved, so its result becomes the input
                // rotation for the next frame's gyroscope step.
                if (dampFunc is not null)
                    rotation = dampFunc(deltaTime, rotation);
            }
        }

        private void InitValues()
        {
            var gyroscopeData = PresentationDataRepository.Data.Gyroscope;
            speed = gyroscopeData.Speed;
            max = gyroscopeData.DetailMax;
            hardMax = gyroscopeData.DetailHardMax;
            overReturnSpd = gyroscopeData.DetailOverMaxReturnSpeed;
            returnSpd = gyroscopeData.DetailReturnSpeed;
            characterRatio = gyroscopeData.CharacterRatio;
            backgroundRatio = gyroscopeData.DetailBackgroundRatio;
            characterRotationRatio = gyroscopeData.CharacterRotationRatio;
            xyRatio = gyroscopeData.DetailXYRatio;
            dampFunc = GyroscopeManager.GetDampedRotationCalculator(hardMax, max, overReturnSpd, returnSpd);
        }

        void UpdateByRotate()
        {
            var rotationReverse = new Quaternion(rotation.x * -1, rotation.y * -1, rotation.z, rotation.w);
            // Dividing by its z component rescales the card's reversed forward vector so that its
            // z is 1.
            var cardNormal = -transform.forward / -transform.forward.z;
            Vector3 rotatedCardNormal = rotationReverse * cardNormal;
            // Subtracting the unrotated normal leaves only the shift caused by the rotation; an
            // identity rotation gives (0,0,0).
            rotatedCardNormal -= cardNormal;

            var offset = new Vector2(rotatedCardNormal.x, rotatedCardNormal.y * xyRatio);

            if (character != null)
            {
                character.Offset = offset * characterRatio + characterOffset;
                character.LocalRotation = rotationReverse;

                // The final rotation is built from LocalRotation's x and y quaternion components,
                // not Euler angles, scaled by characterRotationRatio: depth meshes turn on both
                // axes (x by 0.1, y by 1.3), other images only about y.
                character.LocalRotation = character.IsDepthMesh 
                    ? Quaternion.Euler(-character.LocalRotation.x * characterRotationRatio * 0.1f, -character.LocalRotation.y * characterRotationRatio * 1.3f, 0f)
                    : Quaternion.Euler(0, -character.LocalRotation.y * characterRotationRatio, 0);
            }

            if (fxList != null)
            {
                for (var i = 0; i < fxList.Count; i++)
                {
                    if (fxList[i] == null)
                        continue;

                    var fxOffset = fxOffsets[i];
                    // Displacement deepens an effect's parallax: 0 moves it like the character and
                    // 1 moves it twice as far. fxOffsets and fxDataList were filled in fxList
                    // order in Open, so index i matches across all three.
                    var depth = fxDataList[i].Displacement + 1;
                    fxList[i].Offset = offset * characterRatio * depth + fxOffset;
                }
            }

            if (background != null)
            {
                background.Offset = backgroundOffset + offset * backgroundRatio;
            }
        }

        [Handler]
        void OnHandle(Open msg)
        {
            isOpen = true;

            cardSprite = msg.CardSprite;

            var cardViewDepthMesh = cardSprite.GetComponent<CardViewDepthMeshDetailLayout>();
            character = new GyroRotatableDetailCardImage(cardViewDepthMesh);
            // Starting offsets are captured so UpdateByRotate adds the motion on top of them
            // instead of replacing them.
            characterOffset = character.Offset;

            background = cardSprite.transform.FindChildByPath<RemapImage>("BackGroup/BG");
            backgroundOffset = background.Offset;

            fxList = cardSprite.transform.FindChildByName("FxRoot").FindChilds<MaskedImage>();

            // Rebuilt on every Open so their indices line up with the new fxList.
            fxDataList = new();
            fxOffsets = new();
            foreach (var fx in fxList)
            {
                fxOffsets.Add(fx.Offset);
                fxDataList.Add(fx.GetComponent<CardViewFx>());
            }

            new GyroscopeCamera.HoldCall().Dispatch();
        }

        [Handler]
        void OnHandle(Close msg)
        {
            isOpen = false;
            // Nulling these makes UpdateByRotate skip each layer; rotation is not reset, so the
            // next Open starts from the last damped value.
            background = null;
            character = null;
            fxList = null;
            cardSprite = null;
            new GyroscopeCamera.ResumeCall().Dispatch();
        }
    }
}
