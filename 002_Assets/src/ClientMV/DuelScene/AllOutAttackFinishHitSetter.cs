/*
 * Shows or hides the finish text of an all-out attack by applying a given texture through a
 * MaterialTextureSetter assigned in the Inspector.
 */
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class AllOutAttackFinishHitSetter : MonoBehaviour
    {
        [SerializeField]
        private MaterialTextureSetter finishTextMaterialSetter;

        public void Set(Texture texture)
        {
            // When the setter reports itself unavailable, the text object is hidden and no texture
            // is applied.
            if (finishTextMaterialSetter.IsAvailable == true)
            {
                finishTextMaterialSetter.gameObject.SetActive(true);
                finishTextMaterialSetter.ApplyMainTexture(texture, MaterialTextureSetter.TextureSoruce.None);
            }
            else
            {
                finishTextMaterialSetter.gameObject.SetActive(false);
            }
        }

        public void HideText()
        {
            finishTextMaterialSetter.gameObject.SetActive(false);
        }
    }
}
