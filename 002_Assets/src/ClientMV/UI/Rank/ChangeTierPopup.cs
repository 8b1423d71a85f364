/*
 * Popup announcing a tier change. Awake wires the background and confirm button to Close, Start
 * hides the object, and Init opens it, optionally adds a completion callback to both triggers,
 * then shows the tier icon and a localized up or down message.
 */
using System;
using ClientMV.Data;
using ClientMV.Sound;
using Melvezo;
using UnityEngine.UI;

namespace ClientMV.UI.Rank
{
    public class ChangeTierPopup : BasePopup
    {
        [SceneObject("./Background")]
        BackgroundTrigger bgTrigger;
        [SceneObject("./DescriptionText")]
        Text descriptionText;
        [SceneObject("./TierIcon_Large")]
        TierIcon tierIcon;
        [SceneObject("./ConfirmButton")]
        Button confirmButton;
        
        protected override void Awake()
        {
            base.Awake();
            
            bgTrigger.AddListener(Close);
            confirmButton.onClick.AddListener(Close);
        }

        protected override void Start()
        {
            gameObject.SetActive(false);
        }

        public void Init(PVPTierData tier, bool isTierUp, Action onComplete = null)
        {
            Open();

            // The callback is added after the Close listeners, so on the confirm button it runs
            // after Close.
            if (onComplete != null)
            {
                bgTrigger.AddListener(onComplete);
                confirmButton.onClick.AddListener(() => onComplete.Invoke());
            }

            // With a null tier the popup is open but the icon and text keep their previous
            // content.
            if (tier == null)
                return;

            tierIcon.SetTier(tier.Icon, isTierUp, isTierUp);

            // The translated message receives the tier's display name as its argument.
            string key = isTierUp ? "Text/Rank/Result/TierUp" : "Text/Rank/Result/TierDown";
            descriptionText.SetTextTranslator(key, tier.DisplayName);
        }
    }
}
