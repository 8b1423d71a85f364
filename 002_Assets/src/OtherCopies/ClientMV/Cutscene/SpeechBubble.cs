/*
 * Builds and animates a comic speech bubble on a UI canvas: it fits text inside the opaque area of
 * a bubble sprite, aims a tail at a target and scales the bubble in and out. The Initialize
 * overloads can force a bubble type from the speaker name. They then run InitializeType to
 * activate one bubble variant and take its tail, InitializeText to set the text, tokenize it and
 * search for a bubble size and font size that fit (through AdjustText, AdjustTextInternal,
 * ValidateLineRect and IsInbound), and InitializeTail to place the tail. These steps share tokens,
 * hyphenator, tailImage and the Size property, and they rely on Awake having cached bubbleTexture
 * first. The Play methods register their tweens in ActiveTweenPool under the transform's hash, and
 * OnDestroy kills them by that key. The static PopInstant factories create, position, initialize
 * and pop a bubble from a speech string that may carry a "[type duration]" prefix.
 */
using ClientMV.AssetBundle;
using EvtaRel.Data;
using ClientMV.CommonTools;
using static ClientMV.Data.DB;
using ClientMV.Localization;
using ClientMV.Sound;
using ClientMV.UI;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using NHyphenator;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Cutscene
{
    public partial class SpeechBubble : MonoBehaviour
    {
        #region Resources

        /// <summary>
        /// All size limits come from the bubble texture's pixel size. For example, a 200x100
        /// texture gives MaxSize 400x200, MinSize 100x50 and a growth step DeltaSize of 20x10.
        /// </summary>
        private Vector2 TextureSize { get { return new Vector2(bubbleTexture.width, bubbleTexture.height); } }
        private Vector2 MaxSize { get { return TextureSize * 2f; } }
        private Vector2 MinSize { get { return TextureSize * 0.5f; } }
        private Vector2 DeltaSize { get { return TextureSize * 0.1f; } }
        /// <summary>
        /// The setter resizes the background and the text rect together. AdjustTextInternal
        /// measures lines from the text rect and IsInbound maps points through Size, so both must
        /// stay the same for the fit tests to agree.
        /// </summary>
        private Vector2 Size { get { return backgroundTransform.sizeDelta; } set { backgroundTransform.sizeDelta = value; text.rectTransform.sizeDelta = value; } }

        /// <summary>
        /// Falls back to the first entry of Camera.allCameras when CameraEx.main is null.
        /// </summary>
        private Camera MainCamera { get { return IxmeZa.CameraEx.main != null ? IxmeZa.CameraEx.main : Camera.allCameras[0]; } }

        public bool TextRaycastTarget { get { return text.raycastTarget; } set { text.raycastTarget = value; } }

        private partial class TextInfo
        {
            public float EstimatedTextWidth { get; private set; }
            public float SpaceWidth { get; private set; }
            public float LineHeight { get; private set; }
            public float Leading { get; private set; }
            public char SpaceCharacter { get; private set; }

            /// <summary>
            /// Measures font metrics with the Text component's current font settings. Laying out "
            /// \n " gives the width of the first space, and the first line gives the height and
            /// leading. Languages without word spacing use a zero-width space with width 0 as the
            /// separator, to match Tokenize. The concatenated tokens, with no separators, are then
            /// laid out once, and each character's width is stored so that GetWidth can sum any
            /// token's range by its offset in that concatenation. The scaleFactor is fixed at 1, so
            /// the divisions leave the values unchanged.
            /// </summary>
            public TextInfo(Language language, Text text_, string characters)
            {
                if (text_.font == null)
                {
                    throw new ArgumentException("SpeechBubble.TextInfo: Font is null", nameof(text_));
                }

                var scaleFactor = 1f;
                var generator = new TextGenerator();
                generator.Populate(" \n ", text_.GetGenerationSettings(Vector2.zero));
                this.SpaceWidth = generator.characters[0].charWidth / scaleFactor;
                this.LineHeight = generator.lines[0].height / scaleFactor;
                this.Leading = generator.lines[0].leading / scaleFactor;
                this.SpaceCharacter = ' ';
                if (!language.IsWordSpacingLanguage())
                {
                    this.SpaceWidth = 0;
                    this.SpaceCharacter = '\u200B';
                }

                generator.Invalidate();
                generator.Populate(characters, text_.GetGenerationSettings(Vector2.zero));
                this.characterWidths = new float[generator.characters.Count];
                this.EstimatedTextWidth = 0f;
                for (var i = 0; i < generator.characters.Count; i++)
                {
                    var width = generator.characters[i].charWidth / scaleFactor;
                    this.characterWidths[i] = width;
                    this.EstimatedTextWidth += width;
                }
            }

            /// <summary>
            /// Sums the widths over the half-open range from begin to end. For example, a
            /// 5-character token starting at offset 3 sums entries 3 to 7. Callers pass offsets
            /// into the concatenated token string that TextInfo was built from.
            /// </summary>
            public float GetWidth(int begin, int end)
            {
                var result = 0f;
                for (var i = begin; i < end; i++)
                {
                    result += this.characterWidths[i];
                }
                return result;
            }
        }

        public partial struct FontSetting
        {
            /// <summary>
            /// Only English and Korean have their own entries.
            /// </summary>
            private static readonly EnumDictionary<Language, FontSetting> TEMPLATES = new EnumDictionary<Language, FontSetting>()
            {
                { Language.English, new FontSetting() { FontEnum = FontEnum.AnimeAce2, FontStyle = FontStyle.Normal, FontSize = 16, LineSpacing = 1f } },
                { Language.Korean, new FontSetting() { FontEnum = FontEnum.Default, FontStyle = FontStyle.Italic, FontSize = 18, LineSpacing = 0.75f } },
            };

            public static FontSetting GetTemplate(Language language)
            {
                // Any other language falls back to the Korean font setting.
                return TEMPLATES.ContainsKey(language) ? TEMPLATES[language] : TEMPLATES[Language.Korean];
            }
        }

        /// <summary>
        /// Characters that separate tokens. '\n' is not in this set, so a newline stays attached to
        /// its token, and AdjustTextInternal relies on that to force line breaks.
        /// </summary>
        private static readonly char[] DELIMITERS = new char[] { ' ', '\r', '\u00A0', '\u3000', '\u200B' };
        /// <summary>
        /// For languages without word spacing, Tokenize cuts tokens right after these full-width
        /// and ASCII punctuation marks.
        /// </summary>
        private static readonly char[] PUNCTUATION_MARKS = new char[] { '，', '．', '？', '！', '、', '。', '・', ',', '.', '?', '!' };
        /// <summary>
        /// Split will not place a cut directly after a digit or one of these marks, so runs such as
        /// "10-20" or "3x" stay in one piece.
        /// </summary>
        private static readonly char[] CONTINUOUS_MARKS = new char[] { '-', '+', 'x', 'X', '/' };

        #endregion Resources

        #region Awake, OnDestroy

        /// <summary>
        /// Caches the sprite texture of Background/Bound. Every size calculation and every alpha
        /// test in IsInbound reads this texture, so Awake must run before any Initialize call.
        /// Unity's GetPixel needs the texture to be readable.
        /// </summary>
        private void Awake()
        {
            GameSystem.RegisterObject(this);

            var background = this.transform.FindChildByPath<Image>("Background/Bound");
            bubbleTexture = background.sprite.texture;
            this.gameObject.GetOrAddComponent<Animator>().runtimeAnimatorController = null;
        }

        private void OnDestroy()
        {
            // Uses the same key as the Play methods, so any scale tween still running on this
            // bubble is killed along with it.
            var id = this.transform.GetHashCode();
            ActiveTweenPool.Instance.Kill(id);
            // The unregister call is skipped when GameSystem is no longer initialized.
            if (GameSystem.IsInitialized)
            {
                GameSystem.UnregisterObject(this);
            }
        }

        #endregion Awake, OnDestroy

        #region Initialize

        /// <param name="speakerName">
        /// Card object name
        /// </param>
        public void Initialize(SpeechBubbleType? type, string speakerName, string text_, 
            GameObject target_, float durationPerCharacter = 0.02f)
        {
            // With a target, the tail points at the target's world position. Without one, the
            // no-tail overload runs, and the speaker override has to be applied here because that
            // overload does not take a speaker name.
            if (target_ != null)
            {
                Initialize(type, speakerName, text_, target_.transform.position, durationPerCharacter);
            }
            else
            {
                ForceChangeTypeBySpeaker(ref type, speakerName);
                Initialize(type, text_, durationPerCharacter);
            }            
        }

        public void Initialize(SpeechBubbleType? type, string speakerName, string text_, Vector3 targetPosition, float durationPerCharacter = 0.02f)
        {
            ForceChangeTypeBySpeaker(ref type, speakerName);
            Initialize(type, text_, targetPosition, durationPerCharacter);
        }

        /// <param name="targetPosition">
        /// This should be set different depending on context, because it should be 2D position on canvas.
        /// In many cases, 2D position can be calculated with Camera.main.WorldToScreenPoint(targetPosition).
        /// (2D: Scene VFX, 3D: UI object)
        /// </param>
        public void Initialize(SpeechBubbleType? type, string text_, Vector3 targetPosition, float durationPerCharacter = 0.02f)
        {
            // A null text reuses whatever the Text component already shows. The order matters:
            // InitializeTail reads the tailImage chosen by InitializeType and the Size settled by
            // InitializeText.
            text_ = text_ ?? text.text;
            this.InitializeType(type, text_);
            this.InitializeText(type, text_, durationPerCharacter);
            this.InitializeTail(targetPosition);
        }

        public void Initialize(SpeechBubbleType? type, string text_, float durationPerCharacter = 0.02f)
        {
            text_ = text_ ?? text.text;
            this.InitializeType(type, text_);
            this.InitializeText(type, text_, durationPerCharacter);

            // With no target position, the tail chosen by InitializeType is hidden.
            tailImage.SetActive(false);
        }

        public void Initialize(SpeechBubbleType? type, string speakerName, string text_, float durationPerCharacter = 0.02f)
        {
            ForceChangeTypeBySpeaker(ref type, speakerName);
            Initialize(type, text_, durationPerCharacter);
        }

        //speakerName의 Bubble Type을 강제로 변경한다.
        private void ForceChangeTypeBySpeaker(ref SpeechBubbleType? type, string speakerName)
        {
            // These speaker names switch the bubble to Machine, which InitializeText draws in dark
            // red instead of black.
            if (speakerName == "IronManModel38TonyStark" || speakerName == "IronManBlackAndGoldArmorTonyStark" 
                || speakerName == "IronManModel25TonyStark" || speakerName == "HulkbusterArmor" )
            {
                type = SpeechBubbleType.Machine;
            }
        }

        /// <summary>
        /// Every variant child is deactivated. The tail of whichever child was active is remembered
        /// first, so a null type keeps the previous tail and leaves no variant active. A non-null
        /// type is looked up as a child named exactly after the enum value, so each type used needs
        /// a matching child.
        /// </summary>
        private void InitializeType(SpeechBubbleType? type, string text_)
        {
            for (var i = 0; i < backgroundTransform.childCount; i++)
            {
                var child = backgroundTransform.GetChild(i);
                if (child.gameObject.activeSelf)
                {
                    var tail = child.FindChildByName<Image>("Tail");
                    if (tail != null)
                    {
                        tailImage = tail;
                    }
                }

                child.SetActive(false);
            }

            if (type != null)
            {
                if (type == SpeechBubbleType.Auto)
                {
                    // Auto becomes Shout when the text ends in an ASCII or full-width exclamation
                    // mark. For example, "Stop!" gives Shout, while "Stop" or an empty string
                    // gives Talk.
                    if (text_.Length > 0 && "!！".IndexOf(text_[text_.Length - 1]) != -1)
                    {
                        type = SpeechBubbleType.Shout;
                    }
                    else
                    {
                        type = SpeechBubbleType.Talk;
                    }
                }

                var child = backgroundTransform.Find(type.ToString());
                child.gameObject.SetActive(true);
                tailImage = child.FindChildByName<Image>("Tail");
            }
        }

        /// <summary>
        /// Sets the localized text, color, font template and per-character animation speed. It then
        /// tokenizes text.text, meaning the string after Fix, not the raw argument, and fits that
        /// text into the bubble.
        /// </summary>
        private void InitializeText(SpeechBubbleType? type, string text_, float durationPerCharacter = 0.02f)
        {
            var language = LocalizationDataRepository.TargetLanguage;

            text.CheckDefaultFont().text = text_.Fix(FontPurpose.Comics, language);

            if (type != null && type.Value == SpeechBubbleType.Machine)
            {
                text.color = new Color32(0x77, 0x08, 0x18, 0xFF);
            }
            else
            {
                text.color = Color.black;
            }

            var setting = FontSetting.GetTemplate(language);
            text.SetText(language, setting.FontEnum, setting.FontStyle, setting.FontSize, setting.LineSpacing);
            text.GetOrAddComponent<TextAnimation>().SetDurationPerCharacter(durationPerCharacter);

            // Adjust

            this.tokens = Tokenize(text.text);
            // Text made only of delimiters gives no tokens. The bubble takes its minimum size with
            // empty text, and no hyphenator is built and no fitting is done.
            if (this.tokens.Length == 0)
            {
                Size = MinSize;
                text.CheckDefaultFont().text = "";
                return;
            }

            if (ResourceHyphenatePatternsLoader.IsSupport(language))
            {
                // A hyphenator is created only for languages with pattern resources. It keeps at
                // least MIN_WORD_LENGTH letters before a break and 4 after it.
                this.hyphenator = new Hyphenator(new ResourceHyphenatePatternsLoader(language), "-", leftmin: MIN_WORD_LENGTH, rightmin: 4);
            }

            this.AdjustText();
            // The shrinking steps in AdjustText can leave Size below MinSize, so this clamps it
            // back up.
            Size = Vector2.Max(Size, MinSize);
        }

        /// <summary>
        /// Cuts str into pieces from its end, each piece desiredLength characters long, while at
        /// least twice that length remains. The front remainder is therefore between desiredLength
        /// and twice that length minus one. The stack yields the pieces in their original order.
        /// For example, "abcdefghij" with length 4 gives "ghij" first, stops at "abcdef" (6 &lt;
        /// 8), and yields "abcdef" then "ghij".
        /// </summary>
        private IEnumerable<string> Split(string str, int desiredLength)
        {
            var oddTokens = new Stack<string>();
            while (str.Length >= desiredLength * 2)
            {
                var index = str.Length - desiredLength;
                // Moves the cut point left past digits and continuous marks so a number is not
                // split. The index - 1 > 0 check keeps at least one character in front of the cut.
                while (index - 1 > 0 && (char.IsNumber(str[index - 1]) || Array.IndexOf(CONTINUOUS_MARKS, str[index - 1]) != -1))
                {
                    --index;
                }
                oddTokens.Push(str.Substring(index));
                str = str.Remove(index);
            }
            oddTokens.Push(str);

            while (oddTokens.Count > 0)
            {
                yield return oddTokens.Pop();
            }
        }

        /// <summary>
        /// Separate a given string, text_, into many token words and return them.
        /// </summary>
        private string[] Tokenize(string text_)
        {
            // complex rule
            text_ = text_.Replace("\n", "\n\u200B");

            // Each newline was followed by U+200B, which is a delimiter, so every '\n' ends up at
            // the end of the token before it. RemoveEmptyEntries drops the empty pieces between
            // adjacent delimiters.
            var tokens = text_.Split(DELIMITERS, StringSplitOptions.RemoveEmptyEntries);

            // Without word spacing, whitespace alone gives overly long tokens, so each one is also
            // cut after punctuation and then into short chunks by Split.
            if (!LocalizationDataRepository.TargetLanguage.IsWordSpacingLanguage())
            {
                var complexTokens = new List<string>(tokens.Length);
                for (var i = 0; i < tokens.Length; i++)
                {
                    int length = 4;
                    var token = tokens[i];
                    int index = token.IndexOfAny(PUNCTUATION_MARKS);
                    while (index != -1)
                    {
                        // Once punctuation is found, pieces use length 3 plus one for each extra
                        // consecutive mark, and this length is not reset for the rest of the
                        // token. For example, "abcde。fgh" becomes "abc", "de。" and then "fgh",
                        // which is split with length 3.
                        length = 3;
                        while (index + 1 < token.Length && Array.IndexOf(PUNCTUATION_MARKS, token[index + 1]) != -1)
                        {
                            ++index;
                            ++length;
                        }
                        complexTokens.AddRange(Split(token.Substring(0, index + 1), length));
                        token = token.Substring(index + 1);
                        index = token.IndexOfAny(PUNCTUATION_MARKS);
                    }
                    complexTokens.AddRange(Split(token, length));
                }

                // A token that ends in punctuation leaves an empty remainder, and this removes it.
                complexTokens.RemoveAll(token => token.IsNullOrEmpty());
                return complexTokens.ToArray();
            }

            return tokens;
        }

        /// <summary>
        /// Searches for a bubble size, and failing that a smaller font size, at which the tokens
        /// wrap to exactly fill the text rect's height. For each font size it rebuilds TextInfo,
        /// because widths change with fontSize. It then tries MinSize with a single line and grows
        /// Size by DeltaSize until the width reaches MaxSize.x. After that it lowers fontSize by
        /// one and repeats while fontSize stays above MIN_FONT_SIZE.
        /// </summary>
        private void AdjustText()
        {
            var language = LocalizationDataRepository.TargetLanguage;
            var characters = string.Concat(this.tokens);

            do
            {
                var textInfo = new TextInfo(language, this.text, characters);

                Size = MinSize;
                string newText;
                // At MinSize with maxLineCount 1, a result of zero or less means the text fits on
                // one line. Only this path trims the text.
                if (this.AdjustTextInternal(out newText, textInfo, 1) <= 0) // default font size success
                {
                    this.text.CheckDefaultFont().text = newText.Trim();
                    break;
                }

                var deltaSize = DeltaSize;
                var previousSize = Size;
                var previousText = text.text;
                var maxLineCountDelta = 1;
                do
                {
                    Size += deltaSize;
                    var code = this.AdjustTextInternal(out newText, textInfo, maxLineCountDelta);
                    // The text needed more lines than allowed. The step is undone and one more
                    // line is allowed, so the next pass re-adds the same step with a taller line
                    // block.
                    if (code == int.MaxValue) // fail
                    {
                        this.Size -= deltaSize;
                        ++maxLineCountDelta;
                    }
                    else
                    {
                        maxLineCountDelta = 1;
                        if (code == 0) // success
                        {
                            this.text.CheckDefaultFont().text = newText;
                            return;
                        }
                        else if (code < 0)
                        {
                            // Fewer lines than the box holds means the bubble is too large. This
                            // size and text are kept as a fallback, and the search switches to a
                            // smaller step whose x part is minus a fifth of DeltaSize.x.
                            previousSize = Size;
                            previousText = newText;
                            deltaSize = -new Vector2(DeltaSize.x * 0.2f, deltaSize.y * 0.1f);
                        }
                        else if (deltaSize.x < 0 || deltaSize.y < 0)
                        {
                            // Once shrinking has made the text too tall again, the last size that
                            // had spare height is restored.
                            Size = previousSize;
                            this.text.CheckDefaultFont().text = previousText;
                            return;
                        }                        
                    }
                }
                while (Size.x < MaxSize.x);
                // If the width reaches MaxSize.x without an exact fit, the search starts over at
                // one font size smaller.
                text.fontSize = text.fontSize - 1; // decrease font size
            }
            while (text.fontSize > MIN_FONT_SIZE);
        }

        /// <summary>
        /// Adjust text to fit the size of this speech bubble.
        /// </summary>
        /// <returns>
        /// 0: success, > 0: need more height, < 0: need less height
        /// </returns>
        private int AdjustTextInternal(out string newText, TextInfo textInfo, int maxLineCount)
        {
            newText = "";
            // baseLineCount is the number of lines the text rect's height holds. For example,
            // height 100, line height 18 and leading 2 give 5 lines. If that many lines at the
            // current width cannot hold the total estimated width (5 lines x 150 = 750 < 800), the
            // text cannot fit, and this returns 1 without wrapping.
            var baseLineCount = (int)(text.rectTransform.sizeDelta.y / (textInfo.LineHeight + textInfo.Leading));
            if (baseLineCount * text.rectTransform.sizeDelta.x < textInfo.EstimatedTextWidth)
            {
                return 1;
            }

            var characterBegin = 0;
            var lineCount = 0;
            var startingX = 0f;
            // Greedy wrapping: the head token is placed on the current line when its rect passes
            // the bubble-shape test. Otherwise the code tries to hyphenate the token, and failing
            // that moves it to the next line.
            var queue = new LinkedList<string>(this.tokens);
            while (queue.Count > 0)
            {
                if (lineCount > maxLineCount)
                {
                    return int.MaxValue;
                }

                var token = queue.First.Value;
                var width = textInfo.GetWidth(characterBegin, characterBegin + token.Length);

                var rectTop = (maxLineCount * textInfo.LineHeight + (maxLineCount - 1) * textInfo.Leading) * 0.5f
                    - lineCount * (textInfo.LineHeight + textInfo.Leading);
                if (this.ValidateLineRect(rectTop, startingX + width, textInfo.LineHeight))
                {
                    newText += token + textInfo.SpaceCharacter;
                    characterBegin += token.Length;

                    // A token carrying a newline from the source text ends the line. The separator
                    // appended after it still goes into newText.
                    if (token.EndsWith("\n"))
                    {
                        ++lineCount;
                        startingX = 0f;
                    }
                    else
                    {
                        startingX += width + textInfo.SpaceWidth;
                    }

                    queue.RemoveFirst();
                    continue;
                }

                // Hyphenate returns how many leading characters go before the first break. That
                // prefix is emitted with "-\n", and the rest replaces the head token for the next
                // line. characterBegin moves only by the prefix, so later width lookups stay
                // aligned.
                var hyphenatedLength = Hyphenate(token.Replace("\n", ""));
                if (hyphenatedLength != -1)
                {
                    var width2 = textInfo.GetWidth(characterBegin, characterBegin + hyphenatedLength);
                    if (this.ValidateLineRect(rectTop, startingX + width2, textInfo.LineHeight))
                    {
                        newText += string.Concat(token.Substring(0, hyphenatedLength), "-\n");
                        characterBegin += hyphenatedLength;
                        queue.First.Value = token.Substring(hyphenatedLength);
                        ++lineCount;
                        startingX = 0f;
                        continue;
                    }
                }

                // The token does not fit even at the start of an empty line, so the bubble must
                // grow.
                if (newText.IsNullOrEmpty() || newText.EndsWith("\n"))
                {
                    return 1;
                }

                // The trailing separator is replaced with a newline, and the same token is retried
                // on the next line.
                newText = newText.Substring(0, newText.Length - 1) + "\n";
                ++lineCount;
                startingX = 0f;
            }

            // A final separator means the last line was not closed by a newline, so it is trimmed
            // and that line is counted.
            if (newText.Length > 0 && newText[newText.Length - 1] == textInfo.SpaceCharacter)
            {
                newText = newText.Remove(newText.Length - 1);
                ++lineCount;
            }

            // Otherwise the result equals lineCount - baseLineCount. For example, 2 lines in a
            // 3-line box give -1, and 4 lines in a 3-line box give 1.
            if (lineCount > maxLineCount)
            {
                return int.MaxValue;
            }
            else if (lineCount == baseLineCount)
            {
                return 0;
            }
            else
            {
                return -(baseLineCount - lineCount);
            }
        }

        /// <summary>
        /// Returns -1 unless a hyphenator exists, the token contains no '-', and its leading run of
        /// ASCII letters is longer than MIN_WORD_LENGTH. Otherwise it returns the index of the
        /// first hyphen the hyphenator inserts, which is the length of the part before the first
        /// break point, or -1 if no break is inserted.
        /// </summary>
        private int Hyphenate(string token)
        {
            int result = -1;
            if (this.hyphenator != null && !token.Contains("-"))
            {
                var match = Regex.Match(token, @"^[a-zA-Z]+");
                if (match.Success && match.Length > MIN_WORD_LENGTH)
                {
                    result = hyphenator.HyphenateText(token).IndexOf('-');
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true if the given position lies on an opaque pixel of the bubble texture.
        /// The pivot of this speech bubble does not matter. The origin of the local position measured
        /// is at the center of the speech bubble.
        /// </summary>
        private bool IsInbound(Vector2 localPosition)
        {
            // Maps a point, measured from the bubble's center, to texture pixels. For example,
            // with Size 200x100 and a 100x50 texture, the point (50, 0) maps to u = (0.25 + 0.5) x
            // 100 = 75 and v = 25.
            var u = (localPosition.x / Size.x + 0.5f) * TextureSize.x;
            var v = (localPosition.y / Size.y + 0.5f) * TextureSize.y;
            return this.bubbleTexture.GetPixel((int)u, (int)v).a > 0.5f;
        }

        /// <summary>
        /// Returns true if the area of the rectangle given is inside of the speech bubble.
        /// </summary>
        /// <param name="rectTop">The distance from the origin (of local space) to the top of this rect.</param>
        /// <param name="rectWidth">The width of this rect. Should be always positive.</param>
        /// <param name="rectHeight">The height of this rect. Should be always positive.</param>
        private bool ValidateLineRect(float rectTop, float rectWidth, float rectHeight)
        {
            // The rect is centered horizontally, and only its four corners are sampled against the
            // texture's alpha.
            return new Vector2[] {
                new Vector2(-rectWidth /2f, rectTop), new Vector2(-rectWidth /2f, rectTop - rectHeight),
                new Vector2(rectWidth /2f, rectTop), new Vector2(rectWidth /2f, rectTop - rectHeight)
            }.All(this.IsInbound);
        }

        private void InitializeTail(Vector3 targetPosition)
        {
            // The tail's rotation and position are reset so the screen projection below starts
            // from the bubble's anchor point.
            tailImage.rectTransform.localRotation = Quaternion.identity;
            tailImage.rectTransform.anchoredPosition = Vector2.zero;

            Vector2 targetScreenPosition = MainCamera.WorldToScreenPointAndResolveIfReversed(targetPosition);
            Vector2 speakerScreenPosition = MainCamera.WorldToScreenPointAndResolveIfReversed(tailImage.rectTransform.position);
            var screenVector = targetScreenPosition - speakerScreenPosition;
            var distance = screenVector.magnitude;
            var screenDirection = (Vector3)(screenVector).normalized;
            // A zero direction means the target projects onto the tail's own screen point, so
            // there is nothing to aim at and the tail is hidden.
            if (screenDirection == Vector3.zero)
            {
                this.tailImage.SetActive(false);
                return;
            }
            this.tailImage.SetActive(true);

            this.tailImage.SetNativeSize();
            // Rotates the tail so that its local down axis points toward the target.
            tailImage.rectTransform.localRotation = Quaternion.FromToRotation(-Vector3.up, screenDirection);

            var worldCorners = new Vector3[4];
            this.tailImage.rectTransform.GetWorldCorners(worldCorners);
            // GetWorldCorners returns the corners bottom-left, top-left, top-right, bottom-right,
            // so entries 1 and 2 are the tail's top edge, converted here into the bubble's local
            // space.
            worldCorners[1] = this.transform.InverseTransformPoint(worldCorners[1]);
            worldCorners[2] = this.transform.InverseTransformPoint(worldCorners[2]);
            var originalHeight = this.tailImage.sprite.rect.height;
            var stepSize = originalHeight / 6;
            var step = 0;
            var sizeLength = Size.magnitude / 2f;
            // Both top corners are stepped along the direction, a sixth of the sprite's height at
            // a time, while both still lie on opaque bubble pixels. The number of steps is how far
            // the tail must move to leave the bubble's body. The guard stops after half the
            // bubble's diagonal.
            while (
                this.IsInbound(worldCorners[1] + screenDirection * stepSize * (step + 1))
                && this.IsInbound(worldCorners[2] + screenDirection * stepSize * (step + 1)))
            {
                ++step;
                if (stepSize * step > sizeLength)
                {
                    Debug.LogError("무한 루프 감지: 말풍선 꼬리를 초기화 할 수 없습니다.");
                    break;
                }
            }
            var tailLength = stepSize * step;
            var bound = tailLength + originalHeight;
            // A target closer than the tail's full reach shortens the tail through fillAmount. For
            // example, with height 60 and tailLength 30 the reach is 90. A distance of 40 gives
            // tailLength -20 and a fill of 40 / 60 ≈ 0.67.
            if (distance < bound)
            {
                tailLength -= bound - distance;
                this.tailImage.fillAmount = (originalHeight + tailLength) / originalHeight;
            }

            // The offset from the pivot to the sprite's top edge is subtracted, so the top edge,
            // not the pivot, lands at tailLength along the direction.
            var pivotYDistance = originalHeight * (1f - this.tailImage.rectTransform.pivot.y);
            this.tailImage.rectTransform.anchoredPosition = screenDirection * (tailLength - pivotYDistance);
        }

        #endregion Initialize

        public void CompleteTextAnimation()
        {
            // Unlike SkipTextAnimation, this does nothing if no TextAnimation component has been
            // added yet.
            var tA = this.text.GetComponent<TextAnimation>();
            if (tA != null)
            {
                tA.Complete();
            }
        }

        /// <summary>
        /// The two Lock calls pair with two Free calls, one when the scale tween ends and one when
        /// the text animation ends. onComplete runs after the text animation, not after the scale.
        /// The duration is divided by the cutscene time scale.
        /// </summary>
        public void PlayAppearance(bool hasSound = true, Action onComplete = null)
        {
            float duration = CutsceneDataRepository.PresentationData.SpeechBubbleScaleDuration;
            duration /= CutsceneController.TimeScale;
            Ease ease = CutsceneDataRepository.PresentationData.SpeechBubbleScaleUpEase;

            CutsceneController.Lock("SpeechBubble.PlayAppearance");

            this.transform.localScale = new Vector3(0f, 0f, 1f);
            var tweener = this.transform.DOScale(1f, duration).SetEase(ease)
                .OnComplete(() => CutsceneController.Free("SpeechBubble.PlayAppearance"));
            ActiveTweenPool.Instance.Add(this.transform.GetHashCode(), tweener);

            CutsceneController.Lock("SpeechBubble.PlayAppearance");
            this.text.GetOrAddComponent<TextAnimation>().Play(() =>
            {
                CutsceneController.Free("SpeechBubble.PlayAppearance");
                if (onComplete != null)
                {
                    onComplete.Invoke();
                }
            });
            if (hasSound)
            {
                SoundModule.PlaySoundGroup("UI_Dialogue");
            }
        }

        /// <summary>
        /// Same visuals as PlayAppearance, but it takes no cutscene lock and ignores
        /// CutsceneController.TimeScale.
        /// </summary>
        public void PlayAppearanceWithoutLockCutsceneController(bool hasSound = true)
        {
            float duration = CutsceneDataRepository.PresentationData.SpeechBubbleScaleDuration;
            Ease ease = CutsceneDataRepository.PresentationData.SpeechBubbleScaleUpEase;

            this.transform.localScale = new Vector3(0f, 0f, 1f);
            var tweener = this.transform.DOScale(1f, duration).SetEase(ease);
            ActiveTweenPool.Instance.Add(this.transform.GetHashCode(), tweener);

            this.text.GetOrAddComponent<TextAnimation>().Play();
            if (hasSound)
            {
                SoundModule.PlaySoundGroup("UI_Dialogue");
            }
        }

        //예약처리한다.(Tween 객체 반환)
        //여러명의 캐릭터가 동시에 대사를 하게 된다면, 실행 순서를 예약처리하여 순차적으로 사라지도록 다루어야 한다.
        public Tween PlayDisappearance(bool isAutoDestroy = true, Action onComplete = null)
        {
            float duration = CutsceneDataRepository.PresentationData.SpeechBubbleScaleDuration;
            duration /= CutsceneController.TimeScale;
            Ease ease = CutsceneDataRepository.PresentationData.SpeechBubbleScaleDownEase;

            CutsceneController.Lock("SpeechBubble.PlayDisappearance");

            this.transform.localScale = new Vector3(1f, 1f, 1f);
            // The captured GameObject lets the callback check whether it was already destroyed
            // before destroying it. Returning the tween lets callers chain several bubbles.
            var capturedGo = this.gameObject;
            var tweener = this.transform.DOScale(new Vector3(0f, 0f, 1f), duration).SetEase(ease)
                .OnComplete(() =>
                {
                    CutsceneController.Free("SpeechBubble.PlayDisappearance");

                    if (isAutoDestroy && !capturedGo.IsDestroyed())
                    {
                        Destroy(capturedGo);
                    }

                    if (onComplete != null)
                    {
                        onComplete.Invoke();
                    }
                });
            ActiveTweenPool.Instance.Add(this.transform.GetHashCode(), tweener);
            return tweener;
        }

        /// <summary>
        /// No lock is taken and the time scale is ignored. The destroy call does not check whether
        /// the object is already gone.
        /// </summary>
        public Tween PlayDisappearanceWithoutLockCutsceneController(bool isAutoDestroy = true, Action onComplete = null)
        {
            float duration = CutsceneDataRepository.PresentationData.SpeechBubbleScaleDuration;
            Ease ease = CutsceneDataRepository.PresentationData.SpeechBubbleScaleDownEase;

            this.transform.localScale = new Vector3(1f, 1f, 1f);
            var tweener = this.transform.DOScale(new Vector3(0f, 0f, 1f), duration).SetEase(ease)
                .OnComplete(() =>
                {
                    if (isAutoDestroy)
                    {
                        Destroy(this.gameObject);
                    }

                    if (onComplete != null)
                    {
                        onComplete.Invoke();
                    }
                });
            ActiveTweenPool.Instance.Add(this.transform.GetHashCode(), tweener);

            return tweener;
        }

        public void SkipTextAnimation()
        {
            this.text.GetOrAddComponent<TextAnimation>().Skip();
        }

        /// <summary>
        /// The scale-up, hold and scale-down run in one sequence, with the text animation started
        /// alongside it. A negative holdDuration leaves the bubble shown with no scale-down and no
        /// destroy. None of this is scaled by TimeScale or locked.
        /// </summary>
        public void PlayPop(float holdDuration)
        {
            SoundModule.PlaySoundGroup("UI_Dialogue");

            float appearDuration = CutsceneDataRepository.PresentationData.SpeechBubbleScaleDuration;
            Ease scaleUpEase = CutsceneDataRepository.PresentationData.SpeechBubbleScaleUpEase;
            Ease scaleDownEase = CutsceneDataRepository.PresentationData.SpeechBubbleScaleDownEase;

            var sequence = DOTween.Sequence();

            // Appear
            this.transform.localScale = Vector3.zero;
            sequence.Append(this.transform.DOScale(1f, appearDuration).SetEase(scaleUpEase));

            this.text.GetOrAddComponent<TextAnimation>().Play();

            // Disappear
            if (holdDuration >= 0f)
            {
                sequence.AppendIntervalFix(holdDuration);
                sequence.Append(this.transform.DOScale(Vector3.zero, appearDuration).SetEase(scaleDownEase)
                    .OnComplete(() => Destroy(this.gameObject)));
            }

            ActiveTweenPool.Instance.Add(this.transform.GetHashCode(), sequence);
        }

        public static SpeechBubble PopInstant(Canvas canvas, CardViewType cardViewType, string cardName,
            string speech, Transform speakerTransform, float duration = -1f)
        {
            // The bubble is anchored at the card's face: the face position is scaled by the card's
            // scale, shifted by its offset and by the speaker rect's center, then converted to
            // world space and to canvas space.
            SpeechBubble original = BundleResources.Load<SpeechBubble>("Prefabs/Cutscene/SpeechBubble");

            if (cardName == "Me")
            {
                // "Me" is replaced by the player avatar's card name before the card data lookups.
                AssetBundleManager.FindPlayerAvatarName(ref cardName);
            }

            var data = CardDataRepository.FindCardViewData(cardName, cardViewType);
            var cardOffset = data.CharacterOffset.ToVector2();
            var cardScale = data.CharacterScale.ToVector2();
            var facePosition = CardDataRepository.FindCardViewFaceData(cardName).FacePosition.ToVector2();

            var position = Vector2.Scale(facePosition, cardScale) + cardOffset;

            var rectTransform = speakerTransform.GetComponent<RectTransform>();
            if (rectTransform != null)
            {
                position += rectTransform.rect.center;
            }

            var worldPos = speakerTransform.TransformPoint(position);
            var canvasPos = canvas.GetCanvasPosition(worldPos);

            SpeechBubbleType type;
            float holdDuration;
            ParseAndTrimOption(ref speech, out type, out holdDuration);
            // Only a positive duration argument overrides the hold time parsed from the speech
            // prefix.
            if (duration > 0f)
            {
                holdDuration = duration;
            }

            var offset = PresentationDataRepository.Data.Common.SpeechBubbleOffset;
            // Flips the offset toward the canvas center in each quadrant. For example, canvasPos
            // (300, -200) with offset (50, 80) gives reverter (-1, 1) and a position of (250,
            // -120).
            var reverter = -new Vector2(Mathf.Sign(canvasPos.x), Mathf.Sign(canvasPos.y));

            var instance = Instantiate(original, canvas.transform);
            instance.transform.localPosition = canvasPos + Vector3.Scale(reverter, offset);
            instance.transform.localRotation = Quaternion.identity;
            instance.transform.localScale = Vector3.one;
            // Initialize must run before PlayPop so the text animation plays the fitted text. The
            // tail aims at the face's world position.
            instance.Initialize(type, cardName, speech, worldPos);
            instance.PlayPop(holdDuration);

            return instance;
        }

        public static SpeechBubble PopInstant(Transform parent, CardView cardView, string speech,
            Vector2 additionalOffset)
        {
            SpeechBubble original = BundleResources.Load<SpeechBubble>("Prefabs/Cutscene/SpeechBubble");

            var targetPosition = parent.position;
            string cardName = null;
            if (cardView != null)
            {
                // Without a cardView, the bubble aims at the parent's position, and a null
                // cardName disables the speaker-based type override.
                cardName = cardView.GetCardInfo().CardName;
                targetPosition = cardView.GetFaceWorldPosition();
            }

            var camera = CameraEx.main;
            if (camera == null)
            {
                camera = Camera.allCameras[0];
            }

            var viewportPos = camera.WorldToViewportPoint(targetPosition);
            // Centering the viewport point at zero lets the signs below pick the quadrant, as in
            // the canvas overload, but the offset is applied in the parent's local space.
            viewportPos -= new Vector3(0.5f, 0.5f);

            SpeechBubbleType type;
            float holdDuration;
            ParseAndTrimOption(ref speech, out type, out holdDuration);

            var offset = PresentationDataRepository.Data.Common.SpeechBubbleOffset;
            var reverter = -new Vector2(Mathf.Sign(viewportPos.x), Mathf.Sign(viewportPos.y));

            var instance = Instantiate(original, parent);
            instance.transform.localPosition = Vector2.Scale(reverter, offset);
            instance.transform.localRotation = Quaternion.identity;
            instance.transform.localScale = Vector3.one;
            instance.Initialize(type, cardName, speech, targetPosition);
            instance.PlayPop(holdDuration);
            // additionalOffset is applied after initialization, so the tail's direction was
            // computed without it.
            instance.transform.localPosition += new Vector3(additionalOffset.x, additionalOffset.y);

            return instance;
        }

        /// <summary>
        /// speech를 파싱하여 말풍선의 종류와 유지시간 지정뒤 남은 대사를 speech에 배정한다
        /// [Shout 1.2]안녕 -> 안녕, shout, 1.2
        /// [Shout]무서운게 있어 -> 무서운게 있어, shout
        /// [1.7]무서운게 있어 -> 무서운게 있어, 1.7
        /// </summary>
        public static void ParseAndTrimOption(ref string speech, out SpeechBubbleType type, out float holdDuration)
        {
            type = SpeechBubbleType.Auto;
            holdDuration = 2f;
            // The options are parsed only when a '[' comes before a ']'. "[]" gives begin equal to
            // end and is left unchanged. Anything before '[' is also dropped, since the speech
            // becomes only the text after ']'.
            var begin = speech.IndexOf('[') + 1;
            var end = speech.IndexOf(']');
            if (begin < end && begin > 0)
            {
                var options = speech.Substring(begin, end - begin).Split(DELIMITERS, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < options.Length; ++i)
                {
                    // Each number sets the hold time, but every non-number resets it to 2 before
                    // being parsed as a type. So "[1.2 Shout]" ends with holdDuration 2, while
                    // "[Shout 1.2]" keeps 1.2.
                    if (!float.TryParse(options[i], out holdDuration))
                    {
                        holdDuration = 2f;
                        type = EnumEx.Parse<SpeechBubbleType>(options[i]);
                    }
                }
                speech = speech.Substring(end + 1);
            }
        }
    }
}
