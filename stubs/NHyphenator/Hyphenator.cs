// Stands in for NHyphenator (NHyphenator.Hyphenator): puts a hyphen symbol at the break points of each word of a text,
// found by Liang's algorithm from TeX patterns (odd digits mark a break); exception words carry their own hyphens.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace NHyphenator
{
    public class Hyphenator
    {
        static readonly Regex Words = new Regex(@"\p{L}+", RegexOptions.Compiled);

        readonly Dictionary<string, int[]> patterns = new Dictionary<string, int[]>();
        readonly Dictionary<string, int[]> exceptions = new Dictionary<string, int[]>();
        readonly string hyphenateSymbol;
        readonly int minWordLength;
        readonly int leftmin;
        readonly int rightmin;
        readonly bool hyphenateLastWord;

        public Hyphenator(IHyphenatePatternsLoader loader, string hyphenateSymbol, int minWordLength, int minLetterCount, bool hyphenateLastWord)
            : this(loader, hyphenateSymbol, minWordLength, minLetterCount, minLetterCount, hyphenateLastWord)
        {
        }

        public Hyphenator(IHyphenatePatternsLoader loader, string hyphenateSymbol = "&shy;", int leftmin = 2, int rightmin = 3)
            : this(loader, hyphenateSymbol, leftmin + rightmin, leftmin, rightmin, true)
        {
        }

        Hyphenator(IHyphenatePatternsLoader loader, string hyphenateSymbol, int minWordLength, int leftmin, int rightmin, bool hyphenateLastWord)
        {
            this.hyphenateSymbol = hyphenateSymbol;
            this.minWordLength = minWordLength;
            this.leftmin = Math.Max(1, leftmin);
            this.rightmin = Math.Max(1, rightmin);
            this.hyphenateLastWord = hyphenateLastWord;
            foreach (var pattern in Split(loader.LoadPatterns())) AddPattern(pattern);
            foreach (var exception in Split(loader.LoadExceptions())) AddException(exception);
        }

        static IEnumerable<string> Split(string text)
        {
            return (text ?? string.Empty).Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        // "a1bc2" -> key "abc", levels [0,1,0,2]
        void AddPattern(string pattern)
        {
            var letters = new StringBuilder();
            var levels = new List<int> { 0 };
            foreach (char c in pattern)
            {
                if (char.IsDigit(c)) levels[levels.Count - 1] = c - '0';
                else
                {
                    letters.Append(char.ToLowerInvariant(c));
                    levels.Add(0);
                }
            }
            patterns[letters.ToString()] = levels.ToArray();
        }

        // "hy-phen-ation" -> key "hyphenation", break marks before letters 2 and 6
        void AddException(string exception)
        {
            var word = exception.Replace("-", string.Empty).ToLowerInvariant();
            var marks = new int[word.Length + 1];
            int at = 0;
            foreach (char c in exception)
            {
                if (c == '-') marks[at] = 1;
                else at++;
            }
            exceptions[word] = marks;
        }

        public string HyphenateText(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            var matches = Words.Matches(text);
            var result = new StringBuilder();
            int last = 0;
            for (int m = 0; m < matches.Count; m++)
            {
                var match = matches[m];
                result.Append(text, last, match.Index - last);
                bool lastWord = m == matches.Count - 1;
                result.Append(lastWord && !hyphenateLastWord ? match.Value : HyphenateWord(match.Value));
                last = match.Index + match.Length;
            }
            result.Append(text, last, text.Length - last);
            return result.ToString();
        }

        string HyphenateWord(string word)
        {
            if (word.Length < minWordLength) return word;
            var marks = BreakMarks(word.ToLowerInvariant());
            var result = new StringBuilder();
            for (int i = 0; i < word.Length; i++)
            {
                if (i >= leftmin && word.Length - i >= rightmin && (marks[i] & 1) == 1) result.Append(hyphenateSymbol);
                result.Append(word[i]);
            }
            return result.ToString();
        }

        // marks[i] odd: a break may stand before letter i
        int[] BreakMarks(string word)
        {
            if (exceptions.TryGetValue(word, out var given)) return given;
            string dotted = "." + word + ".";
            var levels = new int[dotted.Length + 1];
            for (int start = 0; start < dotted.Length; start++)
            {
                for (int end = start + 1; end <= dotted.Length; end++)
                {
                    if (!patterns.TryGetValue(dotted.Substring(start, end - start), out var pattern)) continue;
                    for (int k = 0; k < pattern.Length; k++)
                        if (pattern[k] > levels[start + k]) levels[start + k] = pattern[k];
                }
            }
            // dotted position p sits before dotted letter p; word letter i is dotted letter i + 1
            var marks = new int[word.Length + 1];
            for (int i = 0; i <= word.Length; i++) marks[i] = levels[i + 1];
            return marks;
        }
    }
}
