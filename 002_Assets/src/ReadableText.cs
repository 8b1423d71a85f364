/*
 * Keeps a UI Text readable by reshaping its RectTransform and line breaks. Whenever the Text's
 * vertices become dirty, SetDirty records any new source string and resets the rect to MaxSize.
 * The nested TextController then measures word and line widths and, when slicing is on (Chinese
 * and Japanese), re-breaks lines to near-even widths. ResizeRect next clamps the rect width
 * between 60% and 100% of MaxSize.x, and if characters are still cut off it restores the source
 * text with best fit on and starts over. The ignore flag keeps the component's own text writes
 * from re-entering SetDirty, and the readable, adjusted and isSuccess flags carry progress across
 * successive dirty callbacks.
 */
using System.Collections.Generic;
using System.Linq;
using static ClientMV.Data.DB;
using ClientMV.Localization;
using Melvezo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

[RequireComponent(typeof(RectTransform)),
 RequireComponent(typeof(Text)),
 ExecuteInEditMode,
 DisallowMultipleComponent]
public class ReadableText : UIBehaviour, ILayoutSelfController
{
    /// <summary>
    /// The size the rect is reset to before each fitting round. A zero component means that axis
    /// gets no upper clamp in GetAdjustedSize.
    /// </summary>
    [SerializeField, FormerlySerializedAs("MaxSize")] private Vector2 maxSize = new Vector2(0f, 0f);

    /// <summary>
    /// Setting this resets the rect and progress flags, so the next dirty pass fits the text from
    /// scratch.
    /// </summary>
    public Vector2 MaxSize
    {
        set
        {
            maxSize = value;
            ResetRect();
        }
        get => maxSize;
    }

    [SerializeField, FormerlySerializedAs("IsSliceWord")] private bool isSliceWord = false;

    /// <summary>
    /// Changing this puts back the unsliced original string before resetting, so breaks inserted
    /// under the old setting are dropped.
    /// </summary>
    public bool IsSliceWord
    {
        set
        {
            isSliceWord = value;
            
            FontManager.CheckDefaultFont(text).text = originalText;
            ResetRect();
        }
        get => isSliceWord;
    }

    [SerializeField, FormerlySerializedAs("IsHyphen")] private bool isHyphen = false;

    public bool IsHyphen
    {
        set
        {
            isHyphen = value;
            ResetRect();
        }
        get => isHyphen;
    }

    private Text text = null;
    private RectTransform rectTransformCache = null;
    private TextController textRectController = null;

    /// <summary>
    /// originalText is the string as last set from outside, before carriage returns are replaced or
    /// breaks inserted.
    /// </summary>
    private string originalText = null;
    /// <summary>
    /// The last string this component wrote into the Text. SetDirty compares against it to tell an
    /// outside change apart from its own output.
    /// </summary>
    private string beforeText = null;

    /// <summary>
    /// These flags record ResizeRect progress: readable means the readable-size step is done,
    /// adjusted means the width step is done, and isSuccess means the text fits. ResetRect clears
    /// all three, and ignore suppresses SetDirty while this component writes text.
    /// </summary>
    private bool isSuccess = false;
    private bool ignore = false;
    private bool readable = false;
    private bool adjusted = false;
    private RectTransform rectTransform
    {
        get
        {
            if (!rectTransformCache)
            {
                rectTransformCache = (RectTransform) transform;
            }

            return rectTransformCache;
        }
    }
    
    /// <summary>
    /// Hooks SetDirty to the Text's vertex-dirty callback and chooses word slicing from the target
    /// language, which overrides the serialized isSliceWord and isHyphen values.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        text = GetComponent<Text>();
        if (text)
        {
            text.RegisterDirtyVerticesCallback(SetDirty);
        }

        isHyphen = false;
        switch (ClientMV.Data.DB.LocalizationDataRepository.TargetLanguage)
        {
            case Language.Traditional_Chinese:
            case Language.Simplified_Chinese:
            case Language.Japanese:
                isSliceWord = true;
                break;
            default:
                isSliceWord = false;
                break;
        }

        textRectController = new TextController(text, rectTransform);
        // An empty beforeText makes any non-empty current text count as an outside change on the
        // next SetDirty.
        beforeText = string.Empty;
        
        ResetRect();
        SetDirty();
    }

    protected override void OnDisable()
    {
        // The Text is fetched again so the callback can be unregistered even if the field was
        // already cleared.
        text = GetComponent<Text>();
        if (text)
        {
            text.UnregisterDirtyVerticesCallback(SetDirty);
            text = null;
        }

        base.OnDisable();
    }

    /// <summary>
    /// Both layout callbacks are left empty. Sizing is driven from the Text's dirty callback
    /// instead.
    /// </summary>
    public virtual void SetLayoutHorizontal()
    {
    }

    public virtual void SetLayoutVertical()
    {
    }

    private void SetDirty()
    {
        if (IsActive() == false || text == null || ignore)
        {
            return;
        }

        // Trailing line breaks are trimmed before comparing, so they never count as a change.
        text.text = text.text.TrimEnd('\r', '\n');
        
        // A mismatch means the text came from outside. The raw string is kept as originalText,
        // best fit is switched off, carriage returns become spaces, and the rect is reset so
        // fitting starts over.
        if (beforeText != text.text)
        {
            ignore = true;
            
            originalText = text.text;
            text.resizeTextForBestFit = false;
            beforeText = originalText.Replace('\r', ' ');

            FontManager.CheckDefaultFont(text).text = beforeText;

            ResetRect();
            ignore = false;
        }

        // Measuring and resizing run on every dirty callback. ResizeRect returns at once once a
        // round has succeeded.
        SliceText();
        ResizeRect();
    }

    /// <summary>
    /// Clears the progress flags and sets the rect back to MaxSize, which is the starting point for
    /// every measurement.
    /// </summary>
    public void ResetRect()
    {
        readable = false;
        adjusted = false;
        isSuccess = false;
        rectTransform.SetSizeWithCurrentAnchors(MaxSize);
    }

    private void SliceText()
    {
        // Word widths are measured again each time. Breaks are rewritten only while slicing is on
        // and the fit has not yet succeeded.
        textRectController.SplitTextToWord();

        if (IsSliceWord && isSuccess == false)
        {
            ignore = true;
            beforeText = textRectController.SliceWordsByRect(IsHyphen);
            FontManager.CheckDefaultFont(text).text = beforeText;
            ignore = false;
        }
    }

    private void ResizeRect()
    {
        if (isSuccess)
        {
            return;
        }

        ignore = true;
        // The width target lies between 60% of MaxSize.x and MaxSize.x. With MaxSize.x = 500, a
        // preferred width of 200 becomes 300 and a preferred width of 650 becomes 500.
        var sizeMax = MaxSize.x * 0.6f;
        float sizeX = sizeMax;
        sizeX = GetAdjustedSize(0, sizeX, MaxSize.x);
        // Height has no lower bound and is clamped only by MaxSize.y.
        var sizeY = GetAdjustedSize(1, 0, MaxSize.y);
        // Without slicing, the readable width is the width the second-to-last line keeps after
        // TextController moves its trailing words onto a short last line.
        var readableWidth = IsSliceWord ? sizeX : textRectController.ResizedTextRectWidth();
        var readableSize = new Vector2(readableWidth, sizeY);
        var adjustedSize = new Vector2(sizeX, sizeY);

        // First step: the readable size is applied once. On a later pass that finds the rect
        // already at that size, readable is set and the step is skipped.
        if (rectTransform.rect.size.Approximately(readableSize) == false && !readable)
        {
            rectTransform.SetSizeWithCurrentAnchors(readableSize);
        }
        else
        {
            readable = true;
        }

        TextGenerator testGenerator = new TextGenerator();
        testGenerator.Populate(text.text, text.GetGenerationSettings(rectTransform.rect.size));

        // Second step: if both the rect width and the last measured line width lie within 60% to
        // 100% of MaxSize.x, the width is accepted. Otherwise the clamped preferred size is
        // applied once.
        if (sizeMax <= rectTransform.rect.size.x && rectTransform.rect.size.x <= maxSize.x &&
            sizeMax <= textRectController.LastLineSize() && textRectController.LastLineSize() <= maxSize.x)
        {
            adjusted = true;
        }
        else if (rectTransform.rect.size.Approximately(adjustedSize) == false && !adjusted)
        {
            rectTransform.SetSizeWithCurrentAnchors(adjustedSize);
        }
        else
        {
            adjusted = true;
        }

        testGenerator.Populate(text.text, text.GetGenerationSettings(rectTransform.rect.size));

        // If characters are still cut off after the width step, the original text (carriage
        // returns as spaces) is restored, best fit is enabled and the rect is reset for another
        // round. Because best fit is then on, this retry happens only once per outside text
        // change.
        if ((!text.resizeTextForBestFit && text.text.Length > testGenerator.characterCount && adjusted))
        {
            ignore = true;
            
            beforeText = originalText.Replace('\r', ' ');

            FontManager.CheckDefaultFont(text).text = beforeText;

            text.resizeTextForBestFit = true;
            ignore = false;
            ResetRect();
        }
        else
        {
            this.isSuccess = true;
        }

        ignore = false;
    }

    /// <summary>
    /// Returns the preferred layout size on one axis (0 for width, 1 for height), clamped into
    /// [min, max]. A bound that is approximately zero is not applied, and max is raised to min if
    /// it is smaller.
    /// </summary>
    private float GetAdjustedSize(int axis, float min, float max)
    {
        // 최소/최대값을 affectedSize 주어진 값에 맞춰 유지시킨다.
        min = Mathf.Max(0, min);
        max = Mathf.Max(min, max);

        float size = LayoutUtility.GetPreferredSize(rectTransform, axis);

        if (!Mathf.Approximately(min, 0))
        {
            size = Mathf.Max(size, min);
        }

        if (!Mathf.Approximately(max, 0))
        {
            size = Mathf.Min(size, max);
        }

        return size;
    }

    // editor 상에서 Size를 변경하기 위해
    // 원본 텍스트를 다시 읽어들일 수 있게끔 구현
    [ContextMenu("EditResizeRect")]
    public void EditResizeRect()
    {
        // The Text and controller are created here if needed, since this can run from the context
        // menu before OnEnable has set them.
        if (text == null)
        {
            text = GetComponent<Text>();
        }

        if (textRectController == null)
        {
            textRectController = new TextController(text, rectTransform);
        }

        beforeText = string.Empty;

        ResetRect();
        SetDirty();
        // The extra ResizeRect call advances the multi-step fit by one more step.
        ResizeRect();
    }

    /// <summary>
    /// On a language change the rule is applied through the property, so the original text is
    /// restored and the rect is reset.
    /// </summary>
    [Melvezo.Handler]
    void Handler(ChangeLanguageMessage msg)
    {
        switch (msg.language)
        {
            case Language.Traditional_Chinese:
            case Language.Simplified_Chinese:
            case Language.Japanese:
                IsSliceWord = true;
                break;
            default:
                IsSliceWord = false;
                break;
        }
    }
    
    /// <summary>
    /// Measures the current Text layout into per-line lists of word and blank widths, then uses
    /// them to choose line breaks or a narrower width. It reads the Text and rect live, so each
    /// call reflects the latest text and size.
    /// </summary>
    private class TextController
    {
        /// <summary>
        /// There is one inner list per generated line, holding in order the width of each word and
        /// of each single blank character. lineWidthList holds the sum of each inner list.
        /// </summary>
        private List<List<float>> wordsWidthListList = null;
        private List<float> lineWidthList = null;
        private Text text = null;
        private RectTransform rectTransform = null;
            
        public TextController(Text text, RectTransform rectTransform)
        {
            wordsWidthListList = new List<List<float>>();
            lineWidthList = new List<float>();
            this.text = text;
            this.rectTransform = rectTransform;
        }

        /// <summary>
        /// Walks the generator's characters alongside the text split into words. A line list is
        /// closed when the character index reaches the next line's start index, or characterCount -
        /// 1 for the last line.
        /// </summary>
        public void SplitTextToWord()
        {
            TextGenerator cacheGenerator = new TextGenerator();
            cacheGenerator.Populate(text.text, text.GetGenerationSettings(rectTransform.rect.size));
            wordsWidthListList.Clear();

            List<UILineInfo> lines = new List<UILineInfo>(cacheGenerator.lines);
            List<float> wordWidthList = new List<float>();

            // Index starts at 1 because lineFullSize marks the start of the line after the current
            // one.
            int index = 1;
            int lineFullSize = lines.Count > index ? lines[index].startCharIdx : cacheGenerator.characterCount - 1;
            int wordIndex = 0;

            // Leading blanks are recorded as separate entries before the first word.
            for (; wordIndex < lineFullSize && wordIndex < text.text.Length && IsBlank(text.text[wordIndex]); wordIndex++)
            {
                wordWidthList.Add(cacheGenerator.characters[wordIndex].charWidth);
            }

            if (wordIndex == lineFullSize)
            {
                wordsWidthListList.Add(new List<float>(wordWidthList));
                wordWidthList.Clear();
                index++;
                lineFullSize = lines.Count > index ? lines[index].startCharIdx : cacheGenerator.characterCount - 1;
            }

            string clearText = text.text;
            // A zero-width space after each newline makes the split keep the newline at the end of
            // the preceding word, so word lengths still match character indices in the Text.
            clearText = clearText.Replace("\n", "\n" + '\u200b');

            string[] words = clearText.Split(' ', '\r', '\u200b');

            foreach (var str in words)
            {
                if (str == string.Empty)
                {
                    continue;
                }

                float widthSum = 0.0f;

                for (int cacheIndex = wordIndex; cacheIndex < wordIndex + str.Length &&
                     cacheIndex < cacheGenerator.characterCount; cacheIndex++)
                {
                    widthSum += cacheGenerator.characters[cacheIndex].charWidth;
                }

                wordWidthList.Add(widthSum);
                wordIndex += str.Length;

                for (; wordIndex < lineFullSize && wordIndex < text.text.Length && IsBlank(text.text[wordIndex]); wordIndex++)
                {
                    wordWidthList.Add(cacheGenerator.characters[wordIndex].charWidth);
                }

                // A word that ends at or past the next line's start closes the current line, so a
                // word wrapped partway is counted wholly in the earlier line.
                if (wordIndex >= lineFullSize)
                {
                    wordsWidthListList.Add(new List<float>(wordWidthList));
                    wordWidthList.Clear();
                    index++;
                    lineFullSize = lines.Count > index ? lines[index].startCharIdx : cacheGenerator.characterCount - 1;
                }
            }

            lineWidthList.Clear();
            foreach (var list in wordsWidthListList)
            {
                var widthSum = 0.0f;
                foreach (var width in list)
                {
                    widthSum += width;
                }

                lineWidthList.Add(widthSum);
            }
        }

        /// <summary>
        /// Returns the text with newlines inserted so that lines come out near an even width. The
        /// text is returned unchanged when nothing was measured or when the last line is already
        /// wider than a third of the rect.
        /// </summary>
        public string SliceWordsByRect(bool isHyphen)
        {
            if (lineWidthList.Count == 0)
            {
                return text.text;
            }

            if (lineWidthList.Last() > rectTransform.rect.size.x * 0.33f)
            {
                return text.text;
            }

            float totalWidth = 0f;

            foreach (var lineWidth in lineWidthList)
            {
                totalWidth += lineWidth;
            }

            // The total width is spread over count - 0.4 lines, so each line runs a little longer
            // than an even split. For example, 3 lines totalling 780 give 780 / 2.6 = 300.
            var readableWidth = totalWidth / (lineWidthList.Count - 0.4f);
            TextGenerator cacheGenerator = new TextGenerator();
            cacheGenerator.Populate(text.text, text.GetGenerationSettings(rectTransform.rect.size));

            if (text.text.Length == 0)
            {
                return string.Empty;
            }

            float widthSum = 0f;
            var sourceText = text.text;
            var clearText = sourceText;
            // offset is how far clearText has shifted from sourceText through inserted newlines
            // and removed blanks, so a sourceText index plus offset gives the matching position in
            // clearText.
            int offset = 0;
            var cacheWordsList = new List<string>(sourceText.Replace("\n", "\n" + '\u200b').Split('\r', ' ', '\u200b'));
            int wordsIndex = 0;
            string word = cacheWordsList[wordsIndex];

            for (int index = 0, wordIndex = 0; index < cacheGenerator.characterCount; index++, wordIndex++)
            {
                if (wordIndex >= word.Length && wordsIndex < cacheWordsList.Count - 1)
                {
                    wordIndex = 0;
                    wordsIndex++;
                    word = cacheWordsList[wordsIndex];
                }

                if (wordIndex == 0)
                {
                    for (; index < cacheGenerator.characterCount && index < sourceText.Length && IsBlank(sourceText[index]); index++)
                    {
                        widthSum += cacheGenerator.characters[index].charWidth;
                    }

                    bool isShortWord = word.Length < 4;
                    bool hasNumber = IsNumber(word);
                    bool isUnBalance = IsUnBalance(word, index, cacheGenerator.characters, widthSum, readableWidth);

                    // Words shorter than 4 characters, words containing a digit, and words
                    // IsUnBalance rejects are kept whole. Their characters and trailing blanks are
                    // added at once, and a newline follows them if the running width reaches the
                    // target.
                    if (isShortWord || hasNumber || isUnBalance)
                    {
                        for (; index < cacheGenerator.characterCount && index < sourceText.Length && wordIndex < word.Length;
                             index++, wordIndex++)
                        {
                            widthSum += cacheGenerator.characters[index].charWidth;
                        }

                        for (; index < cacheGenerator.characterCount && index < sourceText.Length && IsBlank(sourceText[index]); index++)
                        {
                            widthSum += cacheGenerator.characters[index].charWidth;
                        }

                        // Steps back one position because the loop increment will advance index
                        // again.
                        index--;

                        if (widthSum >= readableWidth)
                        {
                            clearText = clearText.Insert(index + offset, "\n");

                            // A blank just before the new break is removed so the finished line
                            // does not end with a space.
                            if (IsBlank(clearText[index + offset - 1]))
                            {
                                clearText = clearText.Remove(index + offset - 1, 1);
                                offset--;
                            }

                            offset++;
                            widthSum = 0;
                        }

                        continue;
                    }
                }

                widthSum += cacheGenerator.characters[index].charWidth;

                if (widthSum < readableWidth)
                {
                    continue;
                }

                var isCurrentWordChar = IsWord(sourceText[index]);
                var isPrevWordChar = index > 0 && IsWord(sourceText[index - 1]);

                // With hyphenation on and the break falling between two word characters, a hyphen
                // and newline are inserted. The running width then restarts from the two
                // characters around the split.
                if (isHyphen && isCurrentWordChar && isPrevWordChar)
                {
                    clearText = clearText.Insert(index + offset, "-\n");
                    offset += 2;
                    widthSum = cacheGenerator.characters[index - 1].charWidth +
                               cacheGenerator.characters[index].charWidth;
                    continue;
                }

                // Otherwise the break goes before the current character, whose width starts the
                // next line.
                clearText = clearText.Insert(index + offset, "\n");

                if (IsBlank(clearText[index + offset - 1]))
                {
                    clearText = clearText.Remove(index + offset - 1, 1);
                    offset--;
                }

                offset++;
                widthSum = cacheGenerator.characters[index].charWidth;
            }

            return clearText;
        }

        /// <summary>
        /// From the last line upward, finds the first line narrower than a third of the line above
        /// it. Trailing entries are moved down from that line until the lower line is no longer
        /// that narrow, and the upper line's remaining width is returned. For lines of 400 and 100
        /// where the upper line ends in a 60-wide entry, 100 is under 132; moving that entry gives
        /// 160 against 340 × 0.33, so 340 is returned.
        /// </summary>
        public float ResizedTextRectWidth()
        {
            if (lineWidthList.Count < 2)
            {
                return rectTransform.rect.size.x;
            }

            for (int lineIndex = lineWidthList.Count - 1; lineIndex > 0; lineIndex--)
            {
                var currentLineSize = lineWidthList[lineIndex];
                var prevLineSize = lineWidthList[lineIndex - 1];
                var prevLineWordsList = wordsWidthListList[lineIndex - 1];
                var totalLineSize = currentLineSize + prevLineSize;

                if (currentLineSize > prevLineSize * 0.33f)
                {
                    continue;
                }

                for (int moveIndex = 1; prevLineWordsList.Count - moveIndex > 0 && currentLineSize < prevLineSize * 0.33f;
                     moveIndex++)
                {
                    currentLineSize += prevLineWordsList[prevLineWordsList.Count - moveIndex];
                    prevLineSize = totalLineSize - currentLineSize;
                }

                return lineWidthList[lineIndex - 1] + lineWidthList[lineIndex] - currentLineSize;
            }

            return rectTransform.rect.size.x;
        }

        /// <summary>
        /// Width of the last measured line, or 0 when no line was measured.
        /// </summary>
        public float LastLineSize()
        {
            try
            {
                return lineWidthList.LastOrDefault();
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.ToString());
                Debug.LogError(text.transform.name + " : " + text.text);
                return 0;
            }
        }

        /// <summary>
        /// True if any character is an ASCII digit, not only when the whole string is numeric.
        /// </summary>
        private bool IsNumber(string str)
        {
            foreach (char c in str)
            {
                if ('0' <= c && c <= '9')
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds the word's character widths to the running line width from startIndex. The word
        /// counts as unbalanced (kept whole) if the target is never reached, if it is reached
        /// within the first two characters, or if at most two characters remain from the crossing
        /// one. For a 6-character word crossing on its 4th character, 3 remain, so the result is
        /// false and it may be split.
        /// </summary>
        private bool IsUnBalance(string str, int startIndex, IList<UICharInfo> characters, float lineWidth, float readableWidth)
        {
            for (int strIndex = startIndex; strIndex < str.Length + startIndex && strIndex < characters.Count; strIndex++)
            {
                lineWidth += characters[strIndex].charWidth;

                if (lineWidth >= readableWidth)
                {
                    if (strIndex < 2 + startIndex)
                    {
                        return true;
                    }

                    return str.Length + startIndex - strIndex <= 2;
                }
            }

            return true;
        }

        /// <summary>
        /// Any character that is neither an ASCII digit nor one of IsBlank's characters.
        /// </summary>
        private bool IsWord(char word)
        {
            return ('0' > word || word > '9') && IsBlank(word) == false;
        }

        /// <summary>
        /// Newline, carriage return, space and zero-width space all count as blanks.
        /// </summary>
        private bool IsBlank(char word)
        {
            return word == '\n' || word == '\r' || word == ' ' || word == '\u200b';
        }
    }
}
