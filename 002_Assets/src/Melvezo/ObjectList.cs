/*
 * Asset holding a list of Unity objects, with editor helpers to sort them, remove duplicates and
 * drop null or destroyed entries.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Melvezo
{
    public class ObjectList : ScriptableObject
    {
        public List<Object> Objects = new();

        public void Sort()
        {
            RemoveEmptyEntry();

            Objects.Sort((Object l, Object r) => {
                var lType = l.GetType();
                var rType = r.GetType();
                // Sorting by type name followed by object name, compared ordinally, groups the
                // objects by type.
                string lName = lType.Name + l.name;
                string rName = rType.Name + r.name;
                
                return string.CompareOrdinal(lName, rName);
            });
        }

        public void Unique()
        {
            RemoveEmptyEntry();
            Objects = Objects.Distinct().ToList();
        }

        public void RemoveEmptyEntry()
        {
            // Unity's null check also removes destroyed objects.
            Objects.RemoveAll(e => e == null);
            EditorUtilityAccess.SetDirty(this);
        }
    }
}
