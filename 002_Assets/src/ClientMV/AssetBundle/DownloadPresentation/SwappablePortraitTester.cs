/*
 * Editor-only helper that holds a target illustration portrait and can wipe its child objects
 * outside play mode. It destroys itself in Awake when the application is playing, so it has no
 * effect at runtime.
 */
using UnityEngine;
using System.Linq;
using Sirenix.OdinInspector;

namespace ClientMV.AssetBundle.DownloadPresentation
{
    [ExecuteInEditMode]
    public class SwappablePortraitTester : MonoBehaviour
    {
        [HideInInspector]
        public bool isPreviewing = true;

        public SwappableIllustPortrait TestTarget;

        [HideInInspector]
        public bool useSpecificImage;

        public CardAssetBundleNameSelector CardSelector = new CardAssetBundleNameSelector();

        private void Awake()
        {
            if (Application.isPlaying)
            {
                Destroy(this);
            }
        }

        [DisableInPlayMode]
        public void ClearChildren()
        {
            if (TestTarget != null)
            {
                // Includes inactive children and excludes the target itself. The list is built
                // before any object is destroyed.
                var childrenTransforms = TestTarget.gameObject.GetComponentsInChildren<Transform>(true).Except(new Transform[] { TestTarget.transform }).ToList();

                foreach (var childTransform in childrenTransforms)
                {
                    DestroyImmediate(childTransform.gameObject);
                }
            }
        }
    }
}
