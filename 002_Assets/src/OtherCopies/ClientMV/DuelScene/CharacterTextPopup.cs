/*
 * Shows short-lived floating numbers and text by cloning a hidden Text template under uiTransform,
 * animating each clone with a DOTween sequence and destroying it when that sequence completes.
 * Initialize must run first: it hides the template and measures one line of its text. PopupText
 * uses that height to push a new label down when the previous one has not yet risen far enough.
 * ShowSynergyBonus shows power and life changes at their own anchors, and every sequence is handed
 * to Holder.
 */
using Melvezo;
using static ClientMV.Data.DB;
using ClientMV.Localization;
using ClientMV.Presentation;
using DG.Tweening;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.DuelScene
{
    partial class CharacterTextPopup : MonoBehaviour
    {
        #region =================================================================== LIFTIME

        [UnityHandler] void Awake()
        {
            GameSystem.RegisterObject(this);
        }

        [UnityHandler] void OnDestroy()
        {
            GameSystem.UnregisterObject(this);
        }

        public void Initialize()
        {
            // The template stays hidden; each clone is activated explicitly after it is set up.
            floatingText.gameObject.SetActive(false);

            var textGenerator = new TextGenerator();
            // Two lines are generated so lines[0] reports the template's line height and leading
            // for its current font settings.
            textGenerator.Populate(" \n ", floatingText.GetGenerationSettings(Vector2.zero));

            floatingTextHeight = textGenerator.lines[0].height + textGenerator.lines[0].leading;
            // Scaled by 0.01 before it is compared with local Y positions in PopupText.
            floatingTextHeight *= 0.01f;
        }

        #endregion =================================================================== LIFTIME

        #region =================================================================== PUBLIC METHODS

        public void ShowSynergyBonus(int powerBonus, int lifeBonus)
        {
            // Every timing below is a fraction of this duration; with 1 second, the numbers pop in
            // over 0.3 s while rising 0.14 over 1 s, then shrink over 0.13 s and fade over 0.1 s.
            var duration = PresentationDataRepository.Data.Character.CharacterSetHPDuration;

            Text power = null;
            // A zero bonus creates no label, so an unchanged stat shows nothing.
            if (powerBonus != 0)
            {
                power = GameObject.Instantiate(floatingText, uiTransform.transform);
                var pos = powerBonusTransform.localPosition;
                power.transform.localPosition = pos;
                // Clones start at zero scale so the OutBack scale tween below makes them pop in.
                power.transform.localScale = new Vector3(0f, 0f);
                // Only positive values get a "+" prefix; negatives already carry a minus sign, so
                // 3 shows "+3" and -2 shows "-2".
                FontManager.CheckDefaultFont(power).text = (powerBonus > 0 ? "+" : "") + powerBonus;
                power.color = new Color(1f, 0.76f, 0.11f);
                power.gameObject.SetActive(true);
            }

            Text life = null;
            if (lifeBonus != 0)
            {
                life = GameObject.Instantiate(floatingText, uiTransform.transform);
                var pos = lifeBonusTransform.localPosition;
                life.transform.localPosition = pos;
                life.transform.localScale = new Vector3(0f, 0f);
                FontManager.CheckDefaultFont(life).text = (lifeBonus > 0 ? "+" : "") + lifeBonus;
                life.color = new Color(0.93f, 0.21f, 0f);
                life.gameObject.SetActive(true);
            }

            // Tweens joined before the interval all start together at the beginning of the
            // sequence.
            var seq = DOTween.Sequence();

            if (power != null)
            {
                seq.Join(power.transform.DOScale(new Vector3(0.01f, 0.01f), duration * 0.3f).SetEase(Ease.OutBack));
                // The power label starts rising 0.1×duration later than the life label.
                seq.Join(power.transform.DOLocalMove(new Vector3(0f, 0.14f), duration).SetRelative().SetEase(Ease.OutCubic).SetDelay(duration * 0.1f));
            }

            if (life != null)
            {
                seq.Join(life.transform.DOScale(new Vector3(0.01f, 0.01f), duration * 0.3f).SetEase(Ease.OutBack));
                seq.Join(life.transform.DOLocalMove(new Vector3(0f, 0.14f), duration).SetRelative().SetEase(Ease.OutCubic));
            }

            // Adds a 0.3×duration pause after the opening group; the exit tweens below are joined
            // after it.
            seq.AppendIntervalFix(duration * 0.3f);

            if (power != null)
            {
                seq.Join(power.transform.DOScale(0f, duration * 0.13f).SetEase(Ease.InExpo));
                // The power fade waits 0.13×duration, until its shrink ends, while the life fade
                // below starts at once.
                seq.Join(power.DOFade(0f, duration * 0.1f).SetDelay(duration * 0.13f));
            }

            if (life != null)
            {
                seq.Join(life.transform.DOScale(0f, duration * 0.13f).SetEase(Ease.InExpo));
                seq.Join(life.DOFade(0f, duration * 0.1f));
            }

            // Clones are destroyed only when the whole sequence finishes; if both bonuses are zero
            // the sequence is empty and nothing was created.
            seq.OnComplete(() =>
            {
                if (power != null)
                    GameObject.Destroy(power.gameObject);

                if (life != null)
                    GameObject.Destroy(life.gameObject);
            });

            Holder.Add(seq);
        }

        public void PopupText(string text, Color? color = null)
        {
            // prevent null
            if (color == null)
                color = floatingText.color;

            var duration = PresentationDataRepository.Data.Character.CharacterSetHPDuration;

            // A new label starts at the template's position unless that would overlap the previous
            // label.
            var pos = floatingText.transform.localPosition;
            // A destroyed previous label compares equal to null under Unity's object equality, so
            // stacking stops once that label has finished.
            if (lastFloatingText != null)
            {
                var currentLocalY = pos.y + floatingTextHeight;
                var uiLocalY = lastFloatingText.rectTransform.localPosition.y;
                var d = currentLocalY - uiLocalY;
                if (d > 0f)
                    pos.y -= d;
            }

            Text instance = GameObject.Instantiate(floatingText, uiTransform.transform);
            instance.transform.localPosition = pos;
            FontManager.CheckDefaultFont(instance).text = text;
            instance.color = color.Value;
            instance.gameObject.SetActive(true);

            // Only the newest label is tracked, so each popup stacks against the one just before
            // it.
            lastFloatingText = instance;

            var seq = DOTween.Sequence();
            seq.Join(instance.transform.DOLocalMove(new Vector3(0f, 0.5f), duration).SetRelative());
            seq.AppendIntervalFix(duration * 0.2f);
            // The fade is joined after the 0.2×duration pause and uses InExpo easing, so most of
            // the fading happens near its end.
            seq.Join(instance.DOFade(0f, duration).SetEase(Ease.InExpo));
            seq.OnComplete(() => GameObject.Destroy(instance.gameObject));
            Holder.Add(seq);
        }
        #endregion =================================================================== PUBLIC METHODS
    }
}
