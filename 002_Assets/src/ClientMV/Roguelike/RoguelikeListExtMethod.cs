/*
 * Picks a random element; the integer Random.Range excludes its max, and an empty list throws.
 */
using System.Collections.Generic;

namespace ClientMV.Roguelike
{
    public static class RoguelikeListExtMethod
    {
        // 아무 항목 하나
        public static T Range<T>(this List<T> list)
        {
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
    }
}
