/*
 * Parses INI-style text into an ordered list of named sections, each holding key/value pairs in
 * file order. Load first strips ';' comments and surrounding whitespace from every line. It then
 * treats a bracketed line as the start of a new section and an 'a=b' line as a pair for the latest
 * section, warning about anything else. FindSection and FindKey scan these lists in order and
 * return the first match.
 */
using System;
using System.Collections.Generic;


namespace Melvezo
{
    public class IniData
    {
        public class Section
        {
            public string Name;
            public List<KeyValuePair<string, string>> KeyValues = new List<KeyValuePair<string, string>>();
        }

        /// <summary>
        /// Sections keep file order and may repeat a name; lookups only ever reach the first
        /// section with a given name.
        /// </summary>
        public List<Section> Sections = new List<Section>();


        /// <summary>
        /// 생성자
        /// </summary>
        public IniData()
        {
        }


        /// <summary>
        /// 생성자
        /// </summary>
        public IniData(string content)
        {
            Load(content);
        }


        /// <summary>
        /// 파일에서 불러오기
        /// </summary>
        public static IniData LoadFromFile(string path)
        {
            string content = FileEx.ReadAllText(path);

            // A null from ReadAllText yields null rather than an empty IniData.
            if (content == null) return null;

            return new IniData(content);
        }


        /// <summary>
        /// 읽기
        /// </summary>
        public void Load(string content)
        {
            // Loading replaces any earlier content.
            Sections.Clear();

            // 줄별로 나누고 주석을 제거한다
            var fileLines = content.Split(Separator.LINE_SEPARATORS, StringSplitOptions.RemoveEmptyEntries);
            {
                for (int i = 0; i < fileLines.Length; ++i)
                {
                    fileLines[i] = RemoveComment( fileLines[i] );
                }
            }


            // 로딩
            Section currentSection = null;
            for (int i = 0; i < fileLines.Length; ++i)
            {
                var line = fileLines[i];

                // Blank lines, and lines that held only a comment, are empty here after
                // RemoveComment.
                if (line.IsNullOrEmpty()) continue;    // 공백 줄은 넘기도록 둔다

                var sectionName = ExtractSectionName(line);

                if (!sectionName.IsNullOrEmpty())
                {
                    // 새로운 섹션이 등장했으면

                    currentSection      = new Section();
                    currentSection.Name = sectionName;
                    Sections.Add(currentSection);

                    continue;
                }

                var kv = ExtractKeyValue(line);
                // ExtractKeyValue returns the default pair, whose key is null, for lines it
                // rejects, so this test separates pairs from invalid lines. A pair that comes
                // before any section header is dropped with a warning.
                if (!kv.Key.IsNullOrEmpty())
                {
                    if (currentSection == null)
                    {
                        Trace.Warning("IniData.Load(): Section required. Line: " + line);

                        continue;
                    }

                    currentSection.KeyValues.Add(kv);

                    continue;
                }

                // 에러
                Trace.Warning("IniData.Load(): Invalid line: " + line);
            }
        }


        /// <summary>
        /// 섹션 찾기
        /// </summary>
        public Section FindSection(string sectionName)
        {
            foreach (var sec in Sections)
            {
                if (sec.Name == sectionName)
                    return sec;
            }
            return null;
        }


        /// <summary>
        /// 값 찾기
        /// 'Section.Key' 형태로 검색 요청
        /// </summary>
        public string FindKey(string fullName)
        {
            string sectionName;
            string keyName;

            if (!fullName.Slice('.', out sectionName, out keyName)) return null;

            var section = FindSection(sectionName);

            if (section == null) return null;

            // Keys may repeat within a section, and the first one in file order wins. A missing
            // section, a missing key, or a name that Slice cannot split returns null.
            foreach (var kv in section.KeyValues)
            {
                if (kv.Key == keyName)
                    return kv.Value;
            }

            return null;
        }


        #region Private methods

        // 주석을 제거한다 
        static string RemoveComment(string line)
        {
            // ; 문자 이후를 제거. 주석이다

            var semicolon = line.IndexOf(';');
            if (semicolon != -1)
            {
                line = line.Substring(0, semicolon);
            }

            return line.Trim();
        }


        static bool IsSection(string line)
        {
            // line[0] is valid only because Load skips empty lines before calling this. '[]' or '[
            // ]' gives an empty name, and that line then fails as a pair too.
            return line[0] == '[' && line[line.Length - 1] == ']';
        }


        // 섹션 이름
        static string ExtractSectionName(string line)
        {
            // 앞뒤의 []을 제거
            if (IsSection(line))
            {
                return line.Substring(1, line.Length - 2).Trim();
            }

            return string.Empty;
        }


        // Key=Value 형태여야 한다
        static bool IsKeyValue(string line)
        {
            var equal = line.IndexOf('=');
            if (equal == -1) return false; //  '='을 못찾은 경우
            if (equal == 0)  return false; //  line[0] == '='
            // A trailing '=' is rejected, so a key with an empty value, such as 'a=' or 'a = '
            // (trimmed to 'a ='), is reported as an invalid line.
            if (equal == line.Length - 1) return false; // line[line.length-1] == '='

            return true;
        }


        static KeyValuePair<string, string> ExtractKeyValue(string line)
        {
            if (!IsKeyValue(line)) return default(KeyValuePair<string,string>);

            var equal = line.IndexOf('=');

            string key, value;
            line.Slice(equal, out key, out value);

            key   = key.Trim();
            value = value.Trim();

            return new KeyValuePair<string, string>(key, value);
        }

        #endregion
    }
}
