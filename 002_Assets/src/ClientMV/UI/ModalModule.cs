/*
 * Declares the reward kinds as an enum with explicit, contiguous values 0 through 18, so each name
 * keeps a fixed number.
 */
using System;
using EvtaRel;
using EvtaRel.Data;
using Melvezo;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ClientMV.UI
{
    public enum RewardType
    {
        Exp = 0,
        Card = 1,
        RandomCard = 2,
        Item = 3,
        RandomBox = 4,
        Deck = 5,
        Leader = 6,
        Gold = 7,
        Gem = 8,
        InstantCompleteTicket = 9,
        ShardPowder = 10,
        SpecialMission = 11,
        Operation = 12,

        /// <summary>
        /// The four particle kinds take 13 to 16, in the order Common, Uncommon, Rare, Epic.
        /// </summary>
        CommonParticle = 13,
        UncommonParticle = 14,
        RareParticle = 15,
        EpicParticle = 16,

        RChallenge = 17,
        Arena = 18,
    }
}
