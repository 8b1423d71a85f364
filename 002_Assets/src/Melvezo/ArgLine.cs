using System;
using System.Collections.Generic;


namespace Melvezo
{
    /// <summary>
    /// Splits a line into whitespace-separated tokens. A token that starts with a double quote may
    /// contain whitespace and \" escapes. ToString writes tokens back in the same form so Parse can
    /// read them again.
    /// </summary>
    public class ArgLine
    {
        public List<string> Args = new List<string>();


        /// <summary>
        /// 생성자
        /// </summary>
        public ArgLine()
        {
        }


        /// <summary>
        /// 생성자
        /// </summary>
        public ArgLine(string str)
        {
            Parse(str);
        }


        /// <summary>
        /// 토큰 개수
        /// </summary>
        public int Count { get { return Args.Count; } }


        /// <summary>
        /// 분석
        /// </summary>
        public bool Parse(string str)
        {
            // Previous tokens are discarded, so reparsing replaces rather than appends. str must
            // not be null. This method always returns true. Example: a "b c" d gives the three
            // tokens a, b c and d.
            Args.Clear();

            var tokenBegin = -1;   // 토큰 시작 위치
            var isQuoted = false;  // 인용자 줄임표

            for (int c = 0; c < str.Length; ++c)
            {
                var ch = str[c];

                if (tokenBegin < 0)
                {
                    if (Char.IsWhiteSpace(ch)) continue;

                    tokenBegin = c;
                    isQuoted = (ch == '"');
                }
                else
                {
                    if (!Char.IsWhiteSpace(ch)) continue;

                    // A quoted token ends only at whitespace that follows an unescaped closing
                    // quote; other whitespace stays in the token. The closing quote must not be
                    // the opening one, so a lone " followed by a space keeps the token open. c > 1
                    // keeps str[c - 2] in range.
                    if (isQuoted)
                    {
                        // 인용자가 끝나지 않았으면 인용자가 안 끝난 채 끝난 것이므로

                        // 이스케이스 처리. 따옴표 앞에 \가 있으면 다음 ' '은 없는 것으로 취급
                        if (tokenBegin + 1 < c && c > 1 && str[c - 1] == '"' && str[c - 2] != '\\')
                        {
                            AddToken(str.Substring(tokenBegin, c - tokenBegin));
                            tokenBegin = -1;
                        }
                    }
                    else
                    {
                        AddToken(str.Substring(tokenBegin, c - tokenBegin));
                        tokenBegin = -1;
                    }
                }
            }

            // A token still open at the end, including a quoted one that never closed, runs to the
            // end of the string.
            if (tokenBegin >= 0)
            {
                AddToken(str.Substring(tokenBegin, str.Length - tokenBegin));
            }

            return true;
        }


        /// <summary>
        /// 해당 인덱스에 해당하는 토큰이 있는가
        /// </summary>
        public bool HasValueInPos(int index)
        {
            return index < Args.Count;
        }


        /// <summary>
        /// 값 읽기
        /// </summary>
        public string GetValue(int index)
        {
            // Returns null past the end instead of throwing.
            return index >= Args.Count ? null : Args[index];
        }


        /// <summary>
        /// 인수 추가
        /// </summary>
        public void Add(string value)
        {
            Args.Add(value);
        }


        /// <summary>
        /// index 위치에 value 삽입
        /// </summary>
        public void Insert(int index, string value)
        {
            Args.Insert(index, value);
        }


        /// <summary>
        /// index 위치의 인수 값 변경
        /// </summary>
        public bool Replace(int index, string value)
        {
            // Only replaces an existing token; it never appends.
            if (index >= Args.Count) return false;

            Args[index] = value;

            return true;
        }


        /// <summary>
        /// 수치 읽기 (형변환)
        /// </summary>
        public bool GetBool(int index, bool defValue)
        {
            // Unlike GetValue, the index must be in range. defValue is handed to StringConv and is
            // not used for a missing index.
            return StringConv.ToBool(Args[index], defValue);
        }


        /// <summary>
        /// 수치 설정
        /// </summary>
        public void Set(int index, bool value)
        {
            // Writes through the indexer, so the index must already exist. Use Add or Insert to
            // grow the list.
            this[index] = value.ToString();
        }


        /// <summary>
        /// 수치 읽기 (형변환)
        /// </summary>
        public int GetInt(int index, int defValue)
        {
            return StringConv.ToInt(Args[index], defValue);
        }


        /// <summary>
        /// 수치 설정
        /// </summary>
        public void Set(int index, int value)
        {
            this[index] = value.ToString();
        }


        /// <summary>
        /// 수치 읽기 (형변환)
        /// </summary>
        public long GetLong(int index, long defValue)
        {
            return StringConv.ToLong(Args[index], defValue);
        }


        /// <summary>
        /// 수치 설정
        /// </summary>
        public void Set(int index, long value)
        {
            this[index] = value.ToString();
        }


        /// <summary>
        /// 수치 읽기 (형변환)
        /// </summary>
        public float GetFloat(int index, float defValue)
        {
            return StringConv.ToFloat(Args[index], defValue);
        }


        /// <summary>
        /// 수치 설정
        /// </summary>
        public void Set(int index, float value)
        {
            this[index] = value.ToString();
        }


        /// <summary>
        /// 수치 읽기 (형변환)
        /// </summary>
        public double GetDouble(int index, double defValue)
        {
            return StringConv.ToDouble(Args[index], defValue);
        }


        /// <summary>
        /// 수치 설정
        /// </summary>
        public void Set(int index, double value)
        {
            this[index] = value.ToString();
        }


        /// <summary>
        /// Enum형 값 읽기
        /// </summary>
        public T GetEnum<T>(int index, T defValue)
        {
            return StringConv.ToEnum(Args[index], defValue, false);
        }


        /// <summary>
        /// Enum형 값 설정
        /// </summary>
        public void SetEnum<T>(int index, T value)
        {
            this[index] = value.ToString();
        }


        /// <summary>
        /// 문자열로 변환
        /// </summary>
        public override string ToString()
        {
            // Tokens are trimmed. Any token holding whitespace or a quote has its quotes escaped
            // as \" and is then wrapped in quotes. Example: say "hi" becomes "say \"hi\"".
            var sb = new System.Text.StringBuilder();
            for (var i = 0; i < Args.Count; ++i)
            {
                var str = Args[i];

                if (sb.Length > 0) sb.Append(' ');

                //문자열 뒤쪽이 ""에서 시작할 경우 문제 발생하므로 예상치 못한 문제 처리
                str = str.Trim();

                if (str.IndexOfAny(SPECIAL_CHARS) >= 0)
                {
                    str = str.Replace("\"", "\\\"");

                    str = str.DecorateQuote('"');
                }

                sb.Append(str);
            }
            return sb.ToString();
        }


        /// <summary>
        /// 토큰 접근용 인덱서
        /// </summary>
        public string this[int index]
        {
            get { return Args[index]; }
            set { Args[index] = value; }
        }


        /// <summary>
        /// 인수 뭉치 추가
        /// </summary>
        void AddToken(string arg)
        {
            // Only a fully quoted token is unwrapped and has \" turned back into ", which reverses
            // ToString.
            if (arg.IsQuoted('"'))
            {
                arg = arg.UndecorateQuote('"');

                arg = arg.Replace("\\\"", "\"");
            }

            Args.Add(arg);
        }


        /// <summary>
        /// Characters that force ToString to quote a token.
        /// </summary>
        static readonly char[] SPECIAL_CHARS = { ' ', '\t', '\r', '\n', '"' };
    }
}
