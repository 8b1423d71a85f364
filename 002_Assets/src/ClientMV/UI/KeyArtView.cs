/*
 * Shows a key art on the Image on this object by loading the sprite at the resource path the
 * key-art repository gives for a name.
 */
using EvtaRel;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    using static ClientMV.Data.DB;
    public class KeyArtView : MonoBehaviour
    {
        private Image image;

        private void Awake()
        {
            image = GetComponent<Image>();
        }

        public void SetKeyArt(KeyArtName keyArtName)
        {
            var keyArtData = KeyArtDataRepository.Get(keyArtName);
            // When the repository has no entry for the name, a null path is passed to Load instead
            // of failing here.
            var sprite = BundleResources.Load<Sprite>(keyArtData?.ResourcePath);
            image.sprite = sprite;
        }
    }
}
