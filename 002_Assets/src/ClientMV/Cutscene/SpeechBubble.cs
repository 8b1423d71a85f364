/*
 * Builds and animates a cutscene speech bubble. It picks a background variant, sets localized
 * text, and sizes the bubble by testing text lines against the alpha of the bubble texture. It
 * then aims a tail at a target and scales the bubble in and out with tweens. Initialize runs
 * InitializeType, then InitializeText (Tokenize, then AdjustText, which drives AdjustTextInternal,
 * ValidateLineRect and IsInbound), then InitializeTail, which needs the size and tail image the
 * earlier steps leave behind. The static PopInstant helpers instantiate a prefab, parse the
 * speech's bracketed prefix with ParseAndTrimOption, then initialize and pop the bubble, and every
 * tween is registered under the transform's hash code so OnDestroy can kill it.
 */
using ClientMV.CommonTools;
using ClientMV.Localization;
using ClientMV.Sound;
using ClientMV.UI;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using NHyphenator;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Cutscene
{
    using static ClientMV.Data.DB;
    public class SpeechBubble : MonoBehaviour
    {
        #region 상수
        /// <summary>
        /// Passed to the hyphenator, and also the length a token's leading run of ASCII letters
        /// must exceed before Hyphenate tries to break it.
        /// </summary>
        private const int MIN_WORD_LENGTH = 12;
        /// <summary>
        /// Passed to the hyphenator, and also the default chunk length Tokenize uses when cutting
        /// text in languages without word spacing.
        /// </summary>
        private const int MIN_LETTER_COUNT = 4;
        /// <summary>
        /// AdjustText lowers the font one point per pass and stops once the size is no longer above
        /// this value.
        /// </summary>
        private const int MIN_FONT_SIZE = 10;

        /// <summary>
        /// Token separators for Tokenize; the zero width space is also what Tokenize inserts after
        /// each newline, so a newline ends its own token.
        /// </summary>
        private static readonly char[] DELIMITERS        = new char[] { ' ', '\r', '\u00A0', '\u3000', '\u200B' /* ZWSP(Zero Width Space) */ };
        /// <summary>
        /// Full and half width marks; Tokenize cuts unspaced text just after runs of them, and
        /// ParseAndTrimOption uses them to split the bracketed options.
        /// </summary>
        private static readonly char[] PUNCTUATION_MARKS = new char[] { '，', '．', '？', '！', '、', '。', '・', ',', '.', '?', '!' };
        /// <summary>
        /// Characters Split treats like digits: a cut point moves left past them so a run such as a
        /// number or an expression is kept in one piece.
        /// </summary>
        private static readonly char[] CONTINUOUS_MARKS  = new char[] { '-', '+', 'x', 'X', '/' };
        #endregion

        #region 내부 변수
        [SceneObject("./Text")]               private Text            text;
        [SceneObject("./Background")]         private RectTransform   backgroundTransform;
                                              /// <summary>
                                              /// Sprite texture of Background/Bound, read in Awake;
                                              /// its size sets the size limits and its alpha
                                              /// decides what counts as inside the bubble.
                                              /// </summary>
                                              private Texture2D       bubbleTexture;
                                              /// <summary>
                                              /// Tail of the active background variant, chosen by
                                              /// InitializeType and placed by InitializeTail.
                                              /// </summary>
                                              private Image           tailImage;
                                              /// <summary>
                                              /// Tokens of the current text; AdjustTextInternal
                                              /// walks them in order and relies on their
                                              /// concatenation matching the string TextInfo
                                              /// measured.
                                              /// </summary>
                                              private string[]        tokens;
                                              /// <summary>
                                              /// Created in InitializeText only when hyphenation
                                              /// patterns exist for the language; Hyphenate does
                                              /// not break while it is null.
                                              /// </summary>
                                              private Hyphenator      hyphenator;
        #endregion

        #region 외부 프로퍼티
        /// <summary>
        /// All four size limits scale with the texture; e.g. a 200x100 texture gives max 400x200,
        /// min 100x50 and a growth step of 20x10.
        /// </summary>
        private Vector2 TextureSize { get { return new Vector2(bubbleTexture.width, bubbleTexture.height); } }
        private Vector2 MaxSize     { get { return this.TextureSize * 2.0f; } }
        private Vector2 MinSize     { get { return this.TextureSize * 0.5f; } }
        private Vector2 DeltaSize   { get { return this.TextureSize * 0.1f; } }

        /// <summary>
        /// Setting keeps the background and the text rect the same size, so line fitting in
        /// AdjustTextInternal, which reads the text rect, matches the bubble.
        /// </summary>
        private Vector2 Size { get { return this.backgroundTransform.sizeDelta; } set { this.backgroundTransform.sizeDelta = value; this.text.rectTransform.sizeDelta = value; } }
        /// <summary>
        /// Falls back to the first camera when no camera is tagged main.
        /// </summary>
        private Camera MainCamera => Camera.main != null ? Camera.main : Camera.allCameras[0];

        public bool TextRaycastTarget { get => this.text.raycastTarget; set => this.text.raycastTarget = value; }
        #endregion

        #region 내장 클래스
        /// <summary>
        /// Measures the concatenated token text once per font size, so AdjustTextInternal can sum
        /// widths by character index without regenerating layout for every try.
        /// </summary>
        private class TextInfo
        {
            /// <summary>
            /// Width of each generated character, in the order of the string given to the
            /// constructor.
            /// </summary>
            private float[]     characterWidths;

            public float        EstimatedTextWidth { get; private set; }
            public float        SpaceWidth         { get; private set; }

            public float        LineHeight         { get; private set; }
            public float        Leading            { get; private set; }
            public char         SpaceCharacter     { get; private set; }

            public TextInfo(Language language, Text text_, string characters)
            {
                // 폰트
                if (text_.font == null)
                    throw new ArgumentException("SpeechBubble.TextInfo: Font is null", "text_");

                // 스케일
                float scale = 1.0f;

                // 공백
                var spaceGenerator = new TextGenerator();
                // Two spaces on two lines give the space width from the first character and the
                // line height and leading from the first line.
                spaceGenerator.Populate(" \n ", text_.GetGenerationSettings(Vector2.zero));
                this.SpaceCharacter = ' ';
                this.SpaceWidth = spaceGenerator.characters[0].charWidth / scale;

                // 줄
                this.LineHeight= spaceGenerator.lines[0].height / scale;
                this.Leading = spaceGenerator.lines[0].leading / scale;

                // Languages without word spacing join tokens with an invisible zero width space
                // that adds no width.
                if (language.IsWordSpacingLanguage() == false)
                {
                    this.SpaceWidth = 0.0f;
                    this.SpaceCharacter = '\u200B';
                }

                // 문자 길이
                spaceGenerator.Invalidate();
                // Regenerates with the token text; each character's width is stored and summed
                // into EstimatedTextWidth, the one-line width of the whole text.
                spaceGenerator.Populate(characters, text_.GetGenerationSettings(Vector2.zero));
                this.characterWidths = new float[spaceGenerator.characters.Count];

                // 문자 너비
                this.EstimatedTextWidth = 0.0f;

                for (int i = 0; i < spaceGenerator.characters.Count; ++i)
                {
                    var c = spaceGenerator.characters[i];
                    var characterWidth = c.charWidth / scale;

                    this.characterWidths[i] = characterWidth;
                    this.EstimatedTextWidth += characterWidth;
                }
            }

            /// <summary>
            /// Sums widths over the half-open range from begin up to end; callers pass a running
            /// character index into the concatenated tokens, and an empty range gives 0.
            /// </summary>
            public float GetWidth(int begin, int end)
            {
                // 시작, 끝
                float length = 0;

                for (int i = begin; i < end; ++i)
                    length += this.characterWidths[i];

                return length;
            }
        }

        /// <summary>
        /// Font choices applied to the bubble text for each language.
        /// </summary>
        [Serializable]
        public struct FontSetting
        {
            #region 외부 변수
            public FontEnum         FontEnum;
            public FontStyle        FontStyle;
            public int              FontSize;
            public float            LineSpacing;
            #endregion

            #region 내부 변수
            #region 말풍선 템플릿
            /// <summary>
            /// Only English and Korean have templates.
            /// </summary>
            private static readonly EnumDictionary<Language, FontSetting> TEMPLATES = new EnumDictionary<Language, FontSetting>
            {
                [Language.English] = new FontSetting
                {
                    FontEnum = FontEnum.AnimeAce2,
                    FontStyle = FontStyle.Normal,
                    FontSize = 16,
                    LineSpacing = 1.0f,
                },
                [Language.Korean] = new FontSetting
                {
                    FontEnum = FontEnum.Default,
                    FontStyle = FontStyle.Italic,
                    FontSize = 18,
                    LineSpacing = 0.75f,
                },
            };
            #endregion
            #endregion

            #region 외부 메소드
            /// <summary>
            /// Any language without a template uses the Korean one.
            /// </summary>
            public static FontSetting GetTemplate(Language language) { return TEMPLATES.ContainsKey(language) ? TEMPLATES[language] : TEMPLATES[Language.Korean]; }
            #endregion
        }
        #endregion

        #region 유니티 이벤트
        /// <summary>
        /// Must run before any sizing, since every size property and IsInbound read the texture
        /// taken here.
        /// </summary>
        private void Awake()
        {
            GameSystem.RegisterObject(this);

            // 배경 텍스쳐
            Image image = this.transform.FindChildByPath<Image>("Background/Bound");
            bubbleTexture = image.sprite.texture;

            // Remove NullReferenceException from animationcontroller.mono - Issue From Unity 5.5.xf3
            Animator animator = this.gameObject.GetOrAddComponent<Animator>();
            animator.runtimeAnimatorController = null;
        }

        /// <summary>
        /// Kills tweens registered under this transform's hash code, the same key every play method
        /// uses, so none keeps running on a destroyed object.
        /// </summary>
        private void OnDestroy()
        {
            ActiveTweenPool.Instance.Kill(this.transform.GetHashCode());

            if (GameSystem.IsInitialized)
                GameSystem.UnregisterObject(this);
        }
        #endregion

        #region 외부 메소드
        /// <summary>
        /// A non-null target goes to the overload that aims the tail at its world position; a null
        /// target goes to the one that hides the tail. Both apply the speaker-based type override.
        /// </summary>
        public void Initialize(SpeechBubbleType? type, string speakerName, string text_, GameObject target_, float durationPerCharacter = 0.02f)
        {
            // Game Object가 타겟일 경우
            if (target_ != null)
                this.Initialize(type, speakerName, text_, target_.transform.position, durationPerCharacter);
            else
            {
                this.ForceChangeTypeBySpeaker(ref type, speakerName);
                this.Initialize(type, text_, durationPerCharacter);
            }
        }

        public void Initialize(SpeechBubbleType? type, string speakerName, string text_, Vector3 targetPosition, float durationPerCharacter = 0.02f)
        {
            this.ForceChangeTypeBySpeaker(ref type, speakerName);
            this.Initialize(type, text_, targetPosition, durationPerCharacter);
        }

        /// <summary>
        /// Null text keeps whatever the Text component already shows. The order matters:
        /// InitializeType picks the tail image, InitializeText fixes the bubble size, and
        /// InitializeTail needs both.
        /// </summary>
        public void Initialize(SpeechBubbleType? type, string text_, Vector3 targetPosition, float durationPerCharacter = 0.02f)
        {
            text_ = text_ ?? this.text.text;

            InitializeType(type, text_);
            InitializeText(type, text_, durationPerCharacter);
            InitializeTail(targetPosition);
        }

        /// <summary>
        /// Targrt 정보가 없는 경우의 초기화입니다.
        /// </summary>
        public void Initialize(SpeechBubbleType? type, string text_, float durationPerCharacter = 0.02f)
        {
            text_ = text_ ?? this.text.text;

            InitializeType(type, text_);
            InitializeText(type, text_, durationPerCharacter);
            // Hides whichever tail InitializeType left in tailImage.
            tailImage.SetActive(false);
        }

        public void Initialize(SpeechBubbleType? type, string speakerName, string text_, float durationPerCharacter = 0.02f)
        {
            ForceChangeTypeBySpeaker(ref type, speakerName);
            Initialize(type, text_, durationPerCharacter);
        }

        /// <summary>
        /// Forces the Machine type for four specific speaker names; any other name, including null,
        /// leaves type as given.
        /// </summary>
        private void ForceChangeTypeBySpeaker(ref SpeechBubbleType? type, string speakerName)
        {
            switch (speakerName)
            {
                case "IronManModel38TonyStark":
                case "IronManBlackAndGoldArmorTonyStark":
                case "IronManModel25TonyStark":
                case "HulkbusterArmor":
                    type = SpeechBubbleType.Machine;
                    break;
            }
        }
        #endregion

        #region 내부 메소드
        /// <summary>
        /// Deactivates every background variant, then activates the one named after the type. With
        /// a null type no variant stays shown, and tailImage keeps the tail of the variant that was
        /// active before.
        /// </summary>
        private void InitializeType(SpeechBubbleType? type, string text_)
        {
            for (int i = 0; i < this.backgroundTransform.childCount; ++i)
            {
                Transform child = this.backgroundTransform.GetChild(i);

                // Remembers the tail of the currently active variant before it is turned off.
                if (child.gameObject.activeSelf)
                {
                    Image tail = child.FindChildByName<Image>("Tail");

                    if (tail != null)
                        this.tailImage = tail;
                }

                child.SetActive(false);
            }

            if (type.HasValue)
            {
                // Auto becomes Shout when the text ends in a half or full width exclamation mark,
                // otherwise Talk; e.g. "Run!" gives Shout and "Run" gives Talk.
                if (type == SpeechBubbleType.Auto)
                {
                    if (text_.Length > 0 && "!！".IndexOf(text_[text_.Length - 1]) != -1)
                        type = SpeechBubbleType.Shout;
                    else
                        type = SpeechBubbleType.Talk;
                }

                // A child named exactly like the type's enum name must exist; Find returns null
                // otherwise.
                Transform speechBubbleTransform  = this.backgroundTransform.Find(type.Value.ToString());
                speechBubbleTransform.gameObject.SetActive(true);

                this.tailImage = speechBubbleTransform.FindChildByName<Image>("Tail");
            }
        }

        private void InitializeText(SpeechBubbleType? type, string text_, float durationPerCharacter = 0.02f)
        {
            Language language = LocalizationDataRepository.TargetLanguage;

            // 텍스트 설정
            FontManager.CheckDefaultFont(this.text).text = FontManager.Fix(text_, FontPurpose.Comics, language);

            // 말풍형 타입에 대한 글자 색 설정
            if (type.HasValue && type == SpeechBubbleType.Machine)
                this.text.color = new Color32(119, 10, 24, 255);
            else
            this.text.color = Color.black;

            // 글자 폰트 설정
            var fontSetting = FontSetting.GetTemplate(language);
            // The font size set here is the starting point AdjustText measures with and lowers
            // from.
            this.text.SetText(language, fontSetting.FontEnum, fontSetting.FontStyle, fontSetting.FontSize, fontSetting.LineSpacing);

            // 텍스트 애니메이션
            TextAnimation textAnimation = this.text.GetOrAddComponent<TextAnimation>();
            textAnimation.SetDurationPerCharacter(durationPerCharacter);

            // 토크나이즈(띄워쓰기 기준으로 쪼개기)
            this.tokens = this.Tokenize(this.text.text);

            // Text made only of delimiters yields no tokens, so the bubble drops to its minimum
            // size and shows nothing.
            if (this.tokens.Length == 0)
            {
                this.Size = this.MinSize;
                FontManager.CheckDefaultFont(this.text).text = string.Empty;

                return;
            }

            // 단어 나누기기(언어 기준)
            if (ResourceHyphenatePatternsLoader.IsSupport(language))
            {
                // Breaks use a plain hyphen, which is the character Hyphenate searches for to find
                // the break.
                this.hyphenator = new Hyphenator(new ResourceHyphenatePatternsLoader(language), "-"
                                                        , MIN_WORD_LENGTH, MIN_LETTER_COUNT, false);
            }

            // 텍스트 조절
            this.AdjustText();

            // 최소 크기 제한
            this.Size = Vector2.Max(this.Size, this.MinSize);
        }

        /// <summary>
        /// Cuts from the end into pieces of desiredLength while at least twice that length remains;
        /// the leftover front piece, between desiredLength and twice it minus one long, comes
        /// first. E.g. "abcdefgh" with 3 gives "abcde" and "fgh".
        /// </summary>
        private IEnumerable<string> Split(string str, int desiredLength)
        {
            var stack = new Stack<string>();

            while (str.Length >= desiredLength * 2)
            {
                // The cut starts desiredLength from the end and moves left past digits and
                // continuous marks; e.g. "ab12345" with 3 starts at index 4, steps back to 2, and
                // yields "ab" and "12345". The index never drops below 1, so the front character
                // always stays.
                int index = str.Length - desiredLength;

                // 연속 문자
                while (index - 1 > 0 && (char.IsNumber(str[index - 1]) || Array.IndexOf(CONTINUOUS_MARKS, str[index - 1]) != -1))
                    index--;

                stack.Push(str.Substring(index));
                str = str.Remove(index);
            }

            // 나머지
            stack.Push(str);

            // Popping the stack restores left-to-right order.
            while (stack.Count > 0)
                yield return stack.Pop();
        }

        /// <summary>
        /// Word-spacing languages are split on delimiters only. For other languages each token is
        /// also cut after punctuation runs and into short chunks by Split, giving break points
        /// inside unspaced text.
        /// </summary>
        private string[] Tokenize(string text_)
        {
            // \n 뒤에 ZWSP를 붙여 줄바꿈을 별도 토큰으로 유지한다.
            text_ = text_.Replace("\n", "\n" + '\u200B');

            // Removing empty entries drops repeated delimiters, and each newline stays at the end
            // of its token.
            var tokens = text_.Split(DELIMITERS, StringSplitOptions.RemoveEmptyEntries);

            // 단어 간격에 맞춰 토크나이징
            if (LocalizationDataRepository.TargetLanguage.IsWordSpacingLanguage() == false)
            {
                List<string> tokenList = new List<string>(tokens.Length);

                for (int i = 0; i < tokens.Length; ++i)
                {
                    const int DESIRED_LENGTH = MIN_LETTER_COUNT;

                    // Default chunk length is 4; after punctuation it becomes 3 plus one per extra
                    // consecutive mark, and that value carries on to the rest of the token.
                    int desiredLength = DESIRED_LENGTH;
                    string token = tokens[i];
                    // E.g. for "abcdefg。hi" the mark at index 7 sets length 3, Split("abcdefg。",
                    // 3) gives "abcde" and "fg。", and then "hi" is split on its own.
                    int index = token.IndexOfAny(PUNCTUATION_MARKS);

                    while (index != -1)
                    {
                        desiredLength = 3;

                        while (index + 1 < token.Length && Array.IndexOf(PUNCTUATION_MARKS, token[index + 1]) != -1)
                        {
                            index++;
                            desiredLength++;
                        }

                        // 마커 포함
                        tokenList.AddRange(this.Split(token.Substring(0, index + 1), desiredLength));

                        // Skip
                        token = token.Substring(index + 1);

                        index = token.IndexOfAny(PUNCTUATION_MARKS);
                    }

                    // 마커 포함
                    tokenList.AddRange(this.Split(token, desiredLength));
                }

                // 빈값 삭제
                tokenList.RemoveAll(StringExtMethod.IsNullOrEmpty);
                // Empty strings come from a token ending in punctuation, whose remainder is empty.
                return tokenList.ToArray();
            }

            return tokens;
        }

        /// <summary>
        /// Finds a bubble and font size that fit the tokens. For each font size it starts at
        /// MinSize and grows by DeltaSize until AdjustTextInternal reports a fit. It then shrinks
        /// in small steps while the text still fits, restoring the last fitting state when a shrink
        /// fails. If the width reaches MaxSize.x the font drops one point and the search restarts,
        /// down to MIN_FONT_SIZE.
        /// </summary>
        private void AdjustText()
        {
            Language language = LocalizationDataRepository.TargetLanguage;
            // Joined without separators so TextInfo's character indices match the running index
            // AdjustTextInternal keeps while walking the tokens.
            string textInternal = string.Concat(this.tokens);

            do
            {
                // Rebuilt each pass because widths change with the font size.
                var textInfo = new TextInfo(language, this.text, textInternal);

                // 초기 크기는 최소로 설정한다.
                this.Size = this.MinSize;

                string possibleText;

                // 줄 간격에 따라 한줄로 보여줄 수 있는 경우
                int lineCount = this.AdjustTextInternal(out possibleText, textInfo, 1);

                // Zero or negative means the text fits on one line at the minimum size.
                if (lineCount <= 0)
                {
                    this.text.CheckDefaultFont().text = possibleText.Trim();
                    return;
                }
                else
                {
                    // 크기
                    var sizeDelta       = this.DeltaSize;
                    var prevPossibleSize    = this.Size;
                    var prevPossibleText    = this.text.text;

                    // Line budget passed to AdjustTextInternal; it rises while the text overflows
                    // it and resets to 1 once a result comes back within it.
                    int prevLineCount   = 1;

                    do
                    {
                        // 확장
                        this.Size += sizeDelta;

                        // 조절
                        int expectedLineCount = this.AdjustTextInternal(out possibleText, textInfo, prevLineCount);

                        // The text needs more lines than the budget: the growth is undone and the
                        // same size is retried with one more line allowed; continue jumps to the
                        // loop condition.
                        if (expectedLineCount == int.MaxValue)
                        {
                            // 이전 줄 수를 기준으로 조절만 되지 않았을 뿐
                            this.Size -= sizeDelta;
                            prevLineCount++;
                            continue;
                        }
                        else
                        {
                            prevLineCount = 1;

                            // 완료
                            if (expectedLineCount == 0)
                            {
                                this.text.CheckDefaultFont().text = possibleText;
                                return;
                            }
                            else if (expectedLineCount < 0)
                            {
                                // 가능한 크기와 텍스트 저장
                                prevPossibleSize    = this.Size;
                                prevPossibleText    = possibleText;

                                // 크기를 줄여본다.
                                var adjustment      = this.DeltaSize;
                                // Switches to shrinking, x by a fifth of DeltaSize.x and y by a
                                // tenth of the current step; e.g. with DeltaSize 20x10 during
                                // growth the step becomes (-4, -1).
                                sizeDelta           = -new Vector2(adjustment.x * 0.2f, sizeDelta.y * 0.1f);
                            }
                            else // expectedLineCount > 0
                            {
                                // 줄이는 중에 실패하면 이전 가능한 상태로 되돌린다.
                                if (sizeDelta.x < 0.0f || sizeDelta.y < 0.0f)
                                {
                                    // A positive result while growing just lets the loop grow
                                    // again; while shrinking it means the previous size was the
                                    // smallest that fit.
                                    this.Size               = prevPossibleSize;
                                    this.text.CheckDefaultFont().text = prevPossibleText;
                                    return;
                                }
                            }
                        }
                    }
                    while (this.Size.x < this.MaxSize.x);

                    // 글자 크기 줄이기
                    text.fontSize = text.fontSize - 1;
                }
            }
            while (this.text.fontSize > MIN_FONT_SIZE);
        }

        /// <summary>
        /// Greedily lays tokens out line by line at the current size. It returns 1 when the text
        /// cannot fit, int.MaxValue when it needs more than maxLineCount lines, 0 when it fills
        /// exactly the lines the height allows, and -n when n of those lines are left over. newText
        /// receives the wrapped text.
        /// </summary>
        private int AdjustTextInternal(out string newText, TextInfo textInfo, int maxLineCount)
        {
            newText = string.Empty;

            // 현재 크기로 텍스트를 담을 수 없는 경우
            int possibleLines = (int)(this.text.rectTransform.sizeDelta.y / (textInfo.LineHeight + textInfo.Leading));

            // Quick reject by total width; e.g. height 50 with line height 20 and leading 5 gives
            // 2 lines, so at width 100 any text wider than 200 returns 1.
            if (possibleLines * this.text.rectTransform.sizeDelta.x < textInfo.EstimatedTextWidth)
                return 1;

            // i is the index of the current token's first character in the concatenated text, so
            // GetWidth can measure the token.
            int i               = 0;
            int textLineCount   = 0;
            float lineWidth     = 0.0f;

            List<string> wrapWord = this.tokens.ToList();

            // 자동 줄바꿈
            while (wrapWord.Any())
            {
                if (textLineCount > maxLineCount)
                    return int.MaxValue;

                string token = wrapWord.First();
                var tokenLength = textInfo.GetWidth(i, i + token.Length);
                bool lineTokenEnd = token.EndsWith("\n");

                // Each line is tested as a rect centered horizontally, with the block of
                // maxLineCount lines centered vertically; e.g. 2 lines of height 20 and leading 5
                // put the first line's top at 22.5 and the second's at -2.5.
                if (this.ValidateLineRect((maxLineCount * textInfo.LineHeight + (maxLineCount - 1) * textInfo.Leading) * 0.5f - textLineCount * (textInfo.LineHeight + textInfo.Leading), lineWidth + tokenLength, textInfo.LineHeight))
                {
                    // The separator is appended even after the last token; the trim after the loop
                    // removes it.
                    newText += token + textInfo.SpaceCharacter;
                    i += (token.Length);

                    // A token ending in a newline closes the line it is on.
                    if (lineTokenEnd)
                    {
                        textLineCount++;
                        lineWidth = 0.0f;
                    }
                    else
                        lineWidth += (tokenLength + textInfo.SpaceWidth);

                    wrapWord.RemoveAt(0);
                }
                else
                {
                    // The token does not fit on this line, so a hyphen break is tried, measured
                    // without its newline. If nothing can be placed and the line is still empty, 1
                    // is returned, since retrying would never progress.
                    int hyphenPosition = Hyphenate(token.Replace("\n", string.Empty));

                    if (hyphenPosition != -1)
                    {
                        var possibleLineWidth = textInfo.GetWidth(i, i + hyphenPosition);

                        if (this.ValidateLineRect((maxLineCount * textInfo.LineHeight + (maxLineCount - 1) * textInfo.Leading) * 0.5f - textLineCount * (textInfo.LineHeight + textInfo.Leading), lineWidth + possibleLineWidth, textInfo.LineHeight))
                        {
                            // The index advances by the break position only, because the inserted
                            // hyphen and newline are not in the measured text; the remainder stays
                            // first in the list and is retried on the next line.
                            newText += token.Substring(0, hyphenPosition) + "-\n";
                            i += hyphenPosition;

                            wrapWord[0] = token.Substring(hyphenPosition);
                            textLineCount++;
                            lineWidth = 0.0f;
                            continue;
                        }
                    }

                    // 개행을 넣지 못했는데, 지금 줄이 비어있으면 무한 루프를 타므로(공백 줄로 인한)
                    if (StringExtMethod.IsNullOrEmpty(newText) || newText.EndsWith("\n"))
                        return 1;

                    // 연속되는 공백으로 배치가 불가능한 경우
                    newText = newText.Substring(0, newText.Length - 1) + '\n';
                    // The trailing separator was replaced by a newline, and the same token is
                    // retried on the fresh line.
                    textLineCount++;
                    lineWidth = 0.0f;
                }
            }

            // A trailing separator means the last line had no newline; it is removed and that line
            // is counted.
            if (newText.Length > 0 && newText[newText.Length - 1] == textInfo.SpaceCharacter)
            {
                newText = newText.Remove(newText.Length - 1);
                textLineCount++;
            }

            if (textLineCount > maxLineCount)
                return int.MaxValue;

            // possibleLines comes from the height, so 0 means the wrapped text fills the bubble
            // exactly.
            if (textLineCount == possibleLines)
                return 0;

            int resultCount = possibleLines - textLineCount;
            return -resultCount;
        }

        /// <summary>
        /// Returns how many characters come before the first hyphenation break, or -1. It only
        /// tries when a hyphenator exists, the token has no hyphen of its own, and the token starts
        /// with more than 12 ASCII letters. As the token had no hyphen, the first '-' in the result
        /// sits right after those characters.
        /// </summary>
        private int Hyphenate(string token)
        {
            int position = -1;

            // 라틴어 지원, 대쉬, 최소 문자 길이
            if (this.hyphenator != null && token.Contains("-") == false)
            {
                // 영문자가 최소 단어 길이보다 길게 이어질 때만 나눈다.
                var match = Regex.Match(token, @"^[a-zA-Z]+");

                if (match.Success && match.Length > SpeechBubble.MIN_WORD_LENGTH)
                {
                    // 지원 가능한 테이블만 넘겨주고 있기 때문에, 단일 언어 처리만 된 상태.
                    string hyphenatedText = hyphenator.HyphenateText(token);

                    // 하이픈 넣어서 보낸 걸 처리            
                    position = hyphenatedText.IndexOf('-');
                }
            }

            return position;
        }

        /// <summary>
        /// Maps a point in bubble-local space, origin at the center, to a texture pixel and treats
        /// alpha above 0.5 as inside; e.g. Size 200x100 with a 100x50 texture maps (50, 0) to pixel
        /// (75, 25).
        /// </summary>
        private bool IsInbound(Vector2 localPosition)
        {
            var normalX = (localPosition.x / this.Size.x + 0.5f) * this.TextureSize.x;
            var normalY = (localPosition.y / this.Size.y + 0.5f) * this.TextureSize.y;

            return bubbleTexture.GetPixel((int)normalX, (int)normalY).a > 0.5f;
        }

        /// <summary>
        /// True only when all four corners of a rect centered on x = 0 and hanging down from
        /// rectTop lie inside the bubble shape.
        /// </summary>
        private bool ValidateLineRect(float rectTop, float rectWidth, float rectHeight)
        {
            Vector2[] corners =
            {
                new Vector2(-rectWidth / 2.0f, rectTop),
                new Vector2(-rectWidth / 2.0f, rectTop - rectHeight),
                new Vector2(rectWidth / 2.0f, rectTop),
                new Vector2(rectWidth / 2.0f, rectTop - rectHeight)
            };

            foreach (var corner in corners)
            {
                if (this.IsInbound(corner) == false)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Aims the tail at the target, slides it outward along that direction while its base stays
        /// inside the bubble, then trims it so it stops at the target. Direction and distance come
        /// from screen positions.
        /// </summary>
        private void InitializeTail(Vector3 targetPosition)
        {
            // 캐릭터 머리 위치를 말풍선 기준으로 재배치
            this.tailImage.rectTransform.localRotation = Quaternion.identity;
            // Reset first so the tail's screen position is measured from its neutral placement,
            // not from an earlier call.
            this.tailImage.rectTransform.anchoredPosition = Vector2.zero;

            var canvasHeadPosition = (Vector2)CameraTool.WorldToScreenPointAndResolveIfReversed(MainCamera, targetPosition);
            var canvasTailPosition = (Vector2)CameraTool.WorldToScreenPointAndResolveIfReversed(MainCamera, this.tailImage.rectTransform.position);

            var canvasTailToHeadOffset = canvasHeadPosition - canvasTailPosition;

            var canvasDistance = canvasTailToHeadOffset.magnitude;
            var canvasTailDirection = (Vector3)canvasTailToHeadOffset.normalized;

            // When the target projects onto the tail's own position there is no direction, so the
            // tail is hidden.
            if (canvasTailDirection == Vector3.zero)
            {
                this.tailImage.SetActive(false);
                return;
            }
            else
                this.tailImage.SetActive(true);

            this.tailImage.SetNativeSize();
            // Turns the sprite's downward axis to point at the target.
            this.tailImage.rectTransform.localRotation = Quaternion.FromToRotation(-Vector3.up, canvasTailDirection);

            // 꼬리 위치 보정
            var tailCorners = new Vector3[4];
            this.tailImage.rectTransform.GetWorldCorners(tailCorners);

            // 보정(24-11-21)
            // Pivot Position을 기준으로 TargetPosition에서 더 가까워질때마다, 1/6 간격으로 꼬리 길이를 최대한으로 사용하게 해준다.
            // GetWorldCorners는 3D 상의 Coners이므로 localPosition으로 변경하여 계산.
            tailCorners[1] = this.transform.InverseTransformPoint(tailCorners[1]);
            // GetWorldCorners gives bottom-left, top-left, top-right, bottom-right; corners 1 and
            // 2 form the edge opposite the pointing end and are moved into bubble-local space for
            // IsInbound.
            tailCorners[2] = this.transform.InverseTransformPoint(tailCorners[2]);

            float TAIL_LENGTH = tailImage.sprite.rect.height;
            var offsetStep = TAIL_LENGTH / 6.0f;
            int tailOffsetStepCount = 0;

            // 무한 루프를 방지하기 위해 대각선 길이로 최대 회수 제한.
            float MAX_OFFSET_STEP_COUNT = Size.magnitude / 2.0f;

            // Steps of a sixth of the tail length continue while both base corners, one step
            // further out, stay inside; e.g. a 60 high sprite steps by 10. The loop stops once the
            // offset passes half the bubble's diagonal.
            while (IsInbound(tailCorners[1] + canvasTailDirection * offsetStep * (tailOffsetStepCount + 1)) == true &&
                   IsInbound(tailCorners[2] + canvasTailDirection * offsetStep * (tailOffsetStepCount + 1)) == true)
            {
                tailOffsetStepCount++;

                if (offsetStep * tailOffsetStepCount > MAX_OFFSET_STEP_COUNT)
                {
                    Debug.LogError("무한 루프 감지: 말풍선 꼬리를 초기화 할 수 없습니다.");
                    break;
                }
            }

            var suggestTailOffset = offsetStep * tailOffsetStepCount;  
            var estimatedLength = suggestTailOffset + TAIL_LENGTH;

            // 꼬리 길이가 대상까지의 거리보다 긴 경우 잘라낸다.
            if (canvasDistance < estimatedLength)
            {
                // If the tail would reach past the target it is pulled back and filled only
                // partly; e.g. length 60, offset 30 and distance 50 give offset -10 and a fill of
                // 50/60.
                suggestTailOffset -= estimatedLength - canvasDistance;
                tailImage.fillAmount = (TAIL_LENGTH + suggestTailOffset) / TAIL_LENGTH;
            }

            // 오프셋 기준 1이 아니라 피벗 기준 1
            var tailSetOffsetCorrection = TAIL_LENGTH * (1.0f - tailImage.rectTransform.pivot.y);
            // The pivot correction subtracts length times one minus pivot y; with pivot y 0.5 and
            // length 60 the tail is pulled back by 30.
            tailImage.rectTransform.anchoredPosition = canvasTailDirection * (suggestTailOffset - tailSetOffsetCorrection);
        }

        /// <summary>
        /// Does nothing when no TextAnimation has been added yet.
        /// </summary>
        public void CompleteTextAnimation()
        {
            TextAnimation textAnimation = this.text.GetComponent<TextAnimation>();
            if (textAnimation != null)
                textAnimation.Complete();
        }

        /// <summary>
        /// Scales the bubble up and plays the text animation while holding two cutscene locks under
        /// one key, each freed by one of the two completions. onComplete runs when the text
        /// animation ends. Duration is divided by the cutscene time scale.
        /// </summary>
        public void PlayAppearance(bool hasSound = true, Action onComplete = null)
        {
            var scaleDuration   = CutsceneDataRepository.PresentationData.SpeechBubbleScaleDuration;
            scaleDuration /= CutsceneController.TimeScale;
            var scaleUpEase     = CutsceneDataRepository.PresentationData.SpeechBubbleScaleUpEase;

            CutsceneController.Lock("SpeechBubble.PlayAppearance");
            {
                this.transform.localScale = new Vector3(0, 0, 1);

                var tween = this.transform.DOScale(1.0f, scaleDuration);
                tween.SetEase(scaleUpEase);
                tween.OnComplete(() =>
                {
                    CutsceneController.Free("SpeechBubble.PlayAppearance");
                });

                ActiveTweenPool.Instance.Add(this.transform.GetHashCode(), tween);
            }

            CutsceneController.Lock("SpeechBubble.PlayAppearance");
            {
                TextAnimation animation = text.GetOrAddComponent<TextAnimation>();
                animation.Play(() =>
                {
                    CutsceneController.Free("SpeechBubble.PlayAppearance");

                    if (onComplete != null)
                        onComplete();
                });
            }

            if (hasSound)
            {
                SoundModule.PlaySoundGroup("UI_Dialogue");
            }
        }

        /// <summary>
        /// Same appearance without locks, time scaling or a completion callback.
        /// </summary>
        public void PlayAppearanceWithoutLockCutsceneController(bool hasSound = true)
        {
            var scaleDuration   = CutsceneDataRepository.PresentationData.SpeechBubbleScaleDuration;
            var scaleUpEase     = CutsceneDataRepository.PresentationData.SpeechBubbleScaleUpEase;

            {
                this.transform.localScale = new Vector3(0, 0, 1);

                var tween = this.transform.DOScale(1.0f, scaleDuration);
                tween.SetEase(scaleUpEase);

                ActiveTweenPool.Instance.Add(this.transform.GetHashCode(), tween);
            }

            {
                TextAnimation animation = text.GetOrAddComponent<TextAnimation>();
                animation.Play();
            }

            if (hasSound)
            {
                SoundModule.PlaySoundGroup("UI_Dialogue");
            }
        }

        /// <summary>
        /// Scales down from full size under a cutscene lock; on completion it frees the lock,
        /// destroys the object if asked, then calls onComplete. Unity defers Destroy to the end of
        /// the frame, so the callback still runs.
        /// </summary>
        public Tween PlayDisappearance(bool isAutoDestroy = true, Action onComplete = null)
        {
            var scaleDuration   = CutsceneDataRepository.PresentationData.SpeechBubbleScaleDuration;
            scaleDuration /= CutsceneController.TimeScale;
            var scaleDownEase   = CutsceneDataRepository.PresentationData.SpeechBubbleScaleDownEase;

            CutsceneController.Lock("SpeechBubble.PlayDisappearance");
            {
                this.transform.localScale = new Vector3(1.0f, 1.0f, 1);

                var tween = this.transform.DOScale(new Vector3(0, 0, 1), scaleDuration);
                tween.SetEase(scaleDownEase);
                tween.OnComplete(() =>
                {
                    CutsceneController.Free("SpeechBubble.PlayDisappearance");

                    if (isAutoDestroy)
                        Destroy(this.gameObject);

                    if (onComplete != null)
                        onComplete();
                });

                ActiveTweenPool.Instance.Add(this.transform.GetHashCode(), tween);

                return tween;
            }
        }

        /// <summary>
        /// Disappearance without a lock or time scaling; destroy and callback run in the same
        /// order.
        /// </summary>
        public Tween PlayDisappearanceWithoutLockCutsceneController(bool isAutoDestroy = true, Action onComplete = null)
        {
            var scaleDuration = CutsceneDataRepository.PresentationData.SpeechBubbleScaleDuration;
            var scaleDownEase = CutsceneDataRepository.PresentationData.SpeechBubbleScaleDownEase;

            {
                this.transform.localScale = new Vector3(1.0f, 1.0f, 1);

                var tween = this.transform.DOScale(new Vector3(0, 0, 1), scaleDuration);
                tween.SetEase(scaleDownEase);
                tween.OnComplete(() =>
                {
                    if (isAutoDestroy)
                        Destroy(this.gameObject);

                    if (onComplete != null)
                        onComplete();
                });

                ActiveTweenPool.Instance.Add(this.transform.GetHashCode(), tween);
                return tween;
            }
        }

        /// <summary>
        /// Adds a TextAnimation if missing before skipping it.
        /// </summary>
        public void SkipTextAnimation()
        {
            TextAnimation animation = this.text.GetOrAddComponent<TextAnimation>();
            animation.Skip();
        }

        /// <summary>
        /// Pops in and starts the text; when holdDuration is zero or more it then waits and pops
        /// out, destroying the bubble. A negative hold leaves the bubble shown. Not scaled by
        /// cutscene time and takes no lock.
        /// </summary>
        public void PlayPop(float holdDuration)
        {
            SoundModule.PlaySoundGroup("UI_Dialogue");

            var scaleDuration   = CutsceneDataRepository.PresentationData.SpeechBubbleScaleDuration;
            var scaleUpEase     = CutsceneDataRepository.PresentationData.SpeechBubbleScaleUpEase;
            var scaleDownEase   = CutsceneDataRepository.PresentationData.SpeechBubbleScaleDownEase;
            Sequence sequence   = DOTween.Sequence();

            {
                // PopIn
                this.transform.localScale = Vector3.zero;

                var tween = this.transform.DOScale(Vector3.one, scaleDuration);
                tween.SetEase(scaleUpEase);
                sequence.Append(tween);
            }

            {
                // 글자 출력
                TextAnimation textAnimation = this.text.GetOrAddComponent<TextAnimation>();
                textAnimation.Play();
            }

            if (holdDuration >= 0.0f)
            {
                // Hold
                sequence.AppendIntervalFix(holdDuration);

                // PopOff
                var tween = this.transform.DOScale(Vector3.zero, scaleDuration);
                tween.SetEase(scaleDownEase);
                tween.OnComplete(() =>
                {
                    Destroy(this.gameObject);
                });
                sequence.Append(tween);
            }

            // Registered so OnDestroy kills the whole sequence.
            ActiveTweenPool.Instance.Add(this.transform.GetHashCode(), sequence);
        }

        /// <summary>
        /// Places a bubble on the canvas beside the speaker's face, found from card view data: face
        /// position scaled by character scale, plus character offset, plus the speaker's rect
        /// center when it has one.
        /// </summary>
        public static SpeechBubble PopInstant(Canvas canvas, EvtaRel.Data.CardViewType cardViewType, string cardName, string speech, Transform speakerTransform, float duration = -1)
        {
            var bubblePrefab = BundleResources.Load<SpeechBubble>("Prefabs/Cutscene/SpeechBubble");

            // The name "Me" is replaced by the player's avatar name before the data lookups.
            if (cardName == "Me")
            {
                // 내부에서 커스텀
                AssetBundle.AssetBundleManager.FindPlayerAvatarName(ref cardName);
            }

            var cardViewData = CardDataRepository.FindCardViewData(cardName, cardViewType);
            var characterOffset = cardViewData.CharacterOffset.ToVector2();
            var characterScale = cardViewData.CharacterScale.ToVector2();

            var faceData = CardDataRepository.FindCardViewFaceData(cardName);
            var facePosition = faceData.FacePosition.ToVector2();

            var faceAreaOffset = Vector2.Scale(facePosition, characterScale) + characterOffset;

            var speakerRectTransform = speakerTransform.GetComponent<RectTransform>();

            if (speakerRectTransform != null)
                faceAreaOffset += speakerRectTransform.rect.center;

            var faceLocalPosition = speakerTransform.TransformPoint(faceAreaOffset);
            var canvasFacePosition = canvas.GetCanvasPosition(faceLocalPosition);

            // "[타입 표시자][홀딩 타임]대사" 형태로 Parsing.
            SpeechBubbleType type;
            float holdDuration;

            SpeechBubble.ParseAndTrimOption(ref speech, out type, out holdDuration);

            // A positive duration overrides any hold parsed from the speech; the default -1 keeps
            // the parsed hold.
            if (duration > 0.0f)
                holdDuration = duration;

            // 대화창 위치
            var canvasBubblePositionOffset = PresentationDataRepository.Data.Common.SpeechBubbleOffset;
            // Pushes the bubble from the face toward the canvas center; e.g. a face at (120, -80)
            // gives direction (-1, 1), scaled by the configured offset.
            var canvasBubbleDirection = -new Vector2(Mathf.Sign(canvasFacePosition.x), Mathf.Sign(canvasFacePosition.y));

            var bubble = Instantiate(bubblePrefab, canvas.transform);
            bubble.transform.localPosition = canvasFacePosition + Vector3.Scale(canvasBubbleDirection, canvasBubblePositionOffset);
            bubble.transform.localRotation = Quaternion.identity;
            bubble.transform.localScale = Vector3.one;

            // The face point in world space is the tail's target.
            bubble.Initialize(type, cardName, speech, faceLocalPosition, 0.02f);
            bubble.PlayPop(holdDuration);

            return bubble;
        }

        /// <summary>
        /// Places a bubble under parent, offset toward the screen center relative to the speaker's
        /// face; without a card view the parent's position serves as the face and no speaker name
        /// is used.
        /// </summary>
        public static SpeechBubble PopInstant(Transform parent, CardView cardView, string speech, Vector2 additionalOffset)
        {
            var bubblePrefab = BundleResources.Load<SpeechBubble>("Prefabs/Cutscene/SpeechBubble");
            Vector3 facePosition = parent.position;

            string cardName = null;
            if (cardView != null)
            {
                cardName = cardView.GetCardInfo().CardName;
                facePosition = cardView.GetFaceWorldPosition();
            }

            var camera = Camera.main;
            if (camera == null)
                camera = Camera.allCameras[0];

            var viewportFacePosition = camera.WorldToViewportPoint(facePosition);
            // Shifting by 0.5 puts the viewport center at zero, so the signs below give the face's
            // quadrant.
            viewportFacePosition -= new Vector3(0.5f, 0.5f);

            // "[타입 표시자][홀딩 타임]대사" 형태로 Parsing.
            SpeechBubbleType type;
            float holdDuration;

            SpeechBubble.ParseAndTrimOption(ref speech, out type, out holdDuration);

            // 대화창 위치
            var canvasBubblePositionOffset = PresentationDataRepository.Data.Common.SpeechBubbleOffset;
            var canvasBubbleDirection = -new Vector2(Mathf.Sign(viewportFacePosition.x), Mathf.Sign(viewportFacePosition.y));

            var bubble = Instantiate(bubblePrefab, parent);
            bubble.transform.localPosition = Vector2.Scale(canvasBubbleDirection, canvasBubblePositionOffset);
            bubble.transform.localRotation = Quaternion.identity;
            bubble.transform.localScale = Vector3.one;

            // The tail is aimed before additionalOffset is applied below, so it is computed from
            // the unshifted position; the hold comes only from the speech here.
            bubble.Initialize(type, cardName, speech, facePosition, 0.02f);
            bubble.PlayPop(holdDuration);

            // 추가 오프셋 적용
            bubble.transform.localPosition += new Vector3(additionalOffset.x, additionalOffset.y);
            return bubble;
        }

        /// <summary>
        /// Reads an optional bracketed option list and removes everything up to the first ']'.
        /// Defaults are Auto and 2 seconds.
        /// </summary>
        public static void ParseAndTrimOption(ref string speech, out SpeechBubbleType type, out float holdDuration)
        {
            type = SpeechBubbleType.Auto;
            holdDuration = 2.0f;

            // 홀딩 태그 처리
            int holdTagIndex    = speech.IndexOf('[') + 1;
            int holdTagEndIndex = speech.IndexOf(']');

            // Requires a '[' that comes before the first ']'.
            if (holdTagIndex < holdTagEndIndex && holdTagIndex > 0)
            {
                string holdTag = speech.Substring(holdTagIndex, holdTagEndIndex - holdTagIndex);
                // Options are separated by any punctuation mark, and later ones overwrite earlier
                // ones; e.g. "[Shout,3]Hi" gives Shout, 3 seconds and "Hi", while "[3,Shout]Hi"
                // gives Shout with the hold reset to 2.
                var holdTags = holdTag.Split(PUNCTUATION_MARKS, StringSplitOptions.RemoveEmptyEntries);

                foreach (var tag in holdTags)
                {
                    // Hold기본값 2초
                    if (float.TryParse(tag, out holdDuration) == false)
                    {
                        // TryParse leaves 0 on failure, so the default is restored before the
                        // option is read as a type name.
                        holdDuration = 2.0f;

                        // float가 아니라면 type을 정해준다.
                        type = tag.Parse<SpeechBubbleType>(false);
                    }
                }

                // Any text before the '[' is dropped along with the tag.
                speech = speech.Substring(holdTagEndIndex + 1);
            }
        }
        #endregion
    }
}
