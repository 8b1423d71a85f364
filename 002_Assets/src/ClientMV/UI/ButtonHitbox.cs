/*
 * Keeps this object's RectTransform laid over a target graphic so the clickable area follows it.
 * Awake fills target and text from the children when they are unset, then hooks UpdateHitbox to
 * the text's layout-dirty callback, so each text relayout copies the target's pivot, position and
 * padded size again.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class ButtonHitbox : UIBehaviour
    {
        [SerializeField]
        RectTransform target;

        [SerializeField]
        Text text;

        RectTransform rectTF
        {
            get { return transform as RectTransform; }
        }


        protected override void Awake()
        {
            base.Awake();
            // The target falls back to the first child Image's RectTransform, and UpdateHitbox
            // reads it on every call.
            if (target == null)
                target = GetComponentInChildren<Image>().rectTransform;
            if (text == null)
                text = GetComponentInChildren<Text>();

            if (text != null)
            {
                text.RegisterDirtyLayoutCallback(UpdateHitbox);
            }

            if (target == null || text == null)
            {
                Debug.LogError("target or text is null");
            }
        }

        [ButtonAttribute("Update")]
        void UpdateHitbox()
        {
            rectTF.pivot = target.pivot;
            rectTF.position = target.position;
            // Pads both axes by 10 units, so a 200x80 target gives a 210x90 hitbox.
            rectTF.sizeDelta = target.rect.size + Vector2.one * 10f;
        }
    }
}
