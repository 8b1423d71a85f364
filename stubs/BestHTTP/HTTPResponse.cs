// Stands in for Best HTTP (BestHTTP.HTTPResponse): status code, headers and body of an answer.
using System;
using System.Collections.Generic;

namespace BestHTTP
{
    public class HTTPResponse
    {
        public int StatusCode { get; internal set; }
        public byte[] Data { get; internal set; }
        public Dictionary<string, List<string>> Headers { get; } = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        public string GetFirstHeaderValue(string name)
        {
            return Headers.TryGetValue(name, out var values) && values.Count > 0 ? values[0] : null;
        }

        internal void AddHeader(string name, IEnumerable<string> values)
        {
            if (!Headers.TryGetValue(name, out var list)) Headers[name] = list = new List<string>();
            list.AddRange(values);
        }
    }
}
