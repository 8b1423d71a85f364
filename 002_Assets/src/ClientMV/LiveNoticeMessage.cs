/*
 * Turns a JSON array string into a message holding a map from locale code to notice text. Only the
 * array's first element is read, and it must be an object whose values are strings.
 */
using System.Collections.Generic;
using UnityEngine;
using Silvervine;
using ClientMV;
using ClientMV.UI;
using ClientMV.Data;
using Melvezo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ClientMV
{
    internal class LiveNoticeMessage:MessageBase
    {
        public readonly Dictionary<string, string> LocaleMessages;

        public LiveNoticeMessage(Dictionary<string, string> locale)
        {
            LocaleMessages = locale;
        }

        public static LiveNoticeMessage Parse(string msg)
        {
            // An empty array makes First null, so the ToObject call on the next line fails.
            var first = JArray.Parse(msg).First;
            var locale = first.ToObject<Dictionary<string, string>>();
            return new LiveNoticeMessage(locale);
        }
    }
}
