/*
 * Shows a key art sprite on the Image cached in Awake: the name is looked up in the key art
 * repository and the sprite is loaded from bundle resources by its path.
 */
using UnityEngine.UI;
using EvtaRel;
using IxmeZa;
using UnityEngine;

namespace ClientMV.UI
{
    public partial class KeyArtView : MonoBehaviour
    {
        private void Awake()
        {
            image = GetComponent<Image>();
        }

        public void SetKeyArt(KeyArtName keyArtName)
        {
            var item = KeyArtDataRepository.Get(keyArtName);
            var sprite = BundleResources.Load<Sprite>(item?.ResourcePath);
            image.sprite = sprite;
        }
    }
} // end of namespace ClientMV.UI
