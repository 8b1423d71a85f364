using System;
using UnityEngine;

namespace EvtaRel
{
    /// <summary>
    /// How a duel drop is chosen; Self falls back to Empty when no matching member exists.
    /// </summary>
    public enum DuelDropType
    {
        Gold,
        Exp,
        Legendary,
        Random,
        Self, // 특정 memberId의 유저가 드롭, 없으면 Empty
        Empty,
    }
}
