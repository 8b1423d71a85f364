/*
 * Reads CSV tables from text resources for derived loaders. LoadCSV splits a resource into
 * non-empty lines, checks its two header rows against the expected ones, and records in
 * ColumnIndices where each expected column sits in the file. Subclasses then parse data rows with
 * ParseLine, which keeps quoted commas inside a field. They convert cells with the Read helpers,
 * which use the bar character to separate values within one cell.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Melvezo
{
    public class TableLoader
    {
        public TableLoader()
        {
            // Empty
        }
        
        /// <summary>
        /// csv 파일에서 처리해야하는 쉼표 처리
        /// </summary>
        public static string[] ParseLine(string line) 
        {
            // Index of the column holding an opening quote whose closing quote has not been seen
            // yet, or -1 when none is open.
            int processingStartColumn = -1;
            // Number of columns merged so far; each later column moves this many slots to the
            // left.
            int shiftBack = 0;
            string[] splittedLine = line.Split(Separator.COMMA_SEPARATORS);
            for (int i = 0; i < splittedLine.Length; i++)
            {
                // Example: a,"b,c",d splits into a, "b, c", d. The cell "b opens a run at index 1,
                // and c" is appended and closes it, giving b,c with the quotes stripped. shiftBack
                // becomes 1, so d moves to slot 2 and the array shrinks to three cells.
                int curr = i - shiftBack;
                splittedLine[curr] = splittedLine[i];
                var column = splittedLine[curr];
                // If no closing quote appears, every remaining column stays joined onto the
                // opening one, leading quote included.
                if (processingStartColumn > -1)
                {
                    splittedLine[processingStartColumn] += "," + column;
                    ++shiftBack; // 다음부터는 쉬프트 백을하고, 원하는 인덱스에 넣어줌

                    if (column.Length > 0 && column[column.Length - 1] == '"')
                    {
                        // 문자열의 끝
                        splittedLine[processingStartColumn] = 
                            splittedLine[processingStartColumn].Substring(1, splittedLine[processingStartColumn].Length - 2);
                        processingStartColumn = -1;
                    }
                }
                else
                {
                    if (column.Length > 0 && column[0] == '"')
                    {
                        if (column.Length > 1 && column[column.Length - 1] == '"')
                        {
                            // A field quoted at both ends with no comma inside just loses its
                            // outer quotes; inner quote characters are left unchanged.
                            splittedLine[curr] = column.Substring(1, column.Length - 2);
                        }
                        else
                        {
                            // 문자열의 시작
                            processingStartColumn = curr;
                        }
                    }
                }
            }

            // Note: 꽤 큰 줄은 리사이즈 과정에서 배열을 새로 생성하여 CPU 점유율이 상승할 수 있음
            Array.Resize(ref splittedLine, splittedLine.Length - shiftBack);
            return splittedLine;
        }
        
        /// <summary>
        /// For each expected column, in the order given to LoadCSV, the index of that column in the
        /// file's rows.
        /// </summary>
        protected List<int> ColumnIndices;

        protected string[] LoadCSV(string resourcesPath, string firstLine, string secondLine)
        {
            string filePath = ResourcesEx.LoadTextResource(resourcesPath);
            // Empty lines are dropped, and the returned array still begins with the two header
            // rows.
            string[] lines = filePath.Split(Separator.LINE_SEPARATORS, StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length < 2)
            {
                Debug.LogError("TableLoaderBase.LoadCSV(): CSV Format Invalid: " + resourcesPath);
                return null;
            }
            // firstLine and secondLine are comma-separated lists of the expected header cells.
            if (BuildColumnIndex(lines, firstLine, secondLine) == false)
            {
                Debug.LogError("TableLoaderBase.LoadCSV(): CSV Format Invalid: " + resourcesPath);
                return null;
            }

            return lines;
        }

        protected Vector2 ReadVector2(string value)
        {
            // x|y
            string[] splitted = value.Split(Separator.BAR_SEPARATORS, StringSplitOptions.RemoveEmptyEntries);
            // Invariant culture makes the period the decimal mark on every locale. Empty parts are
            // dropped, so 1||2 reads as (1, 2), and fewer than two parts throws.
            float x = float.Parse(splitted[0], CultureInfo.InvariantCulture);
            float y = float.Parse(splitted[1], CultureInfo.InvariantCulture);

            return new Vector2(x, y);
        }

        protected Vector3 ReadVector3(string value)
        {
            // x|y|z
            string[] splitted = value.Split(Separator.BAR_SEPARATORS, StringSplitOptions.RemoveEmptyEntries);
            // Same rules as ReadVector2, needing at least three parts.
            float x = float.Parse(splitted[0], CultureInfo.InvariantCulture);
            float y = float.Parse(splitted[1], CultureInfo.InvariantCulture);
            float z = float.Parse(splitted[2], CultureInfo.InvariantCulture);

            return new Vector3(x, y, z);
        }

        protected List<string> ReadStringList(string value)
        {
            string[] splitted = value.Split(Separator.BAR_SEPARATORS, StringSplitOptions.RemoveEmptyEntries);
            List<string> list = new List<string>(splitted.Length);
            foreach (var item in splitted)
            {
                // Items are trimmed, so "a | b" gives a and b.
                list.Add(item.Trim());
            }

            return list;
        }

        protected HashSet<string> ReadStringSet(string value)
        {
            string[] splitted = value.Split(Separator.BAR_SEPARATORS, StringSplitOptions.RemoveEmptyEntries);
            HashSet<string> set = new HashSet<string>();
            foreach (var item in splitted)
            {
                // Trimmed items that repeat collapse into one entry.
                set.Add(item.Trim());
            }

            return set;
        }

        protected T ReadEnum<T>(string str)
        {
            // Null or empty text yields default(T), which is the zero value when T is an enum.
            if (StringExtMethod.IsNullOrEmpty(str))
            {
                return default;
            }
            if (str.IndexOf('|') != -1)
            {
                // A|B is rewritten as A,B before parsing, with the third argument set to true.
                str = str.Replace('|', ',');
            }
            var value = EnumEx.Parse(typeof(T), str, true);
            if (value == null)
            {
                Debug.LogWarning("Invalid String for " + typeof(T).Name + ": " + str);
                return default;
            }

            return (T) value;
        }

        private bool BuildColumnIndex(string[] lines, string firstLine, string secondLine)
        {
            string[] firstLineColumns = firstLine.Split(Separator.COMMA_SEPARATORS);
            string[] secondLineColumns = secondLine.Split(Separator.COMMA_SEPARATORS);
            
            // Header rows are split plainly, so header cells must not contain quoted commas.
            string[] firstLines = lines[0].Split(Separator.COMMA_SEPARATORS);
            string[] secondLines = lines[1].Split(Separator.COMMA_SEPARATORS);

            ColumnIndices = new List<int>(firstLineColumns.Length);

            for (int i = 0; i < firstLineColumns.Length; ++i)
            {
                string column1 = firstLineColumns[i];
                // secondLine needs at least as many columns as firstLine.
                string column2 = secondLineColumns[i];

                // Array.IndexOf returns the first match, so a repeated header name resolves to its
                // first occurrence.
                var firstLinesFound = Array.IndexOf(firstLines, column1);
                if (firstLinesFound == -1)
                {
                    return false;
                }
                // Example: expected headers id,name over int,string, checked against file headers
                // name,id over string,int, give ColumnIndices 1, 0. Any column whose second-row
                // cell differs fails the whole load.
                if (secondLines[firstLinesFound] != column2)
                {
                    return false;
                }
    
                ColumnIndices.Add(firstLinesFound);
            }

            return true;
        }
    }
}
