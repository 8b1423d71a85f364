/*
 * Attribute that tags a method, possibly several times, with a trigger type and a name; it only
 * holds these two values for code that reads it through reflection.
 */
using UnityEngine;
using JetBrains.Annotations;
using System;
using ClientMV.Data;
using ClientMV.Presentation;
using Melvezo;
using EvtaRel.Duel;
using EvtaRel.Data;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
    [MeansImplicitUse, AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    internal class TriggerFunctionAttribute : System.Attribute
    {
        public TriggerType T;
        public string Name;
        public TriggerFunctionAttribute(TriggerType t, string name)
        {
            T = t;
            Name = name;
        }
    }
}
