/*
 * Rescales the native-size face position to the rect's current size, treating card-data face
 * offsets as matching a 1024×1024 image. Initialize builds a
 * FacePositionOfNativeSizeCharacterImage with bias 1 and scales its local point by sizeDelta /
 * 1024 per axis. It then derives the world, screen, scaled-screen and normalized positions from
 * that point.
 */
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// キャラクター画像の顔の座標を評価を可能にするインスタンス
    /// 使用する座標系ごとに変換を施した結果を保持する
    /// </summary>
    public class FacePositionOfRectTransform
    {
        private RectTransform targetRectTransform;
        private string characterCardName;
        private FacePositionOfNativeSizeCharacterImage facePosition;
        public FacePositionOfRectTransform(RectTransform targetRectTransform, string characterCardName)
        {
            this.targetRectTransform = targetRectTransform;
            this.characterCardName = characterCardName;

            Initialize();
        }

        public Vector2 FacePositionInNormalizedRect { get; private set; }
        /// <summary>
        /// ローカル座標系での座標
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

        public void Recalculate()
        {
            Initialize();
        }

        private void Initialize()
        {
            this.facePosition = new FacePositionOfNativeSizeCharacterImage(this.targetRectTransform, this.characterCardName, 1.0f);
            // For a 512×512 sizeDelta the ratio is 0.5, so a native local point (100, 200) becomes
            // (50, 100). The whole native point is scaled, rect centre included.
            FacePositionInLocalSpace =  Vector2.Scale(this.facePosition.FacePositionInLocalSpace, SizeRatio());
            FacePositionInWorldSpace = targetRectTransform.TransformPoint(FacePositionInLocalSpace);
            if (UnityEngine.Camera.main != null)
            {
                FacePositionInScreenSpace = RectTransformUtility.WorldToScreenPoint(UnityEngine.Camera.main, FacePositionInWorldSpace);
                var utility = new AllOutAttackScreenSizeUtility();
                FacePositionInScaledScreenSpace = utility.CalculatePositionInBaseScreenSpace(FacePositionInWorldSpace) - utility.ScaledBaseScreenSize * 0.5f;
            }

            // Normalized coordinates add the pivot: with (50, 100), size 512 and pivot (0.5, 0.5),
            // the result is about (0.598, 0.695). A zero sizeDelta axis gives an infinite or NaN
            // component instead of throwing.
            Vector2 normalized = new Vector2(FacePositionInLocalSpace.x / targetRectTransform.sizeDelta.x, FacePositionInLocalSpace.y / targetRectTransform.sizeDelta.y);
            FacePositionInNormalizedRect = targetRectTransform.pivot + normalized;
        }

        /// <summary>
        /// Reference size that SizeRatio divides by.
        /// </summary>
        private readonly Vector2 baseSize = new Vector2(1024, 1024);

        private Vector2 SizeRatio()
        {
            float width = targetRectTransform.sizeDelta.x / baseSize.x;
            float height = targetRectTransform.sizeDelta.y / baseSize.y;
            return new Vector2(width, height);
        }
    }
}
