/*
 * Shows randomly chosen localized tip sentences on a UI Text, one after another. Each change fades
 * the old sentence out and the new one in, at a fixed interval, while the object is enabled. Awake
 * builds the sentence key list and a picker. If no Text can be found, the object hides itself and
 * never counts as initialized, so OnEnable and OnDisable then do nothing. OnEnable starts a
 * delayed call that begins a self-rescheduling loop, and OnDisable kills both that loop and any
 * running fade.
 */
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using ClientMV.Localization;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class TipPresenter : MonoBehaviour
    {
        #region 'Inspector' Variables
        [LabelText("첫 팁이 표시되기까지 기다리는 시간")]
        public float StartWaitingDuration = 2.0f;

        [LabelText("팁이 표시될 텍스트 컴포넌트")]
        public Text TargetTextComponent;

        [LabelText("팁 표시 시간간격")]
        public float TipPresentationInterval = 5.0f;

        [LabelText("글자 페이드 시간")]
        public float FadeDuration = 0.15f;
        #endregion

        #region Instance Fields
        private bool isInitialized = false;

        private TipSentenceKeys tipSentenceKeys;
        private TipSentenceRandomPicker tipSentencePicker;
        private Sequence currentPresentationSequence;
        private Sequence crossFadeSequence;
        #endregion

        #region Instance Methods
        private void Awake()
        {
            Initialize();
        }

        private void OnEnable()
        {
            if (isInitialized == false)
                return;

            // The text starts fully transparent so nothing shows during the initial wait. The
            // first cross-fade then fades from zero, swaps in a sentence and fades up to one.
            TargetTextComponent.color = TargetTextComponent.color.OverrideAlpha(0);

            // 최초에 지정된 시간 이후에 표시가 되어야 함.
            currentPresentationSequence = DOVirtualEx.DelayedCallFix(StartWaitingDuration, () => { PlayPresentation(TipPresentationInterval); });
        }

        private void OnDisable()
        {
            if (isInitialized == false)
                return;
            
            StopPresentation();
        }

        private void Initialize()
        {
            if (TargetTextComponent == null)
            {
                Debug.LogWarning($"{gameObject.name} : TargetTextComponent가 설정되지 않았습니다. 자식 오브젝트를 탐색합니다.");
                TargetTextComponent = GetComponentInChildren<Text>();

                if (TargetTextComponent == null)
                {
                    Debug.LogWarning($"{gameObject.name} : 적절한 Text 컴포넌트를 찾지 못했습니다. 오브젝트를 숨깁니다.");
                    gameObject.SetActive(false);
                    return;
                }
            }

            // Keys are read once here, so tips added to the data afterwards are not picked up by
            // this instance.
            tipSentenceKeys = new TipSentenceKeys();
            tipSentencePicker = new TipSentenceRandomPicker(tipSentenceKeys);
            isInitialized = true;
        }

        private void SetRandomTipSentence()
        {
            string nextTipSentence = tipSentencePicker.GetRandomTipSentence();

            TargetTextComponent.text = nextTipSentence;
        }

        /// <summary>
        /// 'TargetTextComponent'에 팁 표시를 재생합니다.
        /// </summary>
        private void PlayPresentation(float loopInterval)
        {
            CrossFadeAndSetNextTipSentence();

            // Each call schedules the next one. With the defaults the first tip begins fading in
            // about 2 s after enabling, and a new one follows every 5 s. The stored handle always
            // points at the latest pending call, so StopPresentation can cancel it.
            currentPresentationSequence = DOVirtualEx.DelayedCallFix(loopInterval, () => { PlayPresentation(loopInterval); });
        }

        private void StopPresentation()
        {
            if (currentPresentationSequence != null)
                currentPresentationSequence.Kill();

            if (crossFadeSequence != null)
                crossFadeSequence.Kill();
        }

        private void CrossFadeAndSetNextTipSentence()
        {
            // Killing the previous sequence stops an unfinished fade from competing with the new
            // one over the text alpha.
            if (crossFadeSequence != null)
                crossFadeSequence.Kill();

            crossFadeSequence = DOTween.Sequence();

            crossFadeSequence.Append(TargetTextComponent.DOFade(0, FadeDuration));
            // The text is swapped only after the fade-out finishes. With FadeDuration 0.15, the
            // old sentence fades over 0.15 s, the new one is set while invisible, and it fades in
            // over the next 0.15 s.
            crossFadeSequence.AppendCallbackFix(() => SetRandomTipSentence());
            crossFadeSequence.Append(TargetTextComponent.DOFade(1, FadeDuration));
        }
        #endregion
    }
    
    /// <summary>
    /// 팁 문장 집합을 가지는 객체
    /// </summary>
    internal class TipSentenceKeys
    {
        #region Instance Fields
        public List<string> SentenceKeys
        {
            get;
            private set;
        }
        #endregion

        #region Instance Methods
        public TipSentenceKeys()
        {
            LoadTipSentenceKeysFromDB();
        }

        private void LoadTipSentenceKeysFromDB()
        {
            SentenceKeys = new List<string>();

            // With the database ready, each non-null entry's SentenceKey is taken as it is, so
            // duplicate keys across entries stay duplicated. Otherwise the keys come from the
            // localization table by the "TipSentenceData/" prefix, with duplicates removed.
            if (DB.IsInitialized == true)
            {
                var allKeys = DB.TipSentenceDataRepository.GetAllKeys();

                foreach (var key in allKeys)
                {
                    TipSentenceData sentenceData = DB.TipSentenceDataRepository.GetData(key);

                    if (sentenceData == null)
                        continue;

                    if (IsShowable(sentenceData) == true)
                        SentenceKeys.Add(sentenceData.SentenceKey);
                }
            }
            else
            {
                SentenceKeys = DB.LocalizationDataRepository.SearchKeyStartsWith("TipSentenceData/").Distinct().ToList();
            }
        }

        private bool IsShowable(TipSentenceData sentenceData)
        {
            // Every entry passes, so only null entries are left out by the loop above.
            return true;
        }
        #endregion
    }

    /// <summary>
    /// 팁을 선별적으로 표시하는 클래스.
    /// 팁의 표시가 최대한 균등하게 분포하도록 구현되어있습니다.
    /// </summary>
    internal class TipSentenceRandomPicker
    {
        #region Static Fields
        /// <summary>
        /// Static, so all picker instances share one generator.
        /// </summary>
        private static System.Random random = new System.Random();
        #endregion

        #region Instance Fields
        TipSentenceKeys tipSentenceKeys;
        Stack<string> keyStackToShow;
        #endregion

        #region Instance Methods
        public TipSentenceRandomPicker(TipSentenceKeys keysToPick)
        {
            tipSentenceKeys = keysToPick;
            MakeStack();
        }
        
        public string GetRandomTipSentence()
        {
			// A null translation becomes an empty string.
			return DB.LocalizationDataRepository.TranslateText(Pop()) ?? string.Empty;
        }
        
        /// <summary>
        /// 얘는 미리보기용도. 굳이 쓸 필요는 없음.
        /// </summary>
        public string GetRandomTipSentence(Language targetLanguage)
        {
			return DB.LocalizationDataRepository.TranslateText(Pop(), targetLanguage) ?? string.Empty;
        }

        private string Pop()
        {
            // Refilling only when empty means each key is returned once per shuffled round before
            // any key repeats. If SentenceKeys is itself empty, the stack stays empty and an empty
            // key is returned.
            if (keyStackToShow.Count <= 0)
                MakeStack();

            return keyStackToShow.Count > 0 ? keyStackToShow.Pop() : string.Empty;
        }

        /// <summary>
        /// 'tipSentenceKeys'내 문장 키가 모두 소진되어 리셋해야 할 경우에 스택을 다시 채워주는 함수
        /// </summary>
        private void MakeStack()
        {
            var shuffledTipSentenceKeys = Shuffle(tipSentenceKeys.SentenceKeys);
            // The stack pops the last list element first, which does not matter because the order
            // is already random.
            keyStackToShow = new Stack<string>(shuffledTipSentenceKeys);
        }

        /// <summary>
        /// 'shuffleTarget'의 안의 항목의 배열을 무작위로 섞습니다.
        /// </summary>
        /// <returns>무작위 순서로 섞인 리스트</returns>
        private List<string> Shuffle(List<string> shuffleTarget)
        {
            // Shuffles a copy, so the shared SentenceKeys list keeps its order.
            var tempElements = shuffleTarget.ToArray();

            int length = tempElements.Length;

            // Fisher–Yates: the slot at the shrinking end swaps with a random slot at or before
            // it. For [a,b,c], index 2 swaps with one of 0–2, then index 1 with one of 0–1, and
            // the loop stops with one element left. Lists of zero or one element come back
            // unchanged.
            while (length > 1)
            {
                length--;

                int nextLengthRangeIndex = random.Next(length + 1);

                string tempElement = tempElements[nextLengthRangeIndex];
                tempElements[nextLengthRangeIndex] = tempElements[length];
                tempElements[length] = tempElement;
            }

            return new List<string>(tempElements);
        }
        #endregion
    }
}
