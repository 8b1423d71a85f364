/*
 * Computes where a character's face sits on a RectTransform from an offset stored in card data.
 * That point is expressed in local, world, screen and a scaled screen space. All four values are
 * computed in the constructor and again on Recalculate. The local point is the rect centre plus
 * the stored offset times scaleBias.
 */
using static ClientMV.Data.DB;
using EvtaRel.Data;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class FacePositionOfNativeSizeCharacterImage
    {
        private RectTransform targetRectTransform;
        private string characterCardName;
        private Vector2 facePosition;
        private float scaleBias;
        public FacePositionOfNativeSizeCharacterImage(RectTransform targetRectTransform, string characterCardName, float scaleBias = 1.0f)
        {
            this.targetRectTransform = targetRectTransform;
            this.characterCardName = characterCardName;
            this.scaleBias = scaleBias;

            Initialize();
        }

        /// <summary>
        /// targetRectTransformのローカル座標系での座標
        /// 左右判定に使用できる
        /// </summary>
        public Vector3 FacePositionInLocalSpace { get; private set; }
        /// <summary>
        /// ワールド座標系での座標
        /// パーティクルの演出に使用できる
        /// </summary>
        public Vector3 FacePositionInWorldSpace { get; private set; }
        /// <summary>
        /// スクリーン座標系での座標
        /// </summary>
        public Vector3 FacePositionInScreenSpace { get; private set; }
        /// <summary>
        /// スケーリングされたスクリーン座標系での座標
        /// モバイルの端末差分の影響を受けにくく、オールアウト演出で使用する座標系
        /// </summary>
        public Vector3 FacePositionInScaledScreenSpace { get; private set; }

        /// <summary>
        /// Call this after the rect moves or resizes, or once a main camera exists; it also
        /// re-reads the card data.
        /// </summary>
        public void Recalculate()
        {
            Initialize();
        }

        private void Initialize()
        {
            LoadFaceOffsetFromDB();
            FacePositionInLocalSpace = CenterPosition() + ScaledFacePosition();
            FacePositionInWorldSpace = targetRectTransform.TransformPoint(FacePositionInLocalSpace);
            // Without a main camera, both screen-space values keep their earlier values, which are
            // zero if they were never set.
            if (UnityEngine.Camera.main != null)
            {
                FacePositionInScreenSpace = RectTransformUtility.WorldToScreenPoint(UnityEngine.Camera.main, FacePositionInWorldSpace);
                var utility = new AllOutAttackScreenSizeUtility();
                // Subtracting half the scaled base screen size moves the origin to the centre of
                // the screen.
                FacePositionInScaledScreenSpace = utility.CalculatePositionInBaseScreenSpace(FacePositionInWorldSpace) - utility.ScaledBaseScreenSize * 0.5f;
            }
        }

        private void LoadFaceOffsetFromDB()
        {
            this.facePosition = CardDataRepository.FindCardViewFaceData(this.characterCardName).FacePosition.ToVector2();
        }

        private Vector2 CenterPosition()
        {
            var rect = this.targetRectTransform.rect;
            // rect.position is the lower-left corner relative to the pivot, so this gives the
            // centre in local space. A 200×100 rect returns (0, 0) with a centred pivot and (100,
            // 50) with a lower-left pivot.
            return rect.position + (rect.size * 0.5f);
        }

        private Vector2 ScaledFacePosition()
        {
            return facePosition * scaleBias;
        }
    }
}
