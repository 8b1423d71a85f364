/*
 * Puts a texture on the first non-null material of this object's renderer, chosen on each enable
 * from Renderer.materials, which holds per-renderer instances. ApplyMainTexture accepts any source
 * when Filter is None and only the matching source otherwise. For example, with Filter set to
 * LeaderImage, OnEnable's MainTex call uses source None and is ignored.
 */
using UnityEngine;

namespace ZenviRen {

    public class MaterialTextureSetter : MonoBehaviour {

        public Texture MainTex;
        public TextureSoruce Filter;

        private Material localMaterial;

        private void OnEnable() {
            var renderer = GetComponent<Renderer>();
            if (renderer != null) {
                foreach (var material in renderer.materials) {
                    if (material != null) {
                        localMaterial = material;
                        break;
                    }
                }
            }

            ApplyMainTexture(MainTex);
        }

        public void ApplyMainTexture(Texture texture, TextureSoruce textureSource = TextureSoruce.None) {
            if ((localMaterial == null) || (texture == null)) {
                return;
            }

            if ((Filter == TextureSoruce.None) || (Filter == textureSource)) {
                localMaterial.mainTexture = texture;
            }
        }

        public enum TextureSoruce {
            None,

            LeaderImage,
            CharacterBillboard,
        }
    }
}
