/*
 * Gives the gyroscope detail view one Offset and LocalRotation surface over a card's character
 * art. When the layout reports a depth mesh, it is backed by a DepthMeshCardDetailImage; otherwise
 * it uses the MaskedImage at CharacterGroup/Character. Offset only reaches the masked image, while
 * rotation goes to the depth mesh's RotationPivot or to the masked image's transform.
 */
using ZenviRen.UI;
using Melvezo;
using ClientMV.UI;
using UnityEngine;

namespace ClientMV.DuelScene {
    internal class GyroRotatableDetailCardImage {
        MaskedImage maskedImage;
        DepthMeshCardDetailImage depthMeshImage;
        public GyroRotatableDetailCardImage(CardViewDepthMeshDetailLayout cardViewDepthMeshDetailLayout) {
            // A null layout ends up as a non-depth-mesh wrapper with no image, so reads return
            // Vector2.zero or identity and writes do nothing.
            if (cardViewDepthMeshDetailLayout != null && cardViewDepthMeshDetailLayout.IsDepthMesh) {
                this.depthMeshImage = cardViewDepthMeshDetailLayout.GetComponentInChildren<DepthMeshCardDetailImage>();
                IsDepthMesh = true;
            }
            else {
                if (cardViewDepthMeshDetailLayout != null)
                    maskedImage = Melvezo.TransformExtMethod.FindChildByPath<MaskedImage>(cardViewDepthMeshDetailLayout.transform, "CharacterGroup/Character"); ;
                IsDepthMesh = false;
            }
        }

        public Vector2 Offset {
            get { return (IsDepthMesh == false && maskedImage != null) ? maskedImage.Offset : Vector2.zero; }
            set { if (IsDepthMesh == false && maskedImage != null) maskedImage.Offset = value; }
        }

        public Quaternion LocalRotation {
            get { return IsDepthMesh ? (depthMeshImage != null ? depthMeshImage.RotationPivot.localRotation : Quaternion.identity) : (maskedImage != null ? maskedImage.transform.localRotation : Quaternion.identity); }
            set { 
                if (IsDepthMesh) {
                    if (depthMeshImage != null)
                        depthMeshImage.RotationPivot.localRotation = value;
                }
                else if (maskedImage != null)
                    maskedImage.transform.localRotation = value;
            }
        }
        public bool IsDepthMesh { get; private set; }
    }
}
