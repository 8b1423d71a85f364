using System.Collections.Generic;
using UnityEngine.UI;

namespace ClientMV.UI
{
    /// <summary>
    /// BattlefieldResourceGauge 의 나머지: 자원 아이콘의 상태, Awake 에서 찾는 UI, 현재/최대 자원
    /// </summary>
    partial class BattlefieldResourceGauge
    {
        /// <summary>
        /// Locked is the first member, so a new IconState field already reads Locked.
        /// ResourceIcon's constructor forces the state so the Locked sprite is still loaded.
        /// </summary>
        enum IconState
        {
            Locked,
            Unlocked,
            Empty,
            Full,
        }

        Text resourceText;
        HorizontalLayoutGroup iconGroup;
        readonly List<ResourceIcon> icons = new List<ResourceIcon>();

        int current;
        int max;
        /// <summary>
        /// The count the icons and text show while a tween runs. It trails current until the tween
        /// ends.
        /// </summary>
        int currentOutput;

        partial class ResourceIcon
        {
            Image image;
            BattlefieldBoard board;
            IconState state;
        }
    }
}
