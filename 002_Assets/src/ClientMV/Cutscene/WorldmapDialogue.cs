/*
 * Builds and drives the world-map cutscene dialogue: it loads the world box templates, creates a
 * hidden ribbon banner under its own transform, and runs timed effects such as a projectile
 * flight, ribbon show and hide, and a shake of all character boxes. Each timed effect takes a
 * named CutsceneController lock before it starts and frees the same name in the completion
 * callback of a tween that is registered with the controller's tween keeper. Durations read from
 * presentation data are divided by CutsceneController.TimeScale. Initialize must run before
 * ShowRibbon or HideRibbon, because those use the ribbon objects it creates.
 */
using ClientMV.CommonTools;
using ClientMV.Localization;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Cutscene
{
    public class WorldmapDialogue : DialogueBase
    {
        /// <summary>
        /// Templates keyed by box type, filled by Initialize; GetBoxTemplate reads it with the
        /// indexer, so a type missing from the loaded set throws KeyNotFoundException there.
        /// </summary>
        Dictionary<CharacterBoxType, CharacterBoxTemplateData> templates;
        /// <summary>
        /// Banner object created by Initialize; its Y scale and CanvasGroup alpha are what
        /// ShowRibbon and HideRibbon animate.
        /// </summary>
        GameObject ribbon;
        Text ribbonText;

        public WorldmapDialogue()
        {

        }

        /// <summary>
        /// Creates the ribbon at runtime as an Image stretched across the full width at vertical
        /// center, with a child Text that fills it. It ends at alpha 0, so nothing shows until
        /// ShowRibbon fades it in.
        /// </summary>
        public void Initialize()
        {
            base.Initialize();

            this.templates = LoadTemplates("CharacterBox World");

            // 리본 텍스트 생성
            this.ribbon = new GameObject("Ribbon");
            this.ribbon.AddComponent<Image>();
            RectTransform ribbonTransform = this.ribbon.GetOrAddComponent<RectTransform>();
            ribbonTransform.SetParent(transform);
            ribbonTransform.localPosition = Vector3.zero;
            ribbonTransform.localRotation = Quaternion.identity;
            ribbonTransform.localScale = Vector3.one;
            // Anchors span 0 to 1 horizontally at height 0.5, and zero horizontal offsets make the
            // ribbon exactly as wide as its parent while keeping the vertical offsets it already
            // has.
            ribbonTransform.anchorMin = new Vector2(0.0f, 0.5f);
            ribbonTransform.anchorMax = new Vector2(1.0f, 0.5f);
            ribbonTransform.offsetMin = new Vector2(0.0f, ribbonTransform.offsetMin.y);
            ribbonTransform.offsetMax = new Vector2(0.0f, ribbonTransform.offsetMax.y);

            GameObject textObject = new GameObject("Text");
            textObject.transform.SetParent(ribbonTransform);
            textObject.transform.localPosition = Vector3.zero;
            textObject.transform.localRotation = Quaternion.identity;
            textObject.transform.localScale = Vector3.one;
            this.ribbonText = textObject.AddComponent<Text>();

            // Anchors at 0 and 1 with zero offsets make the text rect match the ribbon, so
            // wrapping and centering follow the ribbon's width.
            this.ribbonText.rectTransform.anchorMin = Vector2.zero;
            this.ribbonText.rectTransform.anchorMax = Vector2.one;
            this.ribbonText.rectTransform.offsetMin = Vector2.zero;
            this.ribbonText.rectTransform.offsetMax = Vector2.zero;
            this.ribbonText.font = FontManager.FindFont("AnimeAce2_reg");
            this.ribbonText.fontSize = 20;
            this.ribbonText.color = Color.black;
            this.ribbonText.alignment = TextAnchor.MiddleCenter;
            this.ribbonText.horizontalOverflow = HorizontalWrapMode.Wrap;

            // Alpha 0 keeps the freshly built ribbon invisible; ShowRibbon raises it to 1.
            var canvasGroup = this.ribbon.AddComponent<CanvasGroup>();
            canvasGroup.alpha = 0.0f;
        }

        /// <summary>
        /// Chooses a layout by slot index and by which other slots hold a box. Slot 0 uses
        /// TrioLeftWeighted whenever slot 2 is filled; with slot 2 empty it is Duo if slot 3 is
        /// also empty and TrioRightWeighted otherwise. Slot 1 depends only on slot 3, and slots 2
        /// and 3 have fixed templates. Any other index logs an error and returns null.
        /// </summary>
        public override CharacterBoxTemplateData GetBoxTemplate(int index)
        {
            switch (index)
            {
                case 0:
                    if (GetBox(2) == null)
                    {
                        if (GetBox(3) == null)
                        {
                            return templates[CharacterBoxType.World1Duo];
                        }
                        else
                        {
                            return templates[CharacterBoxType.World1TrioRightWeighted];
                        }
                    }
                    else
                    {
                        return templates[CharacterBoxType.World1TrioLeftWeighted];
                    }
                case 1:
                    if (GetBox(3) == null)
                    {
                        return templates[CharacterBoxType.World2Duo];
                    }
                    else
                    {
                        return templates[CharacterBoxType.World2Trio];
                    }
                case 2:
                    return templates[CharacterBoxType.World3];
                case 3:
                    return templates[CharacterBoxType.World4];
            }

            Debug.LogError("잘못된 인덱스 접근입니다.");

            return null;
        }

        /// <summary>
        /// Places the bubble at the box's local position plus the box's own bubble offset and ties
        /// it to the face pivot, then hands off to the positional overload.
        /// </summary>
        public override void OpenSpeechBubble(string key, string text)
        {
            CharacterBox box = GetBox(key);

            OpenSpeechBubble(key, position: box.transform.localPosition + box.GetSpeechBubbleOffset(), text: text, target: box.FacePivot.gameObject);
        }

        /// <summary>
        /// Spawns the projectile at the source face pivot, moves it to the target face pivot over
        /// 0.3 seconds with OutQuad easing, then plays the hit effect where it ended, frees the
        /// lock and destroys the projectile.
        /// </summary>
        public void FireProjectile(string from, string to, string projectilePath, string hitEffectPath)
        {
            CutsceneController.Lock("WorldmapDialogue.FireProjectile");

            CharacterBox fromBox = GetBox(from);
            CharacterBox toBox = GetBox(to);
            ParticleSystem particleFrefab = BundleResources.Load<ParticleSystem>(projectilePath);
            ParticleSystem particle = Instantiate(particleFrefab);
            // Parenting first and then setting the world position keeps the spawn point on the
            // source face wherever this transform sits; rotation and scale are then reset relative
            // to the dialogue.
            particle.transform.SetParent(transform);
            particle.transform.position = fromBox.FacePivot.position;
            particle.transform.localRotation = Quaternion.identity;
            particle.transform.localScale = Vector3.one;

            particle.Play();

            float duration = 0.3f;
            float delay = 0.0f;
            Sequence sequence = DOTween.Sequence();
            // With delay 0 this first step is an instant move to the current position; a larger
            // delay would make it a hold before the flight starts.
            sequence.Append(particle.transform.DOMove(particle.transform.position, delay));
            sequence.Append(particle.transform.DOMove(toBox.FacePivot.position, duration).SetEase(Ease.OutQuad));
            // The lock taken at the top is freed only here, so it stays held for the whole flight.
            sequence.OnComplete(() =>
            {
                EffectTool.PlayOnce(hitEffectPath, particle.transform, true, effect =>
                {
                    // The spawned hit effect is re-parented under this dialogue's transform.
                    effect.transform.SetParent(transform);
                });
                CutsceneController.Free("WorldmapDialogue.FireProjectile");
                Destroy(particle.gameObject);
            });

            CutsceneController.EasyAddToTweenKeeper(sequence);
        }

        public void HitCharacter(string key)
        {
            CharacterBox script = GetBox(key);
            script.PlayDamaged();
        }

        /// <summary>
        /// Unfolds and fades in the ribbon with the given text. Example: a ShowRibbonDuration of
        /// 0.6 with TimeScale 2 gives 0.3 seconds. The Y scale grows from 0 to 1 while the
        /// CanvasGroup alpha goes from 0 to 1 over the same time, and the lock is freed when the
        /// alpha tween completes.
        /// </summary>
        public void ShowRibbon(string text)
        {
            float duration = Data.DB.CutsceneDataRepository.PresentationData.ShowRibbonDuration;
            duration /= CutsceneController.TimeScale;

            CutsceneController.Lock("WorldmapDialogue.ShowRibbon");

            // 텍스트 처리
            FontManager.CheckDefaultFont(ribbonText).text = text;

            var ribbonTransform = ribbon.GetComponent<RectTransform>();
            // Moving it to the last sibling makes Unity UI draw it above the character boxes and
            // other children created earlier.
            ribbonTransform.SetAsLastSibling();
            ribbonTransform.localScale = new Vector3(1.0f, 0.0f, 1.0f);
            ribbonTransform.DOScaleY(1.0f, duration);

            CanvasGroup ribbonCanvasGroup = ribbon.GetComponent<CanvasGroup>();
            float alpha = 0.0f;
            // DOTween.To needs a getter and a setter; the local alpha holds the tween's current
            // value and the setter copies each step to the CanvasGroup.
            var tweener = DOTween.To(() => alpha, (float alpha_) => 
            {
                alpha = alpha_;
                ribbonCanvasGroup.alpha = alpha_;
            }, 1.0f, duration);
            tweener.OnComplete(() => CutsceneController.Free("WorldmapDialogue.ShowRibbon"));
            CutsceneController.EasyAddToTweenKeeper(tweener);
        }

        /// <summary>
        /// Mirror of ShowRibbon: Y scale 1 to 0 and alpha 1 to 0 over HideRibbonDuration divided by
        /// TimeScale, always starting from the fully shown state.
        /// </summary>
        public void HideRibbon()
        {
            float duration = Data.DB.CutsceneDataRepository.PresentationData.HideRibbonDuration;
            duration /= CutsceneController.TimeScale;

            CutsceneController.Lock("WorldmapDialogue.HideRibbon");

            var ribbonTransform = ribbon.GetComponent<RectTransform>();
            ribbonTransform.localScale = Vector3.one;
            ribbonTransform.DOScaleY(0.0f, duration);

            CanvasGroup ribbonCanvasGroup = ribbon.GetComponent<CanvasGroup>();
            float alpha = 1.0f;
            var tweener = DOTween.To(() => alpha, (float alpha_) =>
            {
                alpha = alpha_;
                ribbonCanvasGroup.alpha = alpha_;
            }, 0.0f, duration);
            tweener.OnComplete(() => CutsceneController.Free("WorldmapDialogue.HideRibbon"));
            CutsceneController.EasyAddToTweenKeeper(tweener);
        }

        /// <summary>
        /// Shakes every existing character box at once; empty slots are skipped. Each shake is
        /// joined into one sequence, so they run in parallel and the lock is freed when the whole
        /// sequence completes.
        /// </summary>
        public void ShakeBoxAll()
        {
            float duration = Data.DB.CutsceneDataRepository.PresentationData.ShakeDuration;
            float strength = Data.DB.CutsceneDataRepository.PresentationData.ShakeStrength;
            int vibrato = Data.DB.CutsceneDataRepository.PresentationData.ShakeVibrato;

            duration /= CutsceneController.TimeScale;

            CutsceneController.Lock("WorldmapDialogue.ShakeBoxAll");

            Sequence sequence = DOTween.Sequence();

            for (int i = 0; i < NUM_CHARACTER_BOXES; ++i)
            {
                CharacterBox characterBox = GetBox(i);
                if (characterBox != null)
                {
                    // Strength has zero Z so boxes shake only in the screen plane; fadeOut lets
                    // the shake die down toward its end.
                    sequence.Join(characterBox.transform.DOShakePosition(
                        duration,
                        strength: new Vector3(strength, strength, 0.0f),
                        vibrato: vibrato,
                        randomness: 90.0f,
                        snapping: false,
                        fadeOut: true
                    ));
                }
            }

            sequence.OnComplete(() => CutsceneController.Free("WorldmapDialogue.ShakeBoxAll"));
            CutsceneController.EasyAddToTweenKeeper(sequence);
        }
    }
}
