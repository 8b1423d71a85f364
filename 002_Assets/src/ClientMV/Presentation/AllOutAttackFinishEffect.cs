/*
 * Names the three hit types that can end an all-out attack: smash, perfect finish and finish.
 */
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.Events;

namespace ClientMV.Presentation
{
    public enum AllOutAttackFinishHitType
    {
        Smash,
        PerfectFinish,
        Finish,
    }
}
