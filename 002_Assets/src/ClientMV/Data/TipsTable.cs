/*
 * Lists the domains a tip sentence can belong to, Unknown being zero.
 */
using EvtaRel.Data;
using Melvezo;
using IxmeZa;
using UnityEngine;

namespace ClientMV.Data
{
    public enum TipSentenceDomain { Unknown = 0, Common, Arena, Blitz }
}
