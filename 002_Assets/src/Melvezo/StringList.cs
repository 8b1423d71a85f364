/*
 * Asset holding a string list, with editor helpers to sort it, remove duplicates and drop null or
 * empty entries.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Melvezo
{
    public class StringList : ScriptableObject
    {
        public List<string> Strings = new();

        public void Sort()
        {
            RemoveEmptyEntry();
            // Uses the default string comparison, which is culture-sensitive.
            Strings.Sort();
        }

        public void Unique()
        {
            RemoveEmptyEntry();
            Strings = Strings.Distinct().ToList();
        }

        public void RemoveEmptyEntry()
        {
            Strings.RemoveAll(StringExtMethod.IsNullOrEmpty);
            EditorUtilityAccess.SetDirty(this);
        }
    }
}
