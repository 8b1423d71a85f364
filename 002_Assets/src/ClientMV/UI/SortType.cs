/*
 * Sort keys for card lists, grouped by blank lines.
 */
using System;

namespace ClientMV.UI
{
    public enum SortType
    {

        /// <summary>
        /// Name is 0 and the default, so a new SortType field sorts by name, not None.
        /// </summary>
        Name,
        Level,
        Rarity,
        Star,

        Cost,

        Atk,
        Hp,
        AtkHp,

        Season,

        GetTime,

        Upradeable,

        None // Arrange to Index
    }
}
