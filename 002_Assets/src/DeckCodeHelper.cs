/*
 * Converts a deck to a shareable text code and back. Encode requires exactly 12 cards, at least
 * three of them zero-cost characters. It turns each card's uniqueId into one char, UTF-8 encodes
 * those chars and returns the Base64 text. Decode reverses this into a list of uniqueId values.
 * Both return null instead of throwing when a rule fails or the text is not valid Base64.
 */
using static ClientMV.Data.DB;
using EvtaRel.Data;
using Melvezo;
using System;
using System.Collections.Generic;
using System.Text;

public static class DeckCodeHelper
{
    public static string Encode(List<CardData> deck)
    {
        if(!CheckEncodingRules(deck))
        {
            return null;
        }

        char[] uniqueIdList = new char[deck.Count];

        int i = 0;
        for (; i < deck.Count; ++i)
        {
            // Each id becomes one UTF-16 char. An id of 65 becomes 'A' and one UTF-8 byte, while
            // ids of 128 and above take two or more bytes, so the code's length depends on the
            // ids.
            uniqueIdList[i] = (char)deck[i].uniqueId;
        }

        byte[] buffer = Encoding.UTF8.GetBytes(uniqueIdList);
        string encoded = Convert.ToBase64String(buffer);

        return encoded;
    }

    public static List<int> Decode(string encoded)
    {
        if(!CheckEncodedRules(encoded))
        {
            return null;
        }

        byte[] buffer;
        try
        {
            buffer = Convert.FromBase64String(encoded);
        }
        catch (FormatException)
        {
            return null;
        }
        var uniqueIdList = Encoding.UTF8.GetChars(buffer);

        var decoded = new List<int>();
        for(int i = 0; i < uniqueIdList.Length; ++i)
        {
            // Each char widens back to its numeric value, giving the uniqueId that was encoded.
            decoded.Add(uniqueIdList[i]);
        }

        if(!CheckDecodedRules(decoded))
        {
            return null;
        }

        return decoded;
    }

    private static bool CheckEncodingRules(List<CardData> deck)
    {
        if(deck == null)
        {
            return false;
        }

        if(deck.Count != 12)
        {
            return false;
        }

        int characterCount = 0;
        foreach (var card in deck)
        {
            if(card.cardType.IsCharacterCard() && card.cost == 0)
            {
                ++characterCount;
            }
        }

        if(characterCount < 3)
        {
            return false;
        }

        return true;
    }

    private static bool CheckEncodedRules(string encoded)
    {
        if(encoded.IsNullOrEmpty())
        {
            return false;
        }

        return true;
    }

    private static bool CheckDecodedRules(List<int> decoded)
    {
        // Rejects any id above the total card count; an id equal to the count passes.
        if (decoded.Exists(x => x > CardDataRepository.GetAllCard().Count))
        {
            return false;
        }

        return true;
    }
}
