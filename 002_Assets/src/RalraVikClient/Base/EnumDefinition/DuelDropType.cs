using System;
using UnityEngine;
using UnityEngine.Assertions;

namespace EvtaRel
{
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
