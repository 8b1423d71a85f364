/*
 * Attribute that marks a non-public method as a condition presentation handler; AllowMultiple lets
 * one method register under several names.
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
    internal class ConditionFunctionAttribute : System.Attribute
    {
        /// <summary>
        /// Lookup key, paired with the method's first parameter type.
        /// </summary>
        public string Name;
        public ConditionFunctionAttribute(string name)
        {
            Name = name;
        }
    }
}
