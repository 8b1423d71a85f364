/*
 * A UI behaviour that runs in edit mode as well as play mode and, on Awake, caches the Image and
 * RemapImage components on its own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ClientMV.UI
{
    [ExecuteInEditMode]
    public class ImageSynchronization : UIBehaviour
    {
        [SerializeField]
        Image targetImage;
        [SerializeField]
        RemapImage targetRemap;

        private Image image;
        private RemapImage remap;

        protected override void Awake()
        {
            base.Awake();

            image = GetComponent<Image>();
            remap = GetComponent<RemapImage>();
        }
    }
}
