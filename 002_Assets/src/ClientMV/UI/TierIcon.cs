/*
 * Shows one tier badge out of four serialized icon sets, chosen by a tier name string, with
 * optional glow and effect on the chosen badge. SetTier first deactivates every direct child of
 * this transform, so the icon objects are expected to be children and only the selected one ends
 * up active. Each Icon wraps an image, a glow image and an effect object, and its setters skip any
 * part left unassigned in the inspector.
 */
using System;
using Melvezo;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ClientMV.UI
{
	public class TierIcon : UIBehaviour
	{
        #region Type Declarations

        public enum TierEnum
        {
            Gold,
            Silver,
            Bronze,
            Unknown
        }

        [Serializable]
        private class Icon
        {
            [SerializeField]
            private Image image;
            [SerializeField]
            private Image glow;
            [SerializeField]
            private GameObject fx;

            public void SetActivate(bool value)
            {
                if (image != null)
                    image.SetActive(value);
			}

            public void SetGlow(bool value)
            {
                if (glow != null)
                    glow.SetActive(value);
            }

            public void SetFx(bool value)
            {
                if (fx != null)
                    fx.SetActive(value);
            }
        }

        #endregion

        #region Inspector

        [FoldoutGroup("Object Link"), SerializeField]
        private Icon unknown;
        [FoldoutGroup("Object Link"), SerializeField]
        private Icon bronze;
        [FoldoutGroup("Object Link"), SerializeField]
        private Icon silver;
        [FoldoutGroup("Object Link"), SerializeField]
        private Icon gold;

        [Title("Property"), SerializeField, Indent(1)]
        private bool isGlow;
        [SerializeField, Indent(1)]
        private bool isFx;

        [Title("Tier"), EnumToggleButtons, HideLabel]
        public TierEnum tierEnum = TierEnum.Unknown;
        #endregion

        #region Methods

        /// <summary>
        /// The name is matched exactly against "Bronze", "Silver" and "Gold", so any other value,
        /// including a differently cased one, shows the unknown icon. The arguments also overwrite
        /// the serialized isGlow and isFx flags.
        /// </summary>
        public void SetTier(string iconName, bool isGlow = false, bool isFx = false)
        {
            DeactivateAll();

            this.isGlow = isGlow;
            this.isFx = isFx;

            var target = iconName switch
            {
                "Bronze" => bronze,
                "Silver" => silver,
                "Gold" => gold,
                _ => unknown
            };

            // Only the chosen icon is switched back on. Glow and effect are set explicitly in both
            // directions, so their state follows the arguments and not whatever state they had
            // before.
            target.SetActivate(true);
            target.SetGlow(isGlow);
            target.SetFx(isFx);
        }

        private void DeactivateAll()
        {
            // The count is read once, which is fine because deactivating a child does not change
            // it.
            var count = transform.childCount;

            for (var i = 0; i < count; i++)
                transform.GetChild(i).SetActive(false);
        }

        #endregion
    }
}
