/*
 * Shows the finish-hit text with a given texture when the material setter reports IsAvailable, and
 * hides it otherwise. HideText always hides it.
 */
using UnityEngine;

namespace ClientMV.DuelScene
{
    public partial class AllOutAttackFinishHitSetter : MonoBehaviour
    {
        public void Set(Texture texture)
        {
            if (finishTextMaterialSetter.IsAvailable)
            {
                finishTextMaterialSetter.gameObject.SetActive(true);
                // The object is activated before the texture is applied, with TextureSoruce.None
                // as the source.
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
