/*
 * Spawns short-lived copies of a hidden template Text under the character's UI node and animates
 * them with DOTween. ShowSynergyBonus shows a power bonus and a life bonus that pop in, rise and
 * shrink away. PopupText shows a single message that rises and fades, and it is pushed down so it
 * does not overlap the previous one. Initialize has to run first, because it hides the template
 * and measures the line height that PopupText needs. Every copy is destroyed when its sequence
 * completes.
 */
using static ClientMV.Data.DB;
using ClientMV.Localization;
using ClientMV.Presentation;
using DG.Tweening;
using DG.Tweening.Core;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.DuelScene
{
    internal class CharacterTextPopup : MonoBehaviour
    {
        [SceneObject("./UI")]
        private Transform uiTransform;

        [SceneObject("./UI/Floating Text")]
        private Text floatingText;

        [SceneObject("./UI/_PowerBonusText")]
        private Transform powerBonusTransform;

        [SceneObject("./UI/_LifeBonusText")]
        private Transform lifeBonusTransform;

        /// <summary>
        /// The most recent PopupText copy, used to space the next one below it.
        /// </summary>
        private Text lastFloatingText = null;
        /// <summary>
        /// One text line's height in local-position units, set by Initialize.
        /// </summary>
        private float floatingTextHeight;

        [UnityHandler]
        private void Awake()
        {
            // Registered on Awake and unregistered on OnDestroy, so registration matches the
            // object's lifetime.
            GameSystem.RegisterObject(this, null);
        }

        [UnityHandler]
        private void OnDestroy()
        {
            GameSystem.UnregisterObject(this, null);
        }

        public void Initialize()
        {
            floatingText.gameObject.SetActive(false);
            var textGenerator = new TextGenerator();
            // Laying out two blank lines gives a first line whose height plus leading is the
            // spacing between lines; for example a height of 30 with leading 2 gives 32, which
            // scaled by 0.01 becomes 0.32.
            textGenerator.Populate(" \n ", floatingText.GetGenerationSettings(Vector2.zero));
            floatingTextHeight = textGenerator.lines[0].height + textGenerator.lines[0].leading;
            floatingTextHeight *= 0.01f;
        }

        /// <summary>
        /// A bonus of zero creates no text. Positive values get a "+" and negative ones keep their
        /// own minus sign, so 3 shows "+3" and -2 shows "-2".
        /// </summary>
        public void ShowSynergyBonus(int powerBonus, int lifeBonus)
        {
            var duration = PresentationDataRepository.Data.Character.CharacterSetHPDuration;

            Text power = null;
            if (powerBonus != 0)
            {
                power = Instantiate(floatingText, uiTransform.transform);
                power.transform.localPosition = powerBonusTransform.localPosition;
                // Starts at zero scale so the OutBack scale tween can pop it up to 0.01.
                power.transform.localScale = new Vector3(0, 0);
                FontManager.CheckDefaultFont(power).text =
                    (powerBonus <= 0 ? string.Empty : "+") + powerBonus;
                power.color = new Color(1f, 0.76f, 0.11f);
                power.gameObject.SetActive(true);
            }

            Text life = null;
            if (lifeBonus != 0)
            {
                life = Instantiate(floatingText, uiTransform.transform);
                life.transform.localPosition = lifeBonusTransform.localPosition;
                life.transform.localScale = new Vector3(0, 0);
                FontManager.CheckDefaultFont(life).text = (lifeBonus <= 0 ? string.Empty : "+") + lifeBonus;
                life.color = new Color(0.93f, 0.21f, 0f);
                life.gameObject.SetActive(true);
            }

            var seq = DOTween.Sequence();
            if (power != null)
            {
                // The power text's rise starts 0.1 × duration later than the life text's rise.
                seq.Join(power.transform.DOScale(new Vector3(0.01f, 0.01f), duration * 0.3f).SetEase(Ease.OutBack));
                seq.Join(power.transform
                    .DOLocalMove(new Vector3(0, 0.14f), duration).SetEase(Ease.OutCubic).SetRelative()
                    .SetDelay(duration * 0.1f));
            }

            if (life != null)
            {
                seq.Join(life.transform.DOScale(new Vector3(0.01f, 0.01f), duration * 0.3f).SetEase(Ease.OutBack));
                seq.Join(life.transform.DOLocalMove(new Vector3(0, 0.14f), duration).SetEase(Ease.OutCubic)
                    .SetRelative());
            }

            // The shrink and fade tweens joined after this are placed after the interval,
            // following the rise.
            seq.AppendIntervalFix(duration * 0.3f);

            if (power != null)
            {
                seq.Join(power.transform.DOScale(0f, duration * 0.13f).SetEase(Ease.InExpo));
                seq.Join(power.DOFade(0f, duration * 0.1f).SetDelay(duration * 0.13f));
            }

            if (life != null)
            {
                seq.Join(life.transform.DOScale(0f, duration * 0.13f).SetEase(Ease.InExpo));
                seq.Join(life.DOFade(0f, duration * 0.1f));
            }

            // Both copies are destroyed in one callback, which checks each one because either
            // bonus may have been zero.
            seq.OnComplete(() =>
            {
                if (power != null)
                    Destroy(power.gameObject);
                if (life != null)
                    Destroy(life.gameObject);
            });

            Holder.Add(seq);
        }

        public void PopupText(string text, Color? color = null)
        {
            if (color == null)
            {
                color = floatingText.color;
            }

            var duration = PresentationDataRepository.Data.Character.CharacterSetHPDuration;
            var startPosition = floatingText.transform.localPosition;

            // If the new text's top would sit above the previous copy, it is lowered by the
            // overlap. With a start y of 0, a height of 0.32 and the last copy at 0.1, diff is
            // 0.22, so the new text starts at -0.22. Once the last copy has risen further than
            // that, diff is at most 0 and nothing moves. Unity's == treats a destroyed copy as
            // null, so this block is skipped after that copy's sequence has completed.
            if (lastFloatingText != null)
            {
                var diff = (startPosition.y + floatingTextHeight) -
                           lastFloatingText.rectTransform.localPosition.y;
                if (diff > 0f)
                {
                    startPosition.y -= diff;
                }
            }

            var instance = Instantiate(floatingText, uiTransform.transform);
            instance.transform.localPosition = startPosition;
            FontManager.CheckDefaultFont(instance).text = text;
            instance.color = color.Value;
            instance.gameObject.SetActive(true);

            lastFloatingText = instance;

            var seq = DOTween.Sequence();
            // Rises 0.5 local units above where it started, over the full duration.
            seq.Join(instance.transform.DOLocalMove(new Vector3(0, 0.5f), duration).SetRelative());
            seq.AppendIntervalFix(duration * 0.2f);
            seq.Join(instance.DOFade(0f, duration).SetEase(Ease.InExpo));
            seq.OnComplete(() => { Destroy(instance.gameObject); });
            Holder.Add(seq);
        }
    }
}
