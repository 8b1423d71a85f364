/*
 * Loop override for a sound: keep its default, force looping, or play once.
 */
using System;
using UnityEngine;

namespace ClientMV.Sound
{
    public enum OverrideLoop
    {
        Default,
        Loop,
        Single,
    }
}
