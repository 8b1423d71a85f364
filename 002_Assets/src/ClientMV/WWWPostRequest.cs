/*
 * A RequestBase carrying a POST path, body and headers, with Output and StatusCode marked as Reply
 * fields.
 */
using System.Collections.Generic;

namespace ClientMV
{
    public class WWWPostRequest : Melvezo.RequestBase
    {
        public string WebPath;
        public string Data;
        public Dictionary<string, string> Headers;

        [Melvezo.Reply]
        public string Output;
        [Melvezo.Reply]
        public int StatusCode;
    }
}
